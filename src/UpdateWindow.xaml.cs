/*
 * Code-behind for a dialog window that returns the user's answer through DialogResult, so a caller
 * using ShowDialog gets true or false back. Every command and click handler that closes it does so
 * by setting DialogResult, which also closes the window. It registers a bindable Version string
 * property and an IsEnableToolTip flag, which has no CLR wrapper and is reachable only through
 * GetValue or markup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sytemex.Converter.UI.Model;

namespace Sytemex.Converter.UI
{
    public partial class UpdateWindow : Window
    {
        public static readonly DependencyProperty VersionProperty;
        protected static readonly DependencyProperty IsEnableToolTipProperty;

        static UpdateWindow()
        {
            // Version defaults to an empty string and IsEnableToolTip to false until the caller or
            // markup sets them.
            VersionProperty = DependencyProperty.Register("Version", typeof(string), typeof(UpdateWindow), new PropertyMetadata(string.Empty));
            IsEnableToolTipProperty = DependencyProperty.Register("IsEnableToolTip", typeof(bool), typeof(UpdateWindow), new PropertyMetadata(false));

        }

        public string Version
        {
            get { return (string)GetValue(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }

        public UpdateWindow()
        {
            InitializeComponent();
            // WPF only accepts a change to AllowsTransparency before the window is shown, so it is
            // set here in the constructor.
            AllowsTransparency = true;
        }

        private void Yes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void No_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;

        }

        /// <summary>
        /// Marks the command as handled without doing anything else, so the routed command stops
        /// travelling up the element tree.
        /// </summary>
        private void CommandLinkToSite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ActiveButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ActiveButton_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
