/*
 * Defines five shared routed UI commands (add, delete, copy, paste, cut), each created once in the
 * static constructor and owned by the ProjectCommands type, so that markup and code can bind to
 * them and handle them by reference to the same instance.
 */
using System;
using System.Windows.Input;
using Sytemex.Converter.UI.Properties;

namespace Sytemex.Converter.UI
{
    public class ProjectCommands
    {
        #region Constructor

        static ProjectCommands()
        {
            // The first argument is the display text, taken from the localized resources; the
            // second is the command's fixed name, which does not change with the language.
            Add = new RoutedUICommand(Resources.Add, "Add", typeof(ProjectCommands));
            Delete = new RoutedUICommand(Resources.Delete, "Delete", typeof(ProjectCommands));
            Copy = new RoutedUICommand(Resources.Copy, "Copy", typeof(ProjectCommands));
            Paste = new RoutedUICommand(Resources.Paste, "Paste", typeof(ProjectCommands));
            Cut = new RoutedUICommand(Resources.Cut, "Cut", typeof(ProjectCommands));
        }

        #endregion

        #region Commands

        public static readonly RoutedUICommand Add;
        public static readonly RoutedUICommand Delete;
        public static readonly RoutedUICommand Copy;
        public static readonly RoutedUICommand Paste;
        public static readonly RoutedUICommand Cut;
        #endregion


    }
}
