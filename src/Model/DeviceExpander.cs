/*
 * A special Device that owns a list of device buttons and shows the pressed one's details in an
 * expandable panel. When a device is pressed, RefreshIsExpanded moves a pointer under it, sets the
 * expanded flag and re-announces the current device, its items and the format list. When no device
 * is pressed, the flag is cleared. Item and format choices made in the panel are copied into
 * DeviceManager and FormatManager, and a format is picked automatically when none is set,
 * preferring PDF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Sytemex.Converter.UI.Model
{
    internal class DeviceExpander : Device
    {
        #region Fields


        private bool _isExpandedDevice = false;
        /// <summary>
        /// The device whose items and formats the panel shows; a Device sets itself here when
        /// pressed.
        /// </summary>
        private Device _currentDevice;

        private Thickness _marginForPointer = new Thickness(25,0,0,0);

        private List<Device> _lstDevices = new List<Device>();

        private FormatInfo _selectedFormat ;
        #endregion Fields

        #region Properties

        public bool IsExpandedDevice
        {
            get { return _isExpandedDevice; }
            set
            {
                if (_isExpandedDevice != value)
                {
                    _isExpandedDevice = value;
                    OnPropertyChanged("IsExpandedDevice");
                }
            }
        }

        public void RefreshIsExpanded()
        {
            // The first pressed device in list order wins.
            foreach (Device device in _lstDevices)
            {
                if (device.IsPressedButton)
                {
                    MovePointer(device.Index);
                    IsExpandedDevice = true;
                    RefreshExpanderData();
                    return;
                }
            }

            // The pointer keeps its last position when the panel collapses.
            IsExpandedDevice = false;
            RefreshExpanderData();
        }

        public void RefreshExpanderData()
        {
            OnPropertyChanged("CurrentDevice");
            OnPropertyChanged("DeviceItems");
            OnPropertyChanged("FormatItems");
            OnPropertyChanged("SelectedDeviceItemInExpander");
            // Runs after the notices so that a missing format is filled from the current list; an
            // existing selection is kept and pushed to FormatManager again.
            this.SelectedFormatItemInExpander = TryGetFirstFormatIfNeeded();
        }

        

        public override Thickness MarginDevice
        {
            get
            {
                return this.Index == 6 ? new Thickness(0, 0, 0, 4) : new Thickness(0, 0, 10, 4);
            }
        }

        public Thickness MarginForPointer
        {
            get
            {
                return _marginForPointer;
            }
            set
            {
            }
        }

        /// <summary>
        /// Places the pointer under button number deviceNumber, counting from 1. Each step adds a
        /// 66 wide button plus a 12 gap, the same 78 as WidthDevice. For example, device 1 gives a
        /// left margin of 25, and device 3 gives 25 + 2 × 78 = 181.
        /// </summary>
        private void MovePointer(int deviceNumber)
        {
            int first = 25;
            int size = 66;
            int padding = 12;

            int marginLeft = first + (deviceNumber - 1) * (size + padding);
            _marginForPointer = new Thickness(marginLeft, 0, 0, 0);

            OnPropertyChanged("MarginForPointer");
        }

        public int HeightDevice
        {
            get
            {
                return 65;
            }
        }

        public int WidthDevice
        {
            get
            {
                return 78;
            }
        }

        public List<Device> Devices
        {
            get
            {
                return _lstDevices;
            }
        }

        public Device CurrentDevice
        {
            get { return _currentDevice; }
            set
            {
                _currentDevice = value;
                RefreshExpanderData();

                
            }
        }



        public FormatInfo[] FormatItems
        {
            get
            {
                return FormatManager.Instance.GetFormatsBySelectedDevice();
            }
        }

        public DeviceItem[] DeviceItems
        {
            get
            {
                if (this._currentDevice == null || this._currentDevice.Items == null)
                {
                    return null;
                }

                return this._currentDevice.Items.ToArray();
            }
        }

        public DeviceItem SelectedDeviceItemInExpander
        {
            get
            {
                // Reading this has a side effect: the manager's selected item is overwritten with
                // the current device's choice, or with null when no device is current.
                if (this.CurrentDevice == null)
                {
                    DeviceManager.Instance.SelectedDeviceItem = null;
                    return null;
                }

                DeviceManager.Instance.SelectedDeviceItem = this.CurrentDevice.SelectedDeviceItem;

                return this.CurrentDevice.SelectedDeviceItem;
            }
            set
            {
                // The manager is updated even when there is no current device, and a null value
                // reaches the manager while the device keeps its old item.
                DeviceManager.Instance.SelectedDeviceItem = value;

                if (this.CurrentDevice == null)
                    return;

                this.CurrentDevice.SelectedDeviceItem = value;
                OnPropertyChanged("SelectedDeviceItemInExpander");
                // FormatItems is re-announced so that bound views fetch the format list again
                // after the item changes.
                OnPropertyChanged("FormatItems");
            }
        }

        public FormatInfo SelectedFormatItemInExpander
        {
            get
            {
                return _selectedFormat;
            }
            set
            {
                // FormatManager is updated on every set, even when the value equals the stored
                // one.
                FormatManager.Instance.SelectedFormatItem = value;
                
                if(_selectedFormat == value)
                {
                    return;
                }

                _selectedFormat = value;
                OnPropertyChanged("SelectedFormatItemInExpander");
            }
        }

        #endregion Properties

        #region Equals and Hash code
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Identity only, replacing the name comparison inherited from Device.
            return ReferenceEquals(this, obj);
        }
        #endregion Equals and Hash code

        private FormatInfo TryGetFirstFormatIfNeeded()
        {
            FormatInfo[] formats = this.FormatItems;

            if (_selectedFormat == null && formats != null && formats.Length > 0)
            {

                // Names are compared upper-cased, so pdf or Pdf also match; Single throws if more
                // than one format matches.
                if( formats.Count(x => x.Name.ToUpper() == "PDF") > 0)
                {
                    return formats.Single(x => x.Name.ToUpper() == "PDF");
                }

                // Without a PDF entry, the first format is used.
                return formats[0];
            }
            return _selectedFormat;
        }
    }
}
