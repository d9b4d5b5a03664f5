/*
 * Tracks whether a device item, a format item and a format are selected by listening to
 * PropertyChanged on the DeviceManager and FormatManager instances, and derives from these flags
 * whether conversion can start. Each selection setter that changes its flag also raises
 * IsConvertButtonEnabled, so a bound convert button follows every change.
 */
using System;
using System.Windows.Controls;
using Sytemex.Converter.UI.Model;
using System.Windows;
using System.ComponentModel;

namespace Sytemex.Converter.UI.ViewModel
{
    public class SetConvertParametersFormVM : ViewModelBase
    {
        bool _isFormatItemSelected;
        bool _isFormatSelected;
        bool _isDeviceItemSelected;
        /// <summary>
        /// Not tied to either manager; it changes only through its own property.
        /// </summary>
        bool _shouldSplitFiles = false;
        
        public SetConvertParametersFormVM()
        { 
            // Both managers are shared instances, so this view model stays subscribed to them for
            // as long as they live.
            DeviceManager.Instance.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
            FormatManager.Instance.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
        }

        private void Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // One handler serves both managers and tells them apart only by property name.
            if (e.PropertyName == "IsSelectedDeviceItem")
            {
                IsDeviceItemSelected = DeviceManager.Instance.IsSelectedDeviceItem;
            }
            if (e.PropertyName == "IsSelectedFormatItem")
            {
                IsFormatItemSelected = FormatManager.Instance.SelectedFormatItem != null;
            }
            if (e.PropertyName == "IsSelectedFormat")
            {
                IsFormatSelected = FormatManager.Instance.SelectedFormatItem != null;
            }
        }
        
        public bool IsConvertButtonEnabled
        {
            // && binds tighter than ||: enabled when a format item and a device item are both
            // selected, or when a format is selected; e.g. format item true, device item false and
            // format false gives false.
            get { return IsFormatItemSelected && IsDeviceItemSelected || IsFormatSelected; }
        }
        
        public bool IsFormatItemSelected
        {
            get { return _isFormatItemSelected; }
            set
            {
                _isFormatItemSelected = value;
                OnPropertyChanged("IsFormatItemSelected");
                OnPropertyChanged("IsConvertButtonEnabled");
            }
        }

        public bool IsFormatSelected
        {
            get { return _isFormatSelected; }
            set
            {
                _isFormatSelected = value;
                OnPropertyChanged("IsFormatSelected");
                OnPropertyChanged("IsConvertButtonEnabled");
            }
        }

        public bool IsDeviceItemSelected
        {
            get { return _isDeviceItemSelected; }
            set
            {
                // Unlike the other setters, an unchanged value raises no notifications.
                if (_isDeviceItemSelected == value)
                {
                    return;
                }
                _isDeviceItemSelected = value;
                OnPropertyChanged("IsDeviceItemSelected");
                OnPropertyChanged("IsConvertButtonEnabled");
            }
        }

        public bool ShouldSplitFiles
        {
            get { return _shouldSplitFiles; }
            set
            {
                _shouldSplitFiles = value;
                OnPropertyChanged("ShouldSplitFiles");                
            }
        }
    }
}
