using System.Collections.ObjectModel;
using System.Windows.Input;
using Sytemex.Converter.UI.Model;

namespace Sytemex.Converter.UI.ViewModel
{
    /// <summary>
    /// The one view model of every FileListForm: the listed books.
    /// </summary>
    public class FileListFormVM : ViewModelBase
    {
        private static FileListFormVM _instance;

        public static FileListFormVM Instance
        {
            get { return _instance ?? (_instance = new FileListFormVM()); }
        }

        public ObservableCollection<FileForConvert> Files
        {
            get { return FilesController.Instance.FileForConvertCollection; }
        }

        /// <summary>
        /// Opens the book given as the parameter with its program.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get { return Commands.GetOrCreateCommand(() => OpenFileCommand, file => ((FileForConvert)file).OpenFile()); }
        }
    }
}
