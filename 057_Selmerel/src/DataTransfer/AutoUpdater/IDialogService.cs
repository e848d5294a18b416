/*
 * Declares an awaitable yes/no dialog that yields the user's choice and a toast notification that
 * returns nothing.
 */
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AutoUpdater
{
    public interface IDialogService
    {
        Task<bool> ShowYesNoDialogAsync(string message, string title);
        void ShowToastNotification(string message);
    }
}
