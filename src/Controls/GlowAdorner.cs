using System;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Sytemex.Converter.UI.Controls
{
    /// <summary>
    /// Draws a fixed-width bordered rectangle with a soft outer glow over the adorned element.
    /// </summary>
    public class GlowAdorner : SimpleMovingAdorner
    {
        /// <summary>
        /// The width is fixed and does not follow the adorned element, so a resized list is not
        /// matched.
        /// </summary>
        private static readonly double _listBoxWidth = 500;

        public GlowAdorner(UIElement adornedElement, double height)
            : base(adornedElement)
        {
            _child = new Rectangle();

            // set the size of the rectangle 
            _child.Width = _listBoxWidth;
            _child.Height = height;

            // set the color to transparent 
            _child.Fill = new SolidColorBrush(Brushes.Transparent.Color);
            // set the color of the border 
            _child.Stroke = new SolidColorBrush(Color.FromRgb(100, 100, 100));
            _child.StrokeThickness = 1;

            // create a silver outer glow 
            OuterGlowBitmapEffect glow = new OuterGlowBitmapEffect();
            // The glow extends ten units beyond the one-unit border.
            glow.GlowSize = 10;
            glow.GlowColor = Color.FromRgb(230, 230, 230);

            // apply the glow effect to the rectangle border 
            _child.BitmapEffect = glow;
        }
    }
}
