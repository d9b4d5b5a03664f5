/*
 * A confirmation panel that keeps the main window it was given and, when its button is clicked,
 * asks that window to close the panel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sytemex.Converter.UI
{
    public partial class LanguageChangeConfirmationForm : UserControl
    {
        #region Fields
        private MainWindow _mainWindow;
        #endregion Fields

        #region Constructor
        public LanguageChangeConfirmationForm(MainWindow mainWindow)
        {
            InitializeComponent();

            _mainWindow = mainWindow;
        }
        #endregion Constructor

        #region Events
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With a null window the click does nothing.
            if(_mainWindow != null)
            {
                _mainWindow.CloseLanguageChangeConfirmationForm();
            }
        }
        #endregion Events
    }
}
