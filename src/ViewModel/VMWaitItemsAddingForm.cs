/*
 * Runs a progress view for adding files to the converter. It listens to
 * FilesInput.OnProcessedFile. A start event stores the total and shows the wait form. Each
 * current-file event counts one file and shows its name. A finish event resets the counters and
 * removes the form. The stop command only sets FilesInput.Stop.
 */
using System.Windows.Input;
using Sytemex.Converter.UI.Model;
namespace Sytemex.Converter.UI.ViewModel {
    public class VMWaitItemsAddingForm : ViewModelBase {
        private string _processingFileName;
        /// <summary>
        /// Общее количество файлов добавляемых в конвертер.
        /// </summary>
        private int _countFiles;
        /// <summary>
        /// Текущий индекс обрабатываемого файла.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Текст сообщения. 
        /// </summary>
        private readonly string _processedText = Properties.Resources.WaitItemsAddingFormCurrentProcessingText;

        public VMWaitItemsAddingForm() {
            // The handler is attached in the constructor, so only events raised after this view
            // model exists are counted.
            FilesInput.OnProcessedFile += Instance_OnAddingFiles;
        }

        /// <summary>
        /// Текст состояния обработки файлов.
        /// </summary>
        public string ProcessedText => string.Format(_processedText, _currentIndex, _countFiles);

        public string ProcessingFileName { 
            get { return _processingFileName; } 
            set {
                _processingFileName = value;
                OnPropertyChanged(nameof(ProcessingFileName));
            }
        }
        public ICommand StopAddingCommand {
            get {
                return Commands.GetOrCreateCommand(() => StopAddingCommand,
                                                   StopAdding);
            }
        }


        /// <summary>
        /// This only raises a flag, and whatever reads FilesInput.Stop decides when adding actually
        /// halts.
        /// </summary>
        private void StopAdding() { FilesInput.Stop = true; }
        /// <summary>
        /// This resets the counters so the next batch starts from zero.
        /// </summary>
        private void Clear() {
            _countFiles = 0;
            _currentIndex = 0;
            ProcessingFileName = "";
            OnPropertyChanged(nameof(ProcessedText));
            OnPropertyChanged(nameof(ProcessingFileName));
        }
        private void Instance_OnAddingFiles(object sender, AddingFilesEventArgs e) {
            if (e is StartedAddingFilesEventArgs) {
                // This total is kept until Clear runs on the finish event.
                _countFiles = ((StartedAddingFilesEventArgs)e).Count;
                AppVM.Instance.SetWaitForm();
                AppVM.DoEvents();
            }
            else if (e is FinishedAddingFilesEventArgs) {
                Clear();
                AppVM.Instance.RemoveWaitForm();
                AppVM.DoEvents();
            }
            else if (e is AddingCurrentFileEventArgs) {
                // The index is increased before the text is refreshed, so the first file shows as
                // 1, and the third of ten as 3 and 10.
                _currentIndex++;
                ProcessingFileName = ((AddingCurrentFileEventArgs)e).File.FileInfo.Name;
                OnPropertyChanged(nameof(ProcessedText));
                AppVM.DoEvents();
            }
        }
    }
}
