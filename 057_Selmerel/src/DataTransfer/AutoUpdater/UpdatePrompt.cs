/*
 * Shows the localized update-available message as a toast through the injected dialog service; the
 * call returns without awaiting anything.
 */
using Selmerel.Localization;

namespace Selmerel.DataTransfer.AutoUpdater;

public class UpdatePrompt : IUpdatePrompt
{
    private readonly IDialogService _dialogService;

    public UpdatePrompt(IDialogService dialogService)
    {
        _dialogService = dialogService;
    }
    
    public void ShowUpdateDialogAsync()
    {
        _dialogService.ShowToastNotification(Localizable.Messages.UpdateAvailable.Text);
    }
}
