/*
 * Describes a device read or written as a data contract named Device, with Name, Description and
 * DeviceItems serialized in that order; the items go through the private field.
 */
namespace Sytemex.Converter.UI.Model
{
    using System.Runtime.Serialization;

    [DataContract(Name="Device")]
    public class DeviceInfo
    {
        [DataMember(Name="Name",Order=0)]
        public string DeviceName { get; set; }

        [DataMember(Name="Description",Order=1)]
        public string DeviceDescription { get; set; }

        [DataMember(Name="DeviceItems",Order=2 )]
        private DeviceItemInfo[] _items;
        public DeviceItemInfo[] Items
        {
            get { return _items; }
            set { _items = value; }
        }

        /// <summary>
        /// The properties from here down carry no DataMember, so they are not serialized.
        /// </summary>
        public string PathButtonImageNormal { get; set; }
        public string PathButtonImageOver { get; set; }
        public string PathButtonImagePressed { get; set; }
        public string PathButtonImage { get; set; }

        public string DeviceFolder { get; set; }        
    }
}
