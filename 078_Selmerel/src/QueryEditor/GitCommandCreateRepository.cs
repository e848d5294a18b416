using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using Application = System.Windows.Application;

namespace Selmerel.QueryEditor;

/// <summary>
/// Command that shows the create-repository dialog modally, centred on the screen instead of over
/// its owner, and then refreshes the Git dock windows. It is enabled even without an open
/// repository. Errors from the dialog or the refresh become a toast, so none escapes the async void
/// method.
/// </summary>
internal class GitCommandCreateRepository : GitCommandBase
{
    public GitCommandCreateRepository()
    {
        Name = typeof(GitCommandCreateRepository).Name;
        Descriptor = Commands.GitCommandCreateRepository;
        var imageSource = IconManager.GetImage(Images.AddFolder, ImageMode.Normal);
        ToolbarImage = MenuImage = imageSource;
    }

    public override bool Enabled => true;

    protected async override void Perform()
    {
        try
        {
            var form = new GitCreateRepositoryFormWPF
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = Application.Current.MainWindow
            };

            form.ShowDialog();

            await _BrowsersManager.RefreshGitDockWindows();
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
