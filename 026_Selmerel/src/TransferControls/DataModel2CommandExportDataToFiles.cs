/*
 * Exports the open data model's database data to files. CreateItemAction builds a hidden workflow
 * action whose export context points at the current document, its current view and its database
 * info. PerformAction receives such an action and hands its context to the view's export routine.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal class DataModel2CommandExportDataToFiles : DataModel2CommandDatabaseOperationBase
{
    public DataModel2CommandExportDataToFiles()
    {
        Descriptor = Localizable.Commands.DataModelCommandExportFromDatabaseToFiles;
        var image = IconManager.GetImage(Localizable.Images.ExportDatabase16);
        MenuImage = image;
        ToolbarImage = image;
    }

    protected override void PerformAction(FlowDocumentItemAction itemAction)
    {
        // The cast expects item data of the kind built by CreateItemAction; any other type throws
        // InvalidCastException.
        var workFlowItemData = (WorkflowItemDataExportToFiles)itemAction.ItemData;
        DataFlowViewBase.ExportDataToFiles(workFlowItemData.ExportContext);
    }

    protected override FlowDocumentItemAction CreateItemAction()
    {
        var workFlowItemData = new WorkflowItemDataExportToFiles()
        {
            Name = "ExportDbIntoFiles"
        };

        // The context is filled only from the open document, so a document must be open when the
        // action is created.
        var exportContext = new ExportDataToFilesContext
        {
            IsDataModelDocumentOpened = true,
            DataModelFilePath = new FilePath(DataModelDocument.ToString(), true),
            DataModelViewName = DataModelDocument.CurrentView.ViewName,
            DbInfo = DataModelDocument.DbInfo
        };
        workFlowItemData.ExportContext = exportContext;
        // The fixed item name serves as both the action name and its template name.
        return new FlowDocumentItemAction(workFlowItemData.Name, workFlowItemData.Name)
        {
            ItemData = workFlowItemData,
            IsHidden = true
        };
    }
}
