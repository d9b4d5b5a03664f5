using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Sytemex.Converter.UI.Controls
{
    /// <summary>
    /// Adorner with one rectangle child, drawn on top of the adorned element and moved by offsets.
    /// </summary>
    public abstract class SimpleMovingAdorner : Adorner
    {
        /// <summary>
        /// Derived classes must set this in their constructor; measure, arrange and GetVisualChild
        /// assume it is not null.
        /// </summary>
        protected Rectangle _child;

        protected double _leftOffset, _topOffset;

        public SimpleMovingAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool IsSet { get; set; }

        public double LeftOffset
        {
            get { return _leftOffset; }
            set
            {
                _leftOffset = value;
                // Every offset change asks the layer to lay out again, so setting both offsets
                // causes two updates.
                UpdatePosition();
            }
        }

        public double TopOffset
        {
            get { return _topOffset; }
            set
            {
                _topOffset = value;
                UpdatePosition();
            }
        }
        
        public void UpdatePosition()
        {
            // UpdatePosition is goofy. It doesn't cause an update of our visual. Instead, it
            // causes our parent adorner decorator to recalculate everything (arrange/measure)
            // which is what we need for our Margin to work correctly

            AdornerLayer layer = Parent as AdornerLayer;
            // Before the adorner is added to a layer, Parent is null and the change waits for the
            // next layout.
            if (layer != null) layer.Update(AdornedElement);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            // Desired transform is the main trick here. Here we can add all the transforms
            // When we call UpdatePosition() above, the AdornerLayer will reread all the transforms here and 
            // update the rendering to match. It's important that we *add* to the transform provided
            // instead of replacing it, so we get scale, rotate, and any other effects applied by the
            // AdornedElement's LayoutTransform and RenderTransform properties

            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // Added after the base transform, so the offsets are in the adorned element's
            // coordinates, before its scale or rotation.
            result.Children.Add(new TranslateTransform(LeftOffset, TopOffset));

            return result;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored, which works because the count is always 1.
            return _child;
        }
    }
}
