/*
 * Truncates all tables of the data model's database through the shared database-operation flow.
 * After the action editor is confirmed, a warning naming the database must be accepted before the
 * delete context is handed to the data flow view.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class DataModel2CommandDatabaseDeleteActions : DataModel2CommandDatabaseOperationBase
    {
        public DataModel2CommandDatabaseDeleteActions()
        {
            Descriptor = Localizable.Commands.DataModelCommandTruncateAllTables;

            var icon = IconManager.GetImage(Localizable.Images.DatabaseDelete16);
            ToolbarImage = MenuImage = icon;
        }

        protected override void PerformAction(FlowDocumentItemAction itemAction)
        {
            // The warning includes the database name from DbInfo.
            var result = InfoBoxWPF.ShowWarningYesNo("All data will be erased from " + DataModelDocument.DbInfo.Database + ". Truncate operation cannot be undone. Are you sure you want to proceed?");

            // Only an explicit No cancels. Any other result goes on to truncate.
            if (result == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            // The cast expects the WorkflowItemDatabaseDelete item data created in
            // CreateItemAction.
            var data = (WorkflowItemDatabaseDelete)itemAction.ItemData;
            DataFlowViewBase.TruncateAllTables(data.DeleteContext);
        }

        /// <summary>
        /// The delete context is built from the document and its DbInfo, marked as opened, with its
        /// path taken from the document's ToString.
        /// </summary>
        protected override FlowDocumentItemAction CreateItemAction()
        {
            var itemData = new WorkflowItemDatabaseDelete
            {
                Name = "DatabaseDelete",
                DeleteContext = new DatabaseDeleteContext(DataModelDocument, DataModelDocument.DbInfo)
                {
                    IsDataModelDocumentOpened = true,
                    DataModelFilePath = new Core.FilePath(DataModelDocument.ToString(), true),
                }
            };

            return new FlowDocumentItemAction(itemData.Name, itemData.Name)
            {
                ItemData = itemData,
                IsHidden = true
            };
        }
    }
}
