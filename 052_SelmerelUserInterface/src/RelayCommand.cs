using System;
using System.Windows.Input;

namespace Selmerel.UserInterface
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            // execute is mandatory, while a null canExecute means the command can always run.
            _execute = execute ?? throw new ArgumentNullException("execute");
            _canExecute = canExecute;
        }
        #endregion // Constructors

        #region ICommand Members

        private event EventHandler _canExecuteChanged;

        /// <summary>
        /// Handlers are also hooked to WPF's RequerySuggested, so they fire both on
        /// RaiseCanExecuteChanged and on WPF's own requery passes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                System.Windows.Input.CommandManager.RequerySuggested += value;
            }
            remove
            {
                _canExecuteChanged -= value;
                // The same delegate must be removed from both events, or RequerySuggested keeps
                // calling it.
                System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }

        public void RaiseCanExecuteChanged()
        {
            // Reaches only handlers added through this event; it does not trigger a global WPF
            // requery.
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
        #endregion // ICommand Members
    }
}
