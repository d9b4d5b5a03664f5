/*
 * Wraps one device's description data as a bindable button. Its name and description come from
 * that data, and each item in the data becomes a DeviceItem that points back here. Three button
 * images are loaded on first use, and the hover and press flags pick which one is shown. Pressing
 * a device makes it the only pressed one in DeviceManager, clears the format selection and hands
 * the device to its DeviceExpander, which then refreshes. Equality and hashing go by the displayed
 * name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Sytemex.Converter.UI.ViewModel;

namespace Sytemex.Converter.UI.Model
{
    public class Device : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Source of the name, items, image paths and folder; it is null only after the
        /// parameterless constructor, and then the name and description getters return fixed text.
        /// </summary>
        protected DeviceInfo _deviceInfo;

        private List<DeviceItem> _lstItems;
        /// <summary>
        /// Position read by MarginDevice here and by DeviceExpander to place its pointer.
        /// </summary>
        private int _index;

        // Images
        private BitmapImage _buttonImageNormal;
        private BitmapImage _buttonImageOver;
        private BitmapImage _buttonImagePressed;
        /// <summary>
        /// The image ButtonImage returns; RefreshCurrentImage switches it among the normal, over
        /// and pressed images.
        /// </summary>
        private BitmapImage _buttonImageCurrent;

        // Related properties
        private bool _isMouseOver = false;
        private bool _isPressed = false;

        // current properties
        private DeviceItem _selectedDeviceItem;
        #endregion Fields

        #region Constructor
        public Device()
        {
            
        }

        public Device(DeviceInfo deviceInfo)
        {
            this._deviceInfo = deviceInfo;
            // Only this constructor sets a quality; the parameterless one leaves SelectedQuality
            // at 0.
            SelectedQuality = 2;
        }
        #endregion Constructor

        #region Public Properties

        public string DeviceName
        {
            get { return _deviceInfo == null ? "Device Name not loaded" : _deviceInfo.DeviceName; }
        }

        // for Expander
        internal DeviceExpander Expander { get; set; }
        
        public string DeviceDescription
        {
            get { return _deviceInfo == null ? "Device Description not loaded" : _deviceInfo.DeviceDescription; }
        }

        public ReadOnlyCollection<DeviceItem> Items
        {
            get
            {
                // The list is built once, on first read, and then reused; with no device data it
                // stays empty for the life of the object.
                if (_lstItems == null)
                {
                    _lstItems = new List<DeviceItem>();

                    if (_deviceInfo != null && _deviceInfo.Items != null)
                    {
                        foreach (DeviceItemInfo deviceItemInfo in _deviceInfo.Items)
                        {
                            _lstItems.Add(new DeviceItem(deviceItemInfo, this));
                        }
                    }
                }

                // Every read returns a new read-only wrapper, but all of them view the same list.
                return new ReadOnlyCollection<DeviceItem>(_lstItems);
            }
        }

        internal int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public virtual Thickness MarginDevice
        {
            get 
            { 
                // Index 6 gets no right margin, every other index gets 10, and all get 4 at the
                // bottom.
                return this.Index == 6 ? new Thickness(0, 0, 0, 4) :new Thickness(0, 0, 10, 4); 
            }
        }

        #region Images
        public virtual BitmapImage ButtonImage { get {
            // The first read loads all three images from _deviceInfo, so the device data must be
            // set by then.
            if (_buttonImageNormal == null)
            {
                SetButtonImage();
            }

            if (_buttonImageCurrent == null)
            {
                _buttonImageCurrent = _buttonImageNormal;
            }

            return _buttonImageCurrent;
        } }
        #endregion Images

        #endregion Public Properties

        #region Internal Methods
        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set
            {
                if (_isMouseOver != value)
                {
                    _isMouseOver = value;
                    // Hover changes use the non-press rule, so hover takes priority over the
                    // pressed image.
                    RefreshCurrentImage();
                }
            }
        }

        private void RefreshCurrentImage()
        {
            RefreshCurrentImage(false);
        }

        /// <summary>
        /// Chooses the image by priority: when called for a press change on a pressed device, the
        /// pressed image wins; otherwise hover beats pressed, and the normal image is used when
        /// neither flag is set. For example, a pressed button shows the pressed image right after
        /// the click, then the over image when the mouse next enters it.
        /// </summary>
        private void RefreshCurrentImage(bool isPress)
        {
            BitmapImage img = this._buttonImageNormal;

            if (isPress && this._isPressed)
            {
                img = this._buttonImagePressed;
            }
            else if (this._isMouseOver)
            {
                img = this._buttonImageOver;
            }
            else if (this._isPressed)
            {
                img = this._buttonImagePressed;
            }

            // ButtonImage is announced only when the chosen image is a different object.
            if (this._buttonImageCurrent != img)
            {
                this._buttonImageCurrent = img;
                OnPropertyChanged("ButtonImage");
            }
        }
        public bool IsPressedButton
        {
            get
            {
                return _isPressed;
            }
            set
            {
                if (_isPressed != value)
                {
                    _isPressed = value;

                    // Order matters: other devices are released and the format choice is cleared
                    // before this device becomes the expander's current device, whose setter
                    // refreshes the expander data.
                    if (_isPressed)
                    {
                        DeviceManager.Instance.DeactiveAllDeviceButOne(this);
                        FormatManager.Instance.ClearSelection();

                        this.Expander.CurrentDevice = this;
                    }

                    // This runs on both press and release, so Expander must be assigned before
                    // this setter sees a new value; the expander opens on the first pressed device
                    // in its list, or closes when none is pressed.
                    this.Expander.RefreshIsExpanded();

                    RefreshCurrentImage(true);
                    OnPropertyChanged("IsPressedButton");
                    // The manager refresh comes last, after this device's flag and image are
                    // updated.
                    DeviceManager.Instance.RefreshIsSelectedDeviceItem();
                }
            }
        }
        #endregion Internal Methods

        #region Private Methods
        
        /// <summary>
        /// Builds the normal, over and pressed images from the device's absolute paths. Any path
        /// that is null or empty falls back to the packaged default button image. Each image is
        /// cropped to a 66 by 65 region, matching the 66 button width DeviceExpander uses to space
        /// its pointer and its 65 height.
        /// </summary>
        private void SetButtonImage()
        {
            // normal.png
            if (!string.IsNullOrEmpty(this._deviceInfo.PathButtonImageNormal))
            {
                _buttonImageNormal = new BitmapImage();
                _buttonImageNormal.BeginInit();
                _buttonImageNormal.SourceRect = new Int32Rect(0, 0, 66, 65); //hack SourceRect to workaround ConversionException of GIF images.
                _buttonImageNormal.UriSource = new Uri(this._deviceInfo.PathButtonImageNormal, UriKind.Absolute);
                _buttonImageNormal.EndInit();
            }
            else
            {
                _buttonImageNormal = new BitmapImage();
                _buttonImageNormal.BeginInit();
                _buttonImageNormal.SourceRect = new Int32Rect(0, 0, 66, 65); //hack SourceRect to workaround ConversionException of GIF images.
                _buttonImageNormal.UriSource = new Uri("pack://application:,,,/SytemexEbookConverterUI;component/Resources/Images/button_apple_n.png",
                                                   UriKind.Absolute);
                _buttonImageNormal.EndInit();
            }

            // over.png
            if (!string.IsNullOrEmpty(this._deviceInfo.PathButtonImageOver))
            {
                _buttonImageOver = new BitmapImage();
                _buttonImageOver.BeginInit();
                _buttonImageOver.SourceRect = new Int32Rect(0, 0, 66, 65); //hack SourceRect to workaround ConversionException of GIF images.
                _buttonImageOver.UriSource = new Uri(this._deviceInfo.PathButtonImageOver, UriKind.Absolute);
                _buttonImageOver.EndInit();
            }
            else
            {
                _buttonImageOver = new BitmapImage();
                _buttonImageOver.BeginInit();
                _buttonImageOver.SourceRect = new Int32Rect(0, 0, 66, 65); //hack SourceRect to workaround ConversionException of GIF images.
                _buttonImageOver.UriSource = new Uri("pack://application:,,,/SytemexEbookConverterUI;component/Resources/Images/button_apple_over.png",
                                                   UriKind.Absolute);
                _buttonImageOver.EndInit();
            }

            // pressed.png
            if (!string.IsNullOrEmpty(this._deviceInfo.PathButtonImagePressed))
            {
                _buttonImagePressed = new BitmapImage();
                _buttonImagePressed.BeginInit();
                _buttonImagePressed.SourceRect = new Int32Rect(0, 0, 66, 65); //hack SourceRect to workaround ConversionException of GIF images.
                _buttonImagePressed.UriSource = new Uri(this._deviceInfo.PathButtonImagePressed, UriKind.Absolute);
                _buttonImagePressed.EndInit();
            }
            else
            {
                _buttonImagePressed = new BitmapImage();
                _buttonImagePressed.BeginInit();
                _buttonImagePressed.SourceRect = new Int32Rect(0, 0, 66, 65); //hack SourceRect to workaround ConversionException of GIF images.
                _buttonImagePressed.UriSource = new Uri("pack://application:,,,/SytemexEbookConverterUI;component/Resources/Images/button_apple_press.png",
                                                   UriKind.Absolute);
                _buttonImagePressed.EndInit();
            }
        }

        #endregion Private Methods

        #region Format
        public int SelectedQuality { get; set; }

        public DeviceItem SelectedDeviceItem
        {
            get
            {
                // With nothing chosen yet, the first item becomes the selection and is kept from
                // then on; a device with no items returns null.
                if (_selectedDeviceItem == null && this.Items != null && this.Items.Count > 0)
                {
                    _selectedDeviceItem = this.Items[0];

                }
                return _selectedDeviceItem;
            }
            set
            {
                // A null value is ignored, so once an item is chosen the selection can change but
                // is never cleared.
                if(value == null)
                {
                    return;
                }
                
                _selectedDeviceItem = value;


            }
        }
        #endregion

        #region Equals, GetHashCode

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            Device device = obj as Device;

            if (device == null)
            {
                return false;
            }

            // Devices with equal names are equal; two devices without data both report the same
            // placeholder name and so compare equal.
            return this.DeviceName == device.DeviceName;
        }

        public override int GetHashCode()
        {
            // Hashes the same name that Equals compares, keeping the two consistent for
            // dictionaries and sets.
            return EqualityComparer<string>.Default.GetHashCode(this.DeviceName);
        }

        #endregion Equals, GetHashCode

        public override string ToString()
        {
            return this.DeviceName;
        }


        public string DeviceFolder
        {
            get
            {
                return _deviceInfo.DeviceFolder;
            }
        }
    }
}
