/*
 * Shows the Git settings dialog centered on screen over the main window. Enabled is forced to
 * true, bypassing the base class checks. The dialog result is ignored, so nothing is refreshed
 * afterwards.
 */
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandSettings : GitCommandBase
{
    public GitCommandSettings()
    {
        Name = "GitCommandSettings";

        Descriptor = Localizable.Commands.GitCommandSettings;
        var icon = IconManager.GetImage(Localizable.Images.GitSetting, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        try
        {
            var form = new GitSettingsFormWPF { WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = Application.Current.MainWindow };

            // Blocks until the dialog closes; errors while creating or showing it become a toast.
            form.ShowDialog();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
