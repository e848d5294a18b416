/*
 * Command that shows the clone dialog modally over the main window and then refreshes the Git dock
 * windows. It overrides Enabled to true, so it is available even with no repository open. Any
 * failure is shown as a toast, because nothing outside an async void method can observe its
 * exceptions.
 */
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using Application = System.Windows.Application;

namespace Selmerel.QueryEditor;

internal class GitCommandCloneRepository : GitCommandBase
{
    public GitCommandCloneRepository()
    {
        Name = typeof(GitCommandCloneRepository).Name;
        Descriptor = Commands.GitCommandCloneRepository;
        var imageSource = IconManager.GetImage(Images.GitClone, ImageMode.Normal);
        ToolbarImage = MenuImage = imageSource;
    }

    public override bool Enabled => true;

    protected async override void Perform()
    {
        try
        {
            var form = new GitCloneRepositoryFormWPF
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow
            };

            // ShowDialog blocks until the dialog closes. The refresh runs whether the user cloned
            // something or cancelled.
            form.ShowDialog();

            await _BrowsersManager.RefreshGitDockWindows();
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
