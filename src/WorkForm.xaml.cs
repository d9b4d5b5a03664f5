using System;
using System.Windows;
using System.Windows.Controls;
using Sytemex.Converter.UI.Model;

namespace Sytemex.Converter.UI
{
    /// <summary>
    /// Interaction logic for WorkForm.xaml
    /// </summary>
    public partial class WorkForm : UserControl
    {
        /// <summary>
        /// Only one of the two forms is in FilePanel at a time. Each is created once and reused, so
        /// its state is kept when switching back and forth.
        /// </summary>
        private MainWindow _mainWindow;
        private FileListForm _fileListForm;
        private SetConvertParametersForm _setConverterParametersForm;
        private bool _isShowFileListForm;

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkForm(MainWindow mainWindow)
        {
            InitializeComponent();
            _mainWindow = mainWindow;
            ShowFileListForm();
        }

        /// <summary>
        /// Show start form
        /// </summary>
        internal void ShowStartForm()
        {
            _mainWindow.SetStartForm();
        }
        internal void Reset()
        {
            ShowFileListForm();
            BackAddMoreText.Text = Properties.Resources.ButtonAddFilesMore;
        }

        /// <summary>
        /// Show converter parameters form and add in workspace
        /// </summary>
        private void ShowConverterParametersForm()
        {
            // Clearing first leaves a single child, which RefreshFocus relies on.
            FilePanel.Children.Clear();
            
            if (_setConverterParametersForm == null)
            {
                _setConverterParametersForm = new SetConvertParametersForm(this);
            }
            
            FilePanel.Children.Add(_setConverterParametersForm);
            
            // This flag makes the Add button act as Back while the parameters form is shown.
            _isShowFileListForm = false;
            btnNextStep.IsEnabled = false;
        }

        /// <summary>
        /// Show File list form and add in workspace
        /// </summary>
        private void ShowFileListForm()
        {
            FilePanel.Children.Clear();

            if (_fileListForm == null)
            {
                _fileListForm = new FileListForm();
            }

            _fileListForm.Margin = new Thickness(0);
            FilePanel.Children.Add(_fileListForm);

            _isShowFileListForm = true;
            // Next is enabled whenever the file list is shown, even when it has no files.
            btnNextStep.IsEnabled = true;
            _fileListForm.Focus();
        }

        /// <summary>
        /// Button click event
        /// if File list form is not shown then show it
        /// else show Filebrowser dialog for adding books
        /// </summary>
        private void ButtonAddFile_Click(object sender, RoutedEventArgs e)
        {
            // When the parameters form is visible, this click only returns to the file list and
            // opens no dialog.
            if (!_isShowFileListForm)
            {
                ShowFileListForm();
                BackAddMoreText.Text = Properties.Resources.ButtonAddFilesMore;
                return;
            }

            bool isFile = false;
            FilesController.AddFilesByDialog(isFile);
            // This can only enable Next; it never disables it.
            if (FilesController.Instance.FileForConvertCollection.Count > 0)
                btnNextStep.IsEnabled = true;
        }

        /// <summary>
        /// Button event for next step - converter settings
        /// </summary>
        private void ButtonNextStep_Click(object sender, RoutedEventArgs e)
        {
            // The Add button label becomes Back here and is restored when the file list is shown
            // again.
            BackAddMoreText.Text = Properties.Resources.Back;
            ShowConverterParametersForm();
        }

        /// <summary>
        /// Focus last element of workspace if it is the file list form
        /// </summary>
        internal void RefreshFocus()
        {
            if (FilePanel.Children.Count == 0)
                return;

            var count = FilePanel.Children.Count;
            // Only the file list form takes focus; the parameters form is left alone.
            FileListForm fileList = FilePanel.Children[count-1] as FileListForm;

            if (fileList != null)
            {
                fileList.Focus();
            }

        }
    }
}
