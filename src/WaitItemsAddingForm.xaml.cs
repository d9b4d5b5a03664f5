/*
 * User control whose only logic is creating its own VMWaitItemsAddingForm and using it as the data
 * context.
 */
using System.Windows.Controls;
using Sytemex.Converter.UI.ViewModel;

namespace Sytemex.Converter.UI
{
    public partial class WaitItemsAddingForm : UserControl
    {
        VMWaitItemsAddingForm _viewModel;

        public WaitItemsAddingForm()
        {
            InitializeComponent();
            _viewModel = new VMWaitItemsAddingForm();
            DataContext = _viewModel;
        }
    }
}
