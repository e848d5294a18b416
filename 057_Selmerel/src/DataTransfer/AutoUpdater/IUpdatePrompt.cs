/*
 * Declares a single call that shows the update dialog and returns nothing.
 */
namespace Selmerel.DataTransfer.AutoUpdater
{
    public interface IUpdatePrompt
    {
        void ShowUpdateDialogAsync();
    }
}
