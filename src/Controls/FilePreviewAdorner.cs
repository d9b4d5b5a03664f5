/*
 * Builds a drag preview for a file: the file's associated shell icon stacked above its name,
 * painted into a rectangle that the SimpleMovingAdorner base measures, arranges and shifts by its
 * offsets. The constructor sizes the preview to the measured name width and a fixed 52 units of
 * height, then centres it on the current mouse position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Globalization;
using System.Drawing.Imaging;
using System;
using System.IO;
using System.Windows.Input;

namespace Sytemex.Converter.UI.Controls
{
    public class FilePreviewAdorner : SimpleMovingAdorner
    {
        public FilePreviewAdorner(UIElement adornedElement, string file)
            : base(adornedElement)
        {
            _child = new Rectangle();

            Image img = CreateFileImage(file);
            TextBlock tb = CreateTextBlock(file);

            // Measures the name in Segoe UI at 14 so the panel and rectangle can take its exact
            // width; a name measuring 120 units gives a 120 by 52 preview.
            FormattedText ft = new FormattedText(tb.Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 14, Brushes.Black);

            StackPanel panel = new StackPanel();
            panel.BeginInit();
            panel.Width = ft.Width;
            panel.Height = 52;
            
            panel.Children.Add(img);
            panel.Children.Add(tb);
            panel.EndInit();

            _child.Width = ft.Width;
            _child.Height = 52;
            _child.IsHitTestVisible = false;
            // The panel never joins the visual tree; the VisualBrush paints it onto the rectangle,
            // which is the adorner's only visual child. With hit testing off, mouse and drop
            // events pass through the preview to the elements under the pointer.
            _child.Fill = new VisualBrush(panel);

            // Subtracting half the size puts the preview's centre on the pointer: a pointer at
            // (300, 100) with a 120 by 52 preview gives offsets 240 and 74. The fields are set
            // directly, so UpdatePosition does not run during construction.
            _leftOffset = Mouse.GetPosition(adornedElement).X-_child.Width/2;
            _topOffset = Mouse.GetPosition(adornedElement).Y-_child.Height/2;
        }

        private static TextBlock CreateTextBlock(string file)
        {
            TextBlock tb = new TextBlock();
            tb.BeginInit();
            tb.MaxHeight = 20;
            tb.FontSize = 14;
            tb.TextAlignment = TextAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.VerticalAlignment = VerticalAlignment.Center;
            // Keeps the text after the last backslash; with no backslash, LastIndexOf returns -1
            // and the whole string is shown.
            tb.Text = file.Substring(file.LastIndexOf('\\') + 1);
            tb.EndInit();
            return tb;
        }

        private static Image CreateFileImage(string file)
        {
            MemoryStream memStream = new MemoryStream();

            // The shell icon comes back as a System.Drawing object, so it is saved as PNG into
            // memory, where WPF's BitmapImage can decode it.
            using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(file))
            using (System.Drawing.Bitmap bitmap = icon.ToBitmap())
                bitmap.Save(memStream, ImageFormat.Png) ;

            // create image
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            // Save leaves the stream at its end, so it is read from the start.
            memStream.Position = 0;
            bmp.StreamSource = memStream;
            bmp.EndInit();
            // add image
            Image img = new Image();
            img.BeginInit();
            img.MinHeight = 32;
            img.MinWidth = 32;
            img.Source = bmp;
            // Stretch.None draws the icon at its own pixel size instead of scaling it to the panel
            // width, and the 32-unit minimums reserve its space.
            img.Stretch = Stretch.None;

            img.EndInit();


            return img;
        }

        private Border CreateShadowBorder()
        {            
            DropShadowEffect dse = new DropShadowEffect();
            dse.Color = Brushes.Red.Color;

            Border border = new Border();
            border.BeginInit();

            border.Width=200;
            border.Height=200;
            border.Background = Brushes.Red;
            border.BorderBrush = Brushes.Transparent;
            border.Effect = dse;
            border.EndInit();
            return border;
        }
    }
}
