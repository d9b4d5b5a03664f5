/*
 * Shows the result of a successful conversion and passes its two button clicks, open folder and
 * back to list, to the ConvertFormVM given to the constructor. The parameterless constructor
 * leaves that view model null, so the click handlers need the view model constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sytemex.Converter.UI
{
    /// <summary>
    /// Interaction logic for ConvertSuccessfullMessageForm.xaml
    /// </summary>
    public partial class ConvertSuccessfullMessageForm : UserControl
    {
        private Sytemex.Converter.UI.ViewModel.ConvertFormVM _convertFormVM;
        public ConvertSuccessfullMessageForm()
        {
            InitializeComponent();
        }

        public ConvertSuccessfullMessageForm(Sytemex.Converter.UI.ViewModel.ConvertFormVM convertFormVM)
        {
            InitializeComponent();

            _convertFormVM = convertFormVM;
        }

        private void btnOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            _convertFormVM.SuccessfullClick();
        }

        private void btnBackToList_Click(object sender, RoutedEventArgs e)
        {
            _convertFormVM.BackToListClick();
        }
    }
}
