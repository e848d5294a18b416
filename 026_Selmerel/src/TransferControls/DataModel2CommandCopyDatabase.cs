/*
 * Copies a database through a database copy task set up from the open data model. The base class
 * creates a hidden workflow action, shows it in the action editor, and passes the edited action
 * back to PerformAction.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandCopyDatabase : DataModel2CommandDatabaseOperationBase
    {
        public DataModel2CommandCopyDatabase()
        {
            Descriptor = Localizable.Commands.DataModelCommandCopyDatabase;
            var icon = IconManager.GetImage(Localizable.Images.DatabaseCopy16);
            ToolbarImage = MenuImage = icon;
        }

        #region Overridden Methods
        protected override void PerformAction(FlowDocumentItemAction itemAction)
        {
            // The cast expects the WorkflowItemDataDatabaseCopy item data created in
            // CreateItemAction.
            var data = (WorkflowItemDataDatabaseCopy)itemAction.ItemData;
            DataFlowViewBase.CopyDatabase(data.CopyContext);
        }

        /// <summary>
        /// The copy context is prefilled from the open document: its path from ToString, its
        /// current view name, the model itself and its DbInfo. The editor therefore starts with the
        /// current model as the source.
        /// </summary>
        protected override FlowDocumentItemAction CreateItemAction()
        {
            var itemData = new WorkflowItemDataDatabaseCopy
            {
                Name = "DatabaseCopy",
                CopyContext = new DatabaseCopyContext
                {
                    IsDataModelDocumentOpened = true,
                    DataModelFilePath = new Core.FilePath(DataModelDocument.ToString(), true),
                    DataModelViewName = DataModelDocument.CurrentView.ViewName,
                    DataModel = DataModelDocument,
                    DbInfo = DataModelDocument.DbInfo
                }
            };

            // The item name is used as both arguments of the action constructor. The action is
            // hidden.
            return new FlowDocumentItemAction(itemData.Name, itemData.Name)
            {
                ItemData = itemData,
                IsHidden = true
            };
        }
        #endregion
    }
}
