/*
 * Pause dialog that keeps the ConvertFormVM it is built with and passes each button click straight
 * to it: Continue to ContinueConvert, Exit to ExitFromConvert.
 */
using System.Windows;
using System.Windows.Controls;
using Sytemex.Converter.UI.ViewModel;

namespace Sytemex.Converter.UI
{
    /// <summary>
    /// Shown while a conversion is paused: Continue resumes it, Exit ends it.
    /// </summary>
    public partial class StopConvertMessageForm : UserControl
    {
        /// <summary>
        /// Set once in the constructor, and both click handlers call into it.
        /// </summary>
        private readonly ConvertFormVM _convertFormVM;

        public StopConvertMessageForm(ConvertFormVM convertFormVM)
        {
            InitializeComponent();
            _convertFormVM = convertFormVM;
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            _convertFormVM.ContinueConvert();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            _convertFormVM.ExitFromConvert();
        }
    }
}
