/*
 * Options screen bound to a new OptionsFormVM. Save stores the options and, when a main window was
 * given, asks it to close this form; website links are opened through the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Sytemex.Converter.UI.Utils;
using Sytemex.Converter.UI.ViewModel;


namespace Sytemex.Converter.UI
{
    public partial class OptionsForm : UserControl
    {        
        private OptionsFormVM _viewModel = new OptionsFormVM();
        MainWindow _mainWindow;
        
        public OptionsForm()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        public OptionsForm(MainWindow mainWindow)
            : this()
        {
                _mainWindow = mainWindow;            
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Save();
            if (_mainWindow != null)
            {
                _mainWindow.CloseOptionForm();
            }
        }
        private void LinkToSite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The parameter may be a Uri or a string; a string that is not a valid URI makes
                // the constructor throw, and the exception ends up in the log below.
                Uri uri = e.Parameter is Uri? e.Parameter as Uri : new Uri(e.Parameter as string);
                _viewModel.LinkToSiteExecuted(uri);
            }
            catch (Exception ex)
            {
                Logger.WriteError("OptionForm.LinkToSite_Executed()", "Error while opening website", ex);
            }
            // Marked handled even when opening the link failed.
            e.Handled = true;
        }
    }
}
