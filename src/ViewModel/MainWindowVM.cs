/*
 * Drives the main window's height, maximize state and title-bar button looks through bindable
 * properties. Heights include a margin of _deltaShadow above and below, so the smallest height is
 * 650 + 30 = 680. ReverseState toggles between that height and one fitted to the working area of
 * the window's screen, while BtnMaximazeExecute saves Top and height, stretches the window over
 * the working area and later restores them. The resize button's visibility and its hover shadow
 * depend on each other and on the maximize flag.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using Sytemex.Converter.UI.Model;
using Sytemex.EbookConverter.ConversionCore;

namespace Sytemex.Converter.UI.ViewModel
{
    internal class MainWindowVM : ViewModelBase
    {
        private readonly int _winMinHeight = 650;
        private readonly int _winMaxHeight = 986;
        private bool _isMinWindowsHeight = true;

        /// <summary>
        /// Margin on each side of the window; heights add it twice and the maximized Top is set to
        /// minus this value so the margin falls outside the working area.
        /// </summary>
        private readonly int _deltaShadow = 15;
        private MainWindow _mainWindow;
        private double _windowHeight;
        private System.Windows.Visibility _sizeWindowButtonVisibility;
        private System.Windows.Visibility _sizeWindowButtonShadowVisibility = System.Windows.Visibility.Hidden;
        private int WinMinHeightConstant { get { return _winMinHeight + _deltaShadow * 2; } }

        internal int MinHeight
        {
            get { return WinMinHeightConstant; }
        }
        
        public double WindowHeight
        {
            get { return _windowHeight; }
            internal set
            {
                if (_windowHeight == value) return;
                _windowHeight = value;
                OnPropertyChanged("WindowHeight");
            }
        }

        public System.Windows.Visibility SizeWindowButtonVisibility
        {
            get
            {
                // Reports Hidden while maximized whatever value is stored, which is why
                // BtnMaximazeExecute raises a change for this property.
                return _isMaximaze ? System.Windows.Visibility.Hidden : _sizeWindowButtonVisibility;
            }
            private set
            {
                if (_sizeWindowButtonVisibility == value) return;
                _sizeWindowButtonVisibility = value;
                OnPropertyChanged("SizeWindowButtonVisibility");
                // IsEnableMaximazeButton is computed from the same field, so bindings to it must
                // be told as well.
                OnPropertyChanged("IsEnableMaximazeButton");

                // A hidden or collapsed button must not keep its hover shadow.
                if(value != System.Windows.Visibility.Visible)
                    SizeWindowButtonShadowVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        public bool IsEnableMaximazeButton
        {
            get
            {
                return _sizeWindowButtonVisibility == System.Windows.Visibility.Visible;
            }
        }

        public System.Windows.Visibility SizeWindowButtonShadowVisibility
        {
            get
            {
                return _sizeWindowButtonShadowVisibility;
            }
            private set
            {
                if (_sizeWindowButtonShadowVisibility == value) return;
                // Showing the shadow is refused while the button is not reported Visible,
                // including while the window is maximized.
                if (System.Windows.Visibility.Visible == value 
                    && System.Windows.Visibility.Visible != SizeWindowButtonVisibility) return;

                _sizeWindowButtonShadowVisibility = value;
                OnPropertyChanged("SizeWindowButtonShadowVisibility");
            }
        }

        public MainWindowVM(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            // Assigned to the field directly, so no change notification is raised during
            // construction.
            _windowHeight = WinMinHeightConstant;

            // FindResource throws when a key is missing, so both styles must be defined in the
            // window's resources; the style fields are static and each new instance reassigns
            // them.
            _maximizeButtonStyleDefault = _mainWindow.FindResource("MaximizeButton") as System.Windows.Style;
            _maximizeButtonStyleMaxed = _mainWindow.FindResource("MaximizeMaxedButton") as System.Windows.Style;
            MaximizeButtonStyle = _maximizeButtonStyleDefault;
        }

        internal void ResetState()
        {
            _isMinWindowsHeight = true;
            // Restores the Top and height saved by SetMaxSizeWindow when maximized; the height is
            // then replaced with the minimum on the next line.
            SetNormalSizeWindow();
            WindowHeight = WinMinHeightConstant;

            LikeFacebookImage = _likeFacebookImageNormal;
        }

        internal void ReverseState()
        {
            _isMinWindowsHeight = !_isMinWindowsHeight;
            if (_isMinWindowsHeight)
            {
                WindowHeight = WinMinHeightConstant;
            }
            else
            {
                var screenSize = GetCurrentScreenWorkingArea();
                // A working area of 900 gives 900 + 30 = 930. A working area taller than 986 gives
                // the maximum height, 986 + 30 = 1016.
                WindowHeight = screenSize.Height > _winMaxHeight ? _winMaxHeight + _deltaShadow * 2 : screenSize.Height + _deltaShadow * 2;

                // Don't in window bottom
                if (_mainWindow.Top + WindowHeight > screenSize.Height)
                {
                    // Moves the window up so its bottom meets the working area. An offset below
                    // -_deltaShadow is replaced by -_deltaShadow.
                    var deltaTop = screenSize.Height - WindowHeight;
                    // Example: a working area of 1000 gives height 1016 and deltaTop -16, which
                    // becomes -15; one of 900 gives height 930 and deltaTop -30, also -15.
                    _mainWindow.Top = deltaTop < -_deltaShadow ? -_deltaShadow : deltaTop;
                }
            }
        }

        internal void SizeWindowButton_MouseEnter()
        {
            // The shadow setter ignores this while the button is not visible.
            SizeWindowButtonShadowVisibility = System.Windows.Visibility.Visible;
        }

        internal void SizeWindowButton_MouseLeave()
        {
            SizeWindowButtonShadowVisibility = System.Windows.Visibility.Hidden;
        }

        internal void WindowClosing()
        {
            // Clears the conversion tasks held by the converter singleton before the window goes
            // away.
            EBookConverter.Instance.ClearTasks();
        }

        internal void SetStartForm()
        {
            ResetState();
            // Collapsing the button also collapses its shadow through the setter.
            SizeWindowButtonVisibility = System.Windows.Visibility.Collapsed;
        }

        internal void SetWorkOrConvertForm()
        {
            SizeWindowButtonVisibility = System.Windows.Visibility.Visible;
        }

        private System.Drawing.Rectangle GetCurrentScreenWorkingArea()
        {
            // Picks the monitor holding the largest part of the window, found by its handle;
            // WorkingArea excludes the taskbar and is in pixels.
            var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(_mainWindow).Handle);
            return screen.WorkingArea;
        }        

        internal void LinkToSiteExecuted(Uri uri)
        {
            if (uri == null) return;
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
        }

        public ICommand ClearListCommand
        {
            get
            {
                // Created on first read and cached under the name "ClearListCommand"; ClearList
                // binds to the Action<object> overload, so the command parameter, such as the
                // owning context menu, reaches it.
                return Commands.GetOrCreateCommand(() => ClearListCommand, ClearList);
            }
        }

        public ICommand AddFileCommand
        {
            get
            {
                return Commands.GetOrCreateCommand(() => AddFileCommand, AddFile);
            }
        }

        private void AddFile(object contextMenu)
        {
            // The menu is closed before the file selection starts.
            CloseContextMenu(contextMenu);
            FilesController.AddFilesByDialog(false);
        }

        private static void CloseContextMenu(object contextMenu)
        {
            // Any parameter that is not a ContextMenu, including null, is ignored.
            var ctMenu = contextMenu as System.Windows.Controls.ContextMenu;
            if (ctMenu != null)
                ctMenu.IsOpen = false;
        }

        private void ClearList(object contextMenu)
        {
            CloseContextMenu(contextMenu);
            FilesController.Instance.ClearCollection();
            AppVM.Instance.ShowStartForm();
        }

        #region Display/Hide Button Shadow

        internal void BtnMaximazeExecute()
        {
            if (_isMaximaze)
            {
                SetNormalSizeWindow();
            }
            else
            {
                SetMaxSizeWindow();
            }

            // The visibility getter depends on _isMaximaze, which changed without going through
            // that property's setter.
            OnPropertyChanged("SizeWindowButtonVisibility");
        }

        #endregion // Display/Hide Button Shadow

        #region Maximize/Normalize Window

        private static System.Windows.Style _maximizeButtonStyleDefault;
        private static System.Windows.Style _maximizeButtonStyleMaxed;
        private bool _isMaximaze;
        /// <summary>
        /// Pre-maximize Top and height, meaningful only while _isMaximaze is true.
        /// </summary>
        private double _topNormal;
        private double _heightNormal;
        private System.Windows.Style _maximizeButtonStyle;

        public System.Windows.Style MaximizeButtonStyle
        {
            get
            {
                return _maximizeButtonStyle;
            }
            set
            {
                _maximizeButtonStyle = value;
                OnPropertyChanged("MaximizeButtonStyle");
            }
        }

        private void SetNormalSizeWindow()
        {
            // Without this guard the saved Top and height would be applied even when the window
            // was never maximized.
            if (!_isMaximaze) return;

            _isMaximaze = false;
            _mainWindow.Top = _topNormal;
            WindowHeight = _heightNormal;

            MaximizeButtonStyle = _maximizeButtonStyleDefault;
        }

        private void SetMaxSizeWindow()
        {
            // The guard keeps a second call from overwriting the saved normal Top and height with
            // maximized values.
            if (_isMaximaze) return;
            _isMaximaze = true;
            _topNormal = _mainWindow.Top;
            _heightNormal = WindowHeight;
            _mainWindow.Top = -_deltaShadow;
            var screenSize = GetCurrentScreenWorkingArea();
            // Example: a working area of 1040 gives a height of 1070 with Top at -15, so each
            // shadow margin lies just outside the area.
            WindowHeight = screenSize.Height + 2 * _deltaShadow;            

            MaximizeButtonStyle = _maximizeButtonStyleMaxed;
        }

        #endregion /Maximize/Normalize Window   

        #region Like Facebook Button

        /// <summary>
        /// Static and shared by every instance; SetLikeImage reloads both whenever an instance
        /// reads LikeFacebookImage while its current image is null.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage _likeFacebookImageNormal;
        private static System.Windows.Media.Imaging.BitmapImage _likeFacebookImageOver;
        private System.Windows.Media.Imaging.BitmapImage _likeFacebookImageCurrent;

        public System.Windows.Media.Imaging.BitmapImage LikeFacebookImage
        {
            get
            {
                // The first read loads both images and starts in the normal state.
                if (_likeFacebookImageCurrent == null)
                {
                    SetLikeImage();
                    _likeFacebookImageCurrent = _likeFacebookImageNormal;
                }

                return _likeFacebookImageCurrent;
            }
            set
            {
                if (_likeFacebookImageCurrent == value) return;
                _likeFacebookImageCurrent = value;
                OnPropertyChanged("LikeFacebookImage");
            }            
        }

        private static void SetLikeImage()
        {           
            _likeFacebookImageNormal = new System.Windows.Media.Imaging.BitmapImage();
            _likeFacebookImageNormal.BeginInit();
            // The resource strings must hold absolute URIs, or the Uri constructor throws.
            _likeFacebookImageNormal.UriSource = new System.Uri(Properties.Resources.ButtonLikeNormal, UriKind.Absolute);
            _likeFacebookImageNormal.EndInit();

            _likeFacebookImageOver = new System.Windows.Media.Imaging.BitmapImage();
            _likeFacebookImageOver.BeginInit();
            _likeFacebookImageOver.UriSource = new System.Uri(Properties.Resources.ButtonLikeOver, UriKind.Absolute);
            _likeFacebookImageOver.EndInit();
        }

        internal void ButtonLikeMouseEnter()
        {
            LikeFacebookImage = _likeFacebookImageOver;
        }

        internal void ButtonLikeMouseLeave()
        {
            LikeFacebookImage = _likeFacebookImageNormal;
        }

        internal void ButtonLikeMouseLeftButtonDown()
        {
            LinkToSiteExecuted(new Uri(Properties.Resources.ButtonLikeLink));
        }

        #endregion // Like Facebook Button

        #region FlowDirection

        public System.Windows.FlowDirection FlowDirection
        {
            get
            {
                // Read-only here; the value comes from the application view model, and this class
                // raises no change notification for it.
                return AppVM.Instance.FlowDirection;
            }
        }

        #endregion // FlowDirection
    }
}
