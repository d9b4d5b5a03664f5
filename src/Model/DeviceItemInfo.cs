using System.Linq;
using System.Runtime.Serialization;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// A device model as Devices\&lt;name&gt;.xml describes it, with its settings.
    /// </summary>
    [DataContract]
    public class DeviceItemInfo
    {
        [DataMember]
        public string DeviceItemName { get; set; }

        [DataMember]
        public string ImageName { get; set; }

        [DataMember]
        public DeviceSetting[] Settings { get; set; }

        /// <summary>
        /// Set by DeviceManager when Devices\&lt;name&gt;\&lt;ImageName&gt;.png exists.
        /// </summary>
        public string PathItemImage { get; set; }

        /// <summary>
        /// The setting of that name, or null.
        /// </summary>
        public DeviceSetting GetSettings(string name)
        {
            return Settings == null ? null : Settings.FirstOrDefault(x => x.Name == name);
        }
    }
}
