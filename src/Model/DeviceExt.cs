/*
 * Device subclass that builds its button image on the first read of ButtonImage and caches it. The
 * image comes from the device info's path when one is given, otherwise from a packed application
 * resource.
 */
using System;
using System.Windows.Media.Imaging;

namespace Sytemex.Converter.UI.Model
{
    public class DeviceExt : Device
    {
        private BitmapImage _buttonImage;

        public DeviceExt()
        {

        }

        public DeviceExt (DeviceInfo deviceInfo)
            : base(deviceInfo)
        {
        }
        
        public override BitmapImage ButtonImage
        {
            get
            {
                // Both branches of SetButtonImage assign the field, so the image is built at most
                // once per instance.
                if (_buttonImage == null)
                {
                    SetButtonImage();
                }
                return _buttonImage;
            }
        }

        private void SetButtonImage()
        {
            if (!string.IsNullOrEmpty(_deviceInfo.PathButtonImage))
            {
                _buttonImage = new BitmapImage();
                _buttonImage.BeginInit();
                // Crops the source to its top-left 66 by 65 pixel region. Because the Uri is
                // created as absolute, a relative path in PathButtonImage throws
                // UriFormatException.
                _buttonImage.SourceRect = new System.Windows.Int32Rect(0, 0, 66, 65);
                _buttonImage.UriSource = new Uri(_deviceInfo.PathButtonImage, UriKind.Absolute);
                _buttonImage.EndInit();
            }
            else
            {
                _buttonImage = new BitmapImage();
                _buttonImage.BeginInit();
                _buttonImage.SourceRect = new System.Windows.Int32Rect(0, 0, 66, 65);
                _buttonImage.UriSource = new Uri(@"pack://application:,,,/NorleVel;component/Resources/Images/button_apple_n.png", UriKind.Absolute);
                _buttonImage.EndInit();
            }
        }
    }
}
