/*
 * Serializable data contract holding an array of FormatInfo entries in its one member, Formats.
 */
using System.Runtime.Serialization;

namespace Sytemex.Converter.UI.Model {

    [DataContractAttribute]
    public class Format {

        [DataMemberAttribute]
        public FormatInfo[] Formats {
            get;
            set;
        }

        public Format() {
        }
    }
}
