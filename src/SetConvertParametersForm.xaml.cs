using System.Windows;
using System.Windows.Controls;
using Sytemex.Converter.UI.Model;
using Sytemex.Converter.UI.ViewModel;

namespace Sytemex.Converter.UI
{
    /// <summary>
    /// The second step of the work form: a device (its model and format) or, with no device
    /// pressed, a plain format; then Convert.
    /// </summary>
    public partial class SetConvertParametersForm : UserControl
    {
        public SetConvertParametersForm(WorkForm workForm)
        {
            InitializeComponent();
            DataContext = new SetConvertParametersFormVM();

            // All device buttons share one expander panel, which shows the pressed device.
            var expander = new DeviceExpander();
            var devices = DeviceManager.Instance.GetAllDevices();
            for (int i = 0; i < devices.Length; i++)
            {
                devices[i].Index = i + 1;
                devices[i].Expander = expander;
                expander.Devices.Add(devices[i]);
            }
            DevicePanel.DataContext = expander;
            lstFormats.ItemsSource = FormatManager.Instance.GetAllFormats();
        }

        private void lstFormats_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FormatManager.Instance.SelectedFormatItem = lstFormats.SelectedItem as FormatInfo;
        }

        private void Convert_Click(object sender, RoutedEventArgs e)
        {
            AppVM.Instance.ShowConvertForm();
        }
    }
}
