/*
 * Imports data from files into the database of the open data model. CreateItemAction builds a
 * hidden workflow action whose import context refers to the current document and its database
 * info. PerformAction receives such an action and passes its context to the view's import routine.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal class DataModel2CommandImportDataFromFiles : DataModel2CommandDatabaseOperationBase
{
    public DataModel2CommandImportDataFromFiles()
    {
        Descriptor = Localizable.Commands.DataModelCommandImportIntoDatabaseFromFiles;
        var image = IconManager.GetImage(Localizable.Images.ImportFile16);
        MenuImage = image;
        ToolbarImage = image;
        ShortcutKeys.Add(AKeys.M | AKeys.Control);
    }

    protected override void PerformAction(FlowDocumentItemAction itemAction)
    {
        // The cast expects item data of the kind CreateItemAction makes; other types throw
        // InvalidCastException.
        var workFlowItemData = (WorkflowItemDataDataImportFromFiles)itemAction.ItemData;
        DataFlowViewBase.ImportDataFromFiles(workFlowItemData.ImportContext);
    }

    protected override FlowDocumentItemAction CreateItemAction()
    {
        var workFlowItemData = new WorkflowItemDataDataImportFromFiles
        {
            Name = "ImportFilesIntoDb",
        };

        // Unlike the export context, no view name is set here, only the document path and database
        // info.
        var exportContext = new ImportDataFromFilesContext
        {
            IsDataModelDocumentOpened = true,
            DataModelFilePath = new FilePath(DataModelDocument.ToString(), true),
            DbInfo = DataModelDocument.DbInfo,
        };
        workFlowItemData.ImportContext = exportContext;
        // Both the action name and the template name are the fixed item name.
        return new FlowDocumentItemAction(workFlowItemData.Name, workFlowItemData.Name)
        {
            ItemData = workFlowItemData,
            IsHidden = true
        };
    }
}
