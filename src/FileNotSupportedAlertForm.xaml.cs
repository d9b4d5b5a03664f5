/*
 * Code-behind for a user control that creates its own VMFileNotSupportedAlert, sets it as the data
 * context, and passes the file list and the shown notification on to it.
 */
using Sytemex.Converter.UI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sytemex.Converter.UI
{
    /// <summary>
    /// Interaction logic for FileNotSupportedAlertForm.xaml
    /// </summary>
    public partial class FileNotSupportedAlertForm : UserControl
    {
        VMFileNotSupportedAlert _viewModel;

        public FileNotSupportedAlertForm()
        {
            InitializeComponent();

            _viewModel = new VMFileNotSupportedAlert();
            this.DataContext = _viewModel;
        }

        internal void SetFiles(string[] files)
        {
            _viewModel.SetFiles(files);
        }

        internal void Shown()
        {
            _viewModel.Shown();
        }
    }
}
