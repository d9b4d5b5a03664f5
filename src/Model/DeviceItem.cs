/*
 * Wraps one device model's settings and exposes them as display properties, falling back to fixed
 * text or defaults when the settings object or a setting is absent. Most properties read their
 * setting from the DeviceItemInfo on first access and keep it in a field, so later reads skip the
 * lookup. The picture is built lazily the same way, from an image path on disk or a packaged icon.
 * Two items compare equal, and hash alike, when their Name values match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sytemex.Converter.UI.Utils;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// Represents a device model. For example Amazon Kindle touch.
    /// </summary>
    public class DeviceItem
    {
        /// <summary>
        /// Extension returned by FileExt when there is no info or no extension setting.
        /// </summary>
        internal static readonly string FileExtDefault = ".pdf";

        /// <summary>
        /// Cache of the device related information.
        /// </summary>
        private DeviceItemInfo _deviceItemInfo;

        private Device _parentDevice;

        /// <summary>
        /// Raw comma-separated setting behind _formats; the two together decide whether
        /// SupportedFormats still has to parse.
        /// </summary>
        private DeviceSetting _supportedFormats;
        private string[] _formats;
        private DeviceSetting _itemFormatSetting;

        private string _fileExt;

        private DeviceSetting _itemFileSize;
        private System.Windows.Media.Imaging.BitmapImage _itemImage;

        /// <summary>
        /// Creates an instance of the object.
        /// </summary>
        public DeviceItem()
        { }

        /// <summary>
        /// Creates an instance of the object.
        /// </summary>
        /// <param name="deviceItemInfo">Settings of the device.</param>
        public DeviceItem(DeviceItemInfo deviceItemInfo, Device parentDevice)
        {
            _deviceItemInfo = deviceItemInfo;
            _parentDevice = parentDevice;
            // Fields are set before this call, so the manager gets an item whose Name and settings
            // already resolve.
            DeviceManager.Instance.LoadDeviceItemImagePath(this, deviceItemInfo);
        }

        /// <summary>
        /// Model name.
        /// </summary>
        public string Name
        {
            get
            {
                if (_deviceItemInfo == null) return "Item name N/A";
                return _deviceItemInfo.DeviceItemName;
            }
        }

        internal Device ParentDevice
        {
            get { return _parentDevice; }
        }

        /// <summary>
        /// Formats supported by the device.
        /// </summary>
        public string[] SupportedFormats
        {
            get
            {
                // Either field being set means the list was built before; every path below leaves
                // _formats non-null, so parsing happens at most once.
                if (_formats == null && _supportedFormats == null)
                {
                    if (_deviceItemInfo == null)
                    {
                        _formats = new string[] { };
                    }
                    else
                    {
                        _supportedFormats = _deviceItemInfo.GetSettings("SupportedFormats");

                        if (_supportedFormats == null)
                        {
                            _formats = new string[] { };
                        }
                        else
                        {
                            // No trimming is done: a value of "pdf, epub" gives "PDF" and " EPUB".
                            var rawFormats = _supportedFormats.Value.Split(',');
                            var formatList = new List<string>();
                            foreach (var format in rawFormats)
                                formatList.Add(format.ToUpper());
                            _formats = formatList.ToArray();
                        }
                    }
                }

                return _formats;
            }
        }

        /// <summary>
        /// Format of the device (e-book, typography, etc.).
        /// </summary>
        public string Format
        {
            get
            {
                // A missing setting is not cached, so each read with no "Format" setting repeats
                // the lookup and returns "N/A".
                if (_itemFormatSetting == null)
                {
                    if (_deviceItemInfo == null) return "N/A";
                    _itemFormatSetting = _deviceItemInfo.GetSettings("Format");
                    if (_itemFormatSetting == null) return "N/A";
                }

                return _itemFormatSetting.Value;
            }
        }

        /// <summary>
        /// Extention of the files supported by the device.
        /// </summary>
        public string FileExt
        {
            get
            {
                // An empty extension value counts as not cached, so it triggers a fresh lookup on
                // each read.
                if (string.IsNullOrEmpty(_fileExt))
                {
                    if (_deviceItemInfo == null)
                    {
                        _fileExt = FileExtDefault;
                    }
                    else
                    {
                        var itemFileExt = _deviceItemInfo.GetSettings("FileExtention");
                        if (itemFileExt == null)
                        {
                            _fileExt = FileExtDefault;
                            // After this the default is cached, so the warning is written once per
                            // item.
                            Logger.WriteWarning("DeviceItem.FileExt", string.Format("For device {0} no setting fileExt", Name));
                        }
                        else
                        {
                            _fileExt = itemFileExt.Value;
                        }
                    }
                }

                return _fileExt;
            }
        }

        /// <summary>
        /// Maximum size of file the device supports.
        /// </summary>
        public string FileSize
        {
            get
            {
                // As with Format, only a found setting is cached; otherwise "N/A" is returned and
                // the lookup repeats next time.
                if (_itemFileSize == null)
                {
                    if (_deviceItemInfo == null) return "N/A";
                    _itemFileSize = _deviceItemInfo.GetSettings("FileSize");
                    if (_itemFileSize == null) return "N/A";
                }

                return _itemFileSize.Value;
            }
        }        

        #region Image

        /// <summary>
        /// Picture related to the device model
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage ItemImage
        {
            get
            {
                if (_itemImage == null)
                {
                    SetButtonImage();
                }

                return _itemImage;
            }
        }

        /// <summary>
        /// Gets image on button
        /// </summary>
        private void SetButtonImage()
        {
            // With no info the image is an empty BitmapImage with no source; it is non-null, so
            // ItemImage does not call this again for the item.
            if (_deviceItemInfo == null)
            {
                _itemImage = new System.Windows.Media.Imaging.BitmapImage();
                return;
            }

            System.Uri urlImage = null;
            // A path is used only when it is non-empty and the file exists; otherwise the packaged
            // icon below is the source.
            if (!string.IsNullOrEmpty(_deviceItemInfo.PathItemImage)
                && System.IO.File.Exists(_deviceItemInfo.PathItemImage))
                urlImage = new System.Uri(_deviceItemInfo.PathItemImage, UriKind.Absolute);

            if (urlImage == null)
                urlImage = new System.Uri("pack://application:,,,/SytemexEbookConverterUI;component/Resources/Images/ico_iphone4.png", UriKind.Absolute);

            _itemImage = new System.Windows.Media.Imaging.BitmapImage();
            _itemImage.BeginInit();
            // Only the 20 by 33 pixel region at the top left of the source image is shown.
            _itemImage.SourceRect = new System.Windows.Int32Rect(0, 0, 20, 33);
            _itemImage.UriSource = urlImage;
            _itemImage.EndInit();            
        }

        #endregion // Image

        public override bool Equals(object obj)
        {
            if (System.Object.ReferenceEquals(this, obj))
                return true;

            var deviceItem = obj as DeviceItem;
            if (deviceItem == null)
                return false;

            // Items without info all have the name "Item name N/A" and so equal each other.
            return this.Name == deviceItem.Name;
        }

        public override int GetHashCode()
        {
            // Hashes the same Name that Equals compares, which keeps equal items in one hash
            // bucket.
            return EqualityComparer<string>.Default.GetHashCode(this.Name);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
