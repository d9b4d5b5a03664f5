using System.Runtime.Serialization;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// An output format as Formats\Format.xml lists it; the extension keeps its dot.
    /// </summary>
    [DataContract]
    public class FormatInfo : ViewModel.ViewModelBase
    {
        private bool _isChecked;

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Extension { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
