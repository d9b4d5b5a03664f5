using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Sytemex.Converter.UI.Model;
using Sytemex.Converter.UI.ViewModel;

namespace Sytemex.Converter.UI
{
    /// <summary>
    /// The start: applies the saved language before any view exists, opens the main window and
    /// checks for a newer version.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            string language = Config.Instance.activeLanguage;
            if (!string.IsNullOrEmpty(language))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
            }

            new MainWindow().Show();

            if (Config.Instance.CheckUpdates)
            {
                CheckUpdates();
            }
        }

        /// <summary>
        /// Asks for the newest version off the UI thread; a newer one is offered in UpdateWindow,
        /// and its installer is downloaded and started when the user agrees.
        /// </summary>
        private static void CheckUpdates()
        {
            var webManager = new WebManager(Config.Instance.activeLanguage, AppVM.Instance.AppVersion, Config.Instance.lastCheck);
            Task.Run(() => webManager.CheckUpdates(false)).ContinueWith(check =>
            {
                Config.Instance.lastCheck = webManager.LastCheck;
                Config.Instance.Save();

                if (check.Result != UpdateCheckStatus.YourVersionIsOld)
                    return;

                var updateWindow = new UpdateWindow { Version = webManager.NewExeVersion.ToString(), Owner = Current.MainWindow };
                if (updateWindow.ShowDialog() == true)
                {
                    Task.Run(() =>
                    {
                        if (webManager.DownloadNewVersion())
                            Process.Start(webManager.DownloadLocation);
                    });
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
