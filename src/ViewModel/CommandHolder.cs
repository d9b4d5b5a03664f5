/*
 * Caches ICommand instances per command property, keyed by the property name taken from a lambda
 * such as () => ClearListCommand. Overloads taking parameterless delegates adapt them and pass on
 * to one of the two overloads that build a RelayCommand, so repeated calls for one name return the
 * same command.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Sytemex.Converter.UI.ViewModel
{
    public class CommandHolder
    {
        private Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();
      

        public ICommand GetOrCreateCommand<T>(Expression<Func<T>> commandNameExpression, Action executeCommandAction)
        {
            // A predicate that returns true makes the command enabled at all times.
            return GetOrCreateCommand(commandNameExpression, executeCommandAction, () => true);
        }

        public ICommand GetOrCreateCommand<T>(Expression<Func<T>> commandNameExpression, Action<object> executeCommandAction)
        {
            var commandName = SymbolHelpers.GetPropertyName(commandNameExpression);
            // The first call for a name decides the command; later calls with other delegates get
            // the cached one and their delegates are ignored.
            if (!_commands.ContainsKey(commandName))
            {
                var command = new RelayCommand(executeCommandAction);
                _commands.Add(commandName, command);
            }

            return _commands[commandName];
        }
        
        public ICommand GetOrCreateCommand<T>(Expression<Func<T>> commandNameExpression, Action executeCommandAction, Func<bool> canExecutePredicate)
        {
            return GetOrCreateCommand(commandNameExpression, new Action<object>((parameter) => executeCommandAction()), new Func<object, bool>((parameter) => canExecutePredicate()));
        }

        public ICommand GetOrCreateCommand<T>(Expression<Func<T>> commandNameExpression, Action<object> executeCommandAction, Func<object, bool> canExecutePredicate)
        {
            var commandName = SymbolHelpers.GetPropertyName(commandNameExpression);
            if (!_commands.ContainsKey(commandName))
            {
                var command = new RelayCommand(executeCommandAction, canExecutePredicate);
                _commands.Add(commandName, command);
            }

            return _commands[commandName];
        }
    }

    public static class SymbolHelpers
    {
        
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {

            // The lambda body must be a property or field access; any other body leaves
            // memberExpression null and the next line throws NullReferenceException.
            var memberExpression = propertyExpression.Body as MemberExpression;
            var propertyName = memberExpression.Member.Name;

            return propertyName;
        }
    }
}
