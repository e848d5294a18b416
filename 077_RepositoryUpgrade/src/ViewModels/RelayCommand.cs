/*
 * Adapts two delegates to WPF's ICommand. Execute calls the stored action. CanExecute calls the
 * optional predicate and reports true when there is none. RaiseCanExecuteChanged makes bound
 * controls re-query CanExecute.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace RepositoryUpgrade.ViewModels;

public class RelayCommand : ICommand
{
    private readonly Action<object?> _execute;
    private readonly Func<object?, bool>? _canExecute;

    public RelayCommand(Action<object?> execute, Func<object?, bool>? canExecute = null)
    {
        _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        _canExecute = canExecute;
    }

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter) => _canExecute?.Invoke(parameter) ?? true;

    public void Execute(object? parameter) => _execute(parameter);

    public void RaiseCanExecuteChanged()
    {
        // CheckAccess returning false means a non-UI thread, and Invoke then raises the event
        // synchronously on the dispatcher. When Application.Current or its Dispatcher is null, the
        // comparison is false and the event fires on the calling thread.
        if (Application.Current?.Dispatcher?.CheckAccess() == false)
        {
            Application.Current.Dispatcher.Invoke(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
        }
        else
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
