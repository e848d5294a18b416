/*
 * User management commands: one deletes the current user after confirmation, and one imports users
 * in bulk from files the user picks. Both read the context control as UserManagementControlWPF
 * through ClientUserCommandBase.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class DeleteUserCommand : ClientUserCommandBase
{
    public DeleteUserCommand()
    {
        Name = "SelmerelDataGridViewCommandDeleteUser";
        Descriptor = Commands.DeleteUserCommand;
        MenuImage = ToolbarImage = IconManager.GetImage(Images.Delete);
    }

    public override bool Enabled => base.Enabled && PopupEnabled;

    /// <summary>
    /// Enabled unless the management control exists and has no current user; with no such control,
    /// the command counts as available.
    /// </summary>
    public override bool PopupEnabled => !(userManagementControl is { CurrentUser: null });

    protected override void Perform()
    {
        if (InfoBoxWPF.ShowYesNo(string.Format(
                Messages.AreYouSureYouWantToDeleteUserFromAPIProduct.Text,
                userManagementControl.CurrentUser.UserName)) == System.Windows.MessageBoxResult.Yes)
        {
            userManagementControl.DeleteCurrentUser();
        }
    }
}

public class ImportUsersInBulkCommand : ClientUserCommandBase
{
    public ImportUsersInBulkCommand()
    {
        Name = "SelmerelDataGridViewCommandImportBulkUsers";
        Descriptor = Commands.ImportUsersFromExcel;
        MenuImage = ToolbarImage = IconManager.GetImage(Images.AddDeployment);
        // The command is flagged as asynchronous, and its work is written in PerformAsync.
        IsAsync = true;
    }
    
    public override bool PopupEnabled => true;


    protected override async Task PerformAsync()
    {
        var files = GetFilesToRead(Strings.DeploymentFiles, FileType.ExportFile, "Read User Excel File");

        // A null or empty file list ends the command without importing anything or showing
        // anything.
        if (files == null || files.Length == 0)
            return;
        
        try
        {
            await userManagementControl.Import(files);
        }
        catch (System.Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
