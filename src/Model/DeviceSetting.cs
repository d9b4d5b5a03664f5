/*
 * Holds one named setting value as a data contract, with both string properties serialized and a
 * constructor that sets them together.
 */
namespace Sytemex.Converter.UI.Model
{
    using System.Runtime.Serialization;

    [DataContract]
    public class DeviceSetting
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        public DeviceSetting() { }

        public DeviceSetting(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
