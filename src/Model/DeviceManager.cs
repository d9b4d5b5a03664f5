/*
 * DeviceManager builds the set of devices from XML under the application's Devices folder.
 * LoadDeviceNames reads a name list from Devices.xml, and each name is deserialized from its own
 * XML into a DeviceInfo. LoadDeviceInfoPathToImage then fills in image paths from that device's
 * subfolder, and GetDevices wraps the result as a Device or a DeviceExt. GetAllDevices caches the
 * list in _lstDevices, and the pressed-button methods walk that cache. One shared instance is
 * reached through Instance, and SelectedDeviceItem raises change notifications for itself and
 * IsSelectedDeviceItem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Sytemex.Converter.UI.ViewModel;
using Sytemex.Converter.UI.Utils;

namespace Sytemex.Converter.UI.Model
{
	/// <summary>
	/// Class for reading information about devices and device items from XML files
	/// </summary>
	public class DeviceManager : ViewModelBase
	{
        /// <summary>
        /// Created lazily on the first read of Instance and reused afterwards.
        /// </summary>
        private static DeviceManager _manager;
        private DeviceItem _selectedDeviceItem;

        /// <summary>
        /// Stays null until GetAllDevices assigns it; DeactiveAllDeviceButOne, DeactivateAll and
        /// RefreshIsSelectedDeviceItem read it.
        /// </summary>
        private List<Device> _lstDevices;

        /// <summary>
        /// Get instance of DeviceManager (Singleton pattern)
        /// </summary>
        public static DeviceManager Instance
        {
            get 
            {
                if (_manager == null)        
                    _manager = new DeviceManager();
                return _manager;
            }
        }
        /// <summary>
        /// Private, so callers can only obtain the object through Instance.
        /// </summary>
        private DeviceManager(){}

        public DeviceItem SelectedDeviceItem
        {
            get { return _selectedDeviceItem; }

            set
            {
                // Assigning the current item again returns early, so no notifications are raised.
                if (_selectedDeviceItem == value)
                    return;

                _selectedDeviceItem = value;
                OnPropertyChanged("SelectedDeviceItem");
                // IsSelectedDeviceItem is computed from the field and has no setter, so its change
                // is announced here.
                OnPropertyChanged("IsSelectedDeviceItem");
            }
        }


        public bool IsSelectedDeviceItem
        {
            get
            {
                return !(_selectedDeviceItem == null);
            }
        }



        /// <summary>
        /// Get device collection based on devices set in string[] deviceNames
        /// </summary>
        public List<Device> GetDevices(string[] deviceNames)
        {
            // A null array yields null rather than an empty list; GetAllDevices checks for null
            // before calling.
            if (deviceNames == null)
                return null;

            List<Device> lstDevices = new List<Device>();

            foreach (var deviceName in deviceNames)
            {
                // Missing or unparsable files come back as null and are skipped. An empty name
                // throws ArgumentNullException out of this loop instead.
                var deviceInfo = LoadDeviceInfo(deviceName);
                if (deviceInfo != null)
                {
                    LoadDeviceInfoPathToImage(deviceInfo);

                    // The choice depends on button_device.png: if Devices\Alpha\button_device.png
                    // exists, "Alpha" becomes a DeviceExt, otherwise a plain Device.
                    if (string.IsNullOrEmpty(deviceInfo.PathButtonImage))
                    {
                        lstDevices.Add(new Device(deviceInfo));
                    }
                    else
                    {
                        lstDevices.Add(new DeviceExt(deviceInfo));
                    }
                }
            }

            return lstDevices;
        }


        /// <summary>
        /// Get all devices.
        /// Stored in Devices.xml
        /// </summary>
        public Device[] GetAllDevices()
        {
            try
            {
                // Later calls return a new array over the same cached Device objects without
                // rereading any XML.
                if (_lstDevices != null)
                {
                    return _lstDevices.ToArray();
                }

                string[] deviceNames = LoadDeviceNames();
                // A missing or unreadable Devices.xml caches an empty list, so later calls do not
                // try again.
                if (deviceNames == null)
                {
                    _lstDevices = new List<Device>();

                }
                else
                {

                    _lstDevices = GetDevices(deviceNames);

                }

                return _lstDevices.ToArray();
            }
            catch (Exception ex)
            {
                Logger.WriteError("DeviceManager.LoadDeviceInfo", "Error while forming device collection", ex);
                // If GetDevices throws, _lstDevices is not assigned, so the next call starts
                // loading from scratch.
                return new Device[0];
            }
            
        }

        /// <summary>
        /// Releases every pressed button except the given device's, leaving at most that one
        /// pressed. It does nothing before the cache exists.
        /// </summary>
        public void DeactiveAllDeviceButOne(Device device)
        {
            if (_lstDevices == null)
                return;

            foreach (var dev in _lstDevices)
            {
                if (dev.IsPressedButton && dev != device)
                {
                    dev.IsPressedButton = false;
                }
            }
        }

        public void DeactivateAll()
        {
            // Has no null check on the cache, so it must only be called after GetAllDevices has
            // filled _lstDevices.
            foreach (var dev in _lstDevices)
            {
                if (dev.IsPressedButton)
                {
                    dev.IsPressedButton = false;
                }
            }
        }

        /// <summary>
        /// Get information about device
        /// based on xml data from device - deviceName.xml
        /// </summary>
        private DeviceInfo LoadDeviceInfo(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
                throw new ArgumentNullException("deviceName", "Argument deviceName not nullable");

            // For deviceName "Alpha" this is the base directory followed by Devices\Alpha.xml.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"Devices\" + deviceName + ".xml";
            DeviceInfo deviceInfo = null;


            DataContractSerializer ser = new DataContractSerializer(typeof(DeviceInfo));
            XmlReader reader = null;

            // A missing file is logged as a warning and returns null before any reader is opened.
            if (File.Exists(filePath) == false)
            {
                Logger.WriteWarning("LoadDeviceInfo", "Couldn't find " + deviceName + ".xml Full name: " + filePath);
                return null;
            }

            try
            {
                reader = XmlReader.Create(filePath);
                // On a parse failure the exception is logged and deviceInfo stays null, so the
                // caller skips this name.
                deviceInfo = (DeviceInfo)ser.ReadObject(reader);
            }
            catch (Exception ex)
            {
                Logger.WriteError("DeviceManager.LoadDeviceInfo", "Error while retrieving device from '" + filePath + "'", ex);
            }
            finally
            {
                // Runs on both success and failure; the reader is null only if XmlReader.Create
                // itself threw.
                if (reader != null)
                    reader.Close();
            }
            return deviceInfo;
        }


        /// <summary>
        /// Get device button photos and device photo
        /// """\Devices\deviceName\button_device_normal.png"""
        /// """\Devices\deviceName\button_device_over.png"""
        /// """\Devices\deviceName\button_device_pressed.png"""
        /// """\Devices\deviceName\button_device.png"""
        /// </summary>
        private void LoadDeviceInfoPathToImage(DeviceInfo deviceInfo)
        {
            if (deviceInfo == null)
                return;

            try
            {
                string directory = AppDomain.CurrentDomain.BaseDirectory + @"Devices\" + deviceInfo.DeviceName;
                if (Directory.Exists(directory))
                {
                    // DeviceFolder is set only when the folder exists; LoadDeviceItemImagePath
                    // depends on it.
                    deviceInfo.DeviceFolder = directory;
                }

                // Each of the four images is checked on its own; a missing file leaves its
                // property unchanged.
                string filePathNormal = AppDomain.CurrentDomain.BaseDirectory + @"Devices\" + deviceInfo.DeviceName + @"\button_device_normal.png";

                if (File.Exists(filePathNormal))
                {
                    deviceInfo.PathButtonImageNormal = filePathNormal;
                }

                string filePathOver = AppDomain.CurrentDomain.BaseDirectory + @"Devices\" + deviceInfo.DeviceName + @"\button_device_over.png";

                if (File.Exists(filePathOver))
                {
                    deviceInfo.PathButtonImageOver = filePathOver;
                }

                string filePathPressed = AppDomain.CurrentDomain.BaseDirectory + @"Devices\" + deviceInfo.DeviceName + @"\button_device_pressed.png";

                if (File.Exists(filePathPressed))
                {
                    deviceInfo.PathButtonImagePressed = filePathPressed;
                }

                string filePathDevice = AppDomain.CurrentDomain.BaseDirectory + @"Devices\" + deviceInfo.DeviceName + @"\button_device.png";

                if (File.Exists(filePathDevice))
                {
                    // This path is the one GetDevices tests when choosing between Device and
                    // DeviceExt.
                    deviceInfo.PathButtonImage = filePathDevice;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("DeviceManager.LoadDeviceInfoPathToImage()", "Error while retrieving device icon", ex);
            }
        }

        /// <summary>
        /// Get list of devices from Devices.xml
        /// based on wich read other xml files
        /// </summary>
        private string[] LoadDeviceNames()
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"Devices\Devices.xml";

            string[] retVal = null;

            // Devices.xml must hold a string array written in DataContractSerializer format.
            DataContractSerializer ser = new DataContractSerializer(typeof(string[]));
            XmlReader reader = null;

            if (File.Exists(filePath) == false)
            {
                // Unlike LoadDeviceInfo, a missing list file returns null without logging.
                return null;
            }

            try
            {
                reader = XmlReader.Create(filePath);
                retVal = (string[])ser.ReadObject(reader);
            }
            catch (Exception ex)
            {
                Logger.WriteError("DeviceManager.LoadDeviceNames", "Error retrieving device list from '" + filePath + "'", ex);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return retVal;
        }


        /// <summary>
        /// Set item path for device item
        /// </summary>
        internal void LoadDeviceItemImagePath(DeviceItem deviceItem, DeviceItemInfo deviceItemInfo)
        {
            if (deviceItem == null)
                return;

            if (deviceItemInfo == null)
                return;

            try
            {
                // Empty unless LoadDeviceInfoPathToImage found the device folder. Directory.Exists
                // returns false for null, so such items keep no image path.
                string directory = deviceItem.ParentDevice.DeviceFolder;
                if (!Directory.Exists(directory))
                {
                   return;
                }

                // For ImageName "cable" this resolves to DeviceFolder\cable.png.
                string filePath = directory + @"\" + deviceItemInfo.ImageName + @".png";

                if (File.Exists(filePath))
                {
                    deviceItemInfo.PathItemImage = filePath;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("DeviceManager.LoadDeviceItemImagePath()", "Error retrieving device item icon", ex);
            }
        }

        /// <summary>
        /// Recounts pressed buttons across the cached devices. If none is pressed, it drops the
        /// current selection.
        /// </summary>
        internal void RefreshIsSelectedDeviceItem()
        {
            bool isPressedButton = false;
            int countPressedButton = 0;
            if (_lstDevices != null)
            {
                foreach (var dev in _lstDevices)
                {
                    if (dev.IsPressedButton)
                    {
                        isPressedButton = true;
                        countPressedButton++;
                    }
                }
            }

            // More than one pressed button is only logged; the selection is left as it is.
            if (countPressedButton > 1)
            {
                Logger.WriteError("DeviceManager", "countPressedButton = " + countPressedButton);
            }

            if (isPressedButton == false)
            {
                // Writes the field directly, so only IsSelectedDeviceItem is notified, not
                // SelectedDeviceItem.
                _selectedDeviceItem = null;
                OnPropertyChanged("IsSelectedDeviceItem");
            }
        }
	}
}
