/*
 * Builds a translucent rectangle that ignores hit testing and is painted with a bitmap snapshot of
 * the dragged element, for use as a drag preview. The constructor sizes the rectangle to the
 * element's current RenderSize and fills it with the ImageBrush from CreateItemCopy, so the
 * preview shows the element as it looked when the drag began.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;

namespace Sytemex.Converter.UI.Controls
{
    /// <summary>
    /// This adorner provides the drag preview during drag-and-drop operation and simple animation.
    /// </summary>
    public class DropPreviewAdorner : SimpleMovingAdorner
    {
        public DropPreviewAdorner(UIElement adornedElement, UIElement adorningElement)
            : base(adornedElement)
        {
            _child = new Rectangle();
            _child.Width = adorningElement.RenderSize.Width;
            _child.IsHitTestVisible = false;
            _child.Height = adorningElement.RenderSize.Height;
            // The snapshot is taken once here; later changes to the element do not reach the
            // preview.
            ImageBrush newElement = this.CreateItemCopy(adorningElement);
            _child.Fill = newElement;
            _child.Opacity = 0.8;
        }

        private System.Windows.Media.ImageBrush CreateItemCopy(UIElement item)
        {
            // The element is drawn through a VisualBrush into a DrawingVisual so it can be
            // rendered at the origin, whatever its position in the layout.
            System.Windows.Media.VisualBrush vb = new System.Windows.Media.VisualBrush(item);
            System.Windows.Media.DrawingVisual dv = new System.Windows.Media.DrawingVisual();
            using (System.Windows.Media.DrawingContext drawingContext = dv.RenderOpen())
            {
                drawingContext.DrawRectangle(vb, null, new Rect(new Point(), new Size(item.RenderSize.Width, item.RenderSize.Height)));
            }

            // Pixel size is rounded from the layout size, so a width of 120.6 gives 121 pixels; 96
            // DPI makes one pixel equal one device-independent unit.
            System.Windows.Media.Imaging.RenderTargetBitmap bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)System.Math.Round(item.RenderSize.Width), (int)System.Math.Round(item.RenderSize.Height), 96, 96, System.Windows.Media.PixelFormats.Default);
            bitmap.Render(dv);

            return new ImageBrush(bitmap);
        }
    }
}
