/*
 * Declares one method that reports a WPF MessageBoxResult to its caller.
 */
using System.Windows;

namespace Selmerel.Transfer
{
    public interface IReturnDialogBoxResults
    {
        MessageBoxResult GetDialogBoxResult();
    }
}
