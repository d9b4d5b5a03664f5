/*
 * Base view model that raises PropertyChanged by name, creates its CommandHolder lazily on first
 * access, and reports no validation errors through IDataErrorInfo unless a subclass overrides the
 * virtual members.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Sytemex.Converter.UI.ViewModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Marked as a data contract but declares no data members of its own.
    /// </summary>
    [DataContract]
    public class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Commands
        private CommandHolder _commands;
        public CommandHolder Commands
        {
            get { return _commands ?? (_commands = new CommandHolder()); }
        }
        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscriber the event is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


        #region IDataErrorInfo implementation

        public virtual string Error
        {
            get { return string.Empty; }
        }

        public virtual string this[string columnName]
        {
            get { return string.Empty; }
        }

        #endregion
    }
}
