/*
 * Creates a data model from the database the browser is connected to, then reverse-engineers it.
 * PerformAsync first checks that a project is open. It then runs the project explorer's
 * add-new-data-model command and expects the window that command leaves selected to be the new
 * data model document. That document gets the browser's DbInfo, a shared connection action is
 * registered, and the data model browser's connection text is refreshed. Last, the
 * reverse-engineer command runs against that model. Each sub-command is awaited or run
 * synchronously according to its IsAsync flag.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class DbBrowserCommandCreateDataModel : DbBrowserCommandBase
{
    public DbBrowserCommandCreateDataModel ()
    {
        Name = GetType().Name;
        Descriptor = Localizable.Commands.DbBrowserCommandCreateDataModel;
        var image = IconManager.GetImage(Localizable.Images.DataModel16, ImageMode.Apply_White);
        ToolbarImage = image;
        MenuImage = image;
        IsAsync = true;
    }

    #region CommandBase Properties

    /// <summary>
    /// Off when the browser has no control or no DbInfo, and off for Salesforce connections.
    /// </summary>
    public override bool Enabled {
        get {
            var dbBrowserControl = DbBrowserControl;
            return dbBrowserControl is { DbInfo: not null } && DbBrowserControl.DbInfo.DataProvider != DataProviderType.Salesforce;
        }
    }

    public override bool PopupEnabled => base.PopupEnabled && Enabled;

    #endregion

    #region CommandBase Methods

    protected override async Task PerformAsync ()
    {
        if (IdeManager.Instance.ProjectController?.CurrentProjectPath == null)
        {
            InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
        }
        else
        {
            var dataModelTool = new ProjectExplorerAddNewDataModel();
            if (dataModelTool.IsAsync)
                await dataModelTool.RunCommandAsync();
            else
                dataModelTool.RunCommand();

            // The add command has just run, so the selected document is taken to be the new model.
            // If it is some other window, the connection setup is skipped but reverse engineering
            // still runs.
            if (IdeManager.Instance.SelectedDocument is DocumentWindowDataModelGeneralWpf docWnd)
            {
                docWnd.DataModelDocument.DbInfo = DbBrowserControl.DbInfo;
                JaldaLinContext.Client.ProjectController.AddSharedAction(new SharedConnectionOptions
                {
                    AddConnection = true,
                    DbInfo = DbBrowserControl.DbInfo,
                    UseTransaction = true
                });
                if (IdeManager.Instance.GetDockableWindowInnerControl("DatamodelBrowser") is
                    DataModelBrowserControl dataModelBrowserControl)
                {
                    dataModelBrowserControl.SetConnectionText();
                };
            }

            var dataModelReverseEngineerTool = new DataModel2CommandReverseEngineer(true);
            if (dataModelReverseEngineerTool.IsAsync)
                await dataModelReverseEngineerTool.RunCommandAsync();
            else
                dataModelReverseEngineerTool.RunCommand();
        }
    }

    #endregion
}
