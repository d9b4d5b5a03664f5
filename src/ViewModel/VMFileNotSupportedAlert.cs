/*
 * View model of the alert that lists unsupported files one at a time. SetFiles loads the list and
 * resets to the first entry. OK steps to the next file and closes the alert after the last one,
 * while OK All closes it at once through AppVM.
 */
#region

using System;
using System.Windows;
using System.Windows.Input;
using Sytemex.Converter.UI.ViewModel;

#endregion

namespace Sytemex.Converter.UI.ViewModel
{
    public class VMFileNotSupportedAlert : ViewModelBase
    {
        private string[] _files;

        private int _currentIndex;

        private string _textFileNotSupported = Properties.Resources.FileNotSupportedAlertFormFileNotSupportedText;

        public VMFileNotSupportedAlert()
        {
        }

        public string TextFileNotSupported
        {
            get { return _textFileNotSupported; }
        }

        public string ProcessingFileName
        {
            // Keeps only the text after the last backslash; with none, LastIndexOf gives -1 and
            // the whole string is returned.
            get { return _files[_currentIndex].Substring(_files[_currentIndex].LastIndexOf('\\') + 1); }
        }

        public Visibility OkAllVisibility
        {
            get
            {
                // OK All is offered only for two or more files.
                if (_files == null || _files.Length <= 1)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public double SecondColumnWidth
        {
            get
            {
                if (OkAllVisibility != Visibility.Visible)
                {
                    return 0;
                }

                // The second column is 200 wide only while OK All is visible, and 0 otherwise.
                return 200;
            }
        }

        public ICommand OKCommand
        {
            get
            {
                return Commands.GetOrCreateCommand<ICommand>(() => OKCommand, Close);
            }
        }
        
        public ICommand OKAllCommand
        {
            get
            {
                return Commands.GetOrCreateCommand<ICommand>(() => OKAllCommand, CloseAll);
            }
        }
        
        private void Close()
        {
            // E.g. with three files, the first two presses show the next name and the third closes
            // the alert.
            _currentIndex++;
            if (_files != null && _files.Length > _currentIndex)
            {
                OnPropertyChanged("ProcessingFileName");
                return;
            }
            
            CloseAll();
        }
        private void CloseAll()
        {
            AppVM.Instance.CloseFileAlertForm();
        }
        internal void SetFiles(string[] files)
        {
            _files = files;
            _currentIndex = 0;
            OnPropertyChanged("ProcessingFileName");
            OnPropertyChanged("OkAllVisibility");
            OnPropertyChanged("SecondColumnWidth");
        }
        internal void Shown()
        {
            // With nothing to report, the alert closes as soon as it is shown.
            if (_files == null || _files.Length == 0)
            {
                CloseAll();
            }
        }
    }
}
