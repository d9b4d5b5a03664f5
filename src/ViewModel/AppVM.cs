using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Sytemex.Converter.UI.ViewModel
{
    /// <summary>
    /// The application's state, joined to the one MainWindow: which form shows, the overlays, and
    /// closing. Its fields hold no WPF value types, so the type loads where WPF does not exist.
    /// </summary>
    public class AppVM
    {
        private static AppVM _instance;
        private MainWindow _mainWindow;

        public static AppVM Instance
        {
            get { return _instance ?? (_instance = new AppVM()); }
        }

        private AppVM()
        {
            CanClose = true;
        }

        public event EventHandler OnClosing;
        public event EventHandler OnAlertClosed;
        public event EventHandler OnLostFocus;

        /// <summary>
        /// While false, closing the main window is cancelled.
        /// </summary>
        public bool CanClose { get; set; }

        public Version AppVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public FlowDirection FlowDirection
        {
            get { return CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight; }
        }

        /// <summary>
        /// Lets WPF render and take input while work goes on on the UI thread.
        /// </summary>
        public static void DoEvents()
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        /// <summary>
        /// A writable folder, ending with a separator.
        /// </summary>
        public static string GetFolderForSaveLog()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar;
        }

        internal void SetMainWindow(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            Application.Current.Deactivated += (sender, e) =>
            {
                if (OnLostFocus != null)
                    OnLostFocus(this, e);
            };
        }

        public void ShowStartForm()
        {
            _mainWindow.SetStartForm();
        }

        public void ShowFileListToConvert()
        {
            _mainWindow.ShowWorkForm();
        }

        public void ShowConvertForm()
        {
            _mainWindow.ShowConvertForm();
        }

        public void ShowFileAlertForm(string[] files)
        {
            _mainWindow.ShowFileAlertForm(files);
        }

        public void CloseFileAlertForm()
        {
            _mainWindow.CloseFileAlertForm();
            if (OnAlertClosed != null)
                OnAlertClosed(this, EventArgs.Empty);
        }

        public void SetWaitForm()
        {
            _mainWindow.SetWaitForm();
        }

        public void RemoveWaitForm()
        {
            _mainWindow.RemoveWaitForm();
        }

        /// <summary>
        /// Asks the subscribers whether the window may close; they set CanClose.
        /// </summary>
        internal void RaiseClosing()
        {
            if (OnClosing != null)
                OnClosing(this, EventArgs.Empty);
        }

        public void Exit()
        {
            _mainWindow.Close();
        }
    }
}
