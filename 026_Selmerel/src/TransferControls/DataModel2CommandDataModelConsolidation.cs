/*
 * Runs a data model consolidation through the shared database-operation flow. A hidden workflow
 * action with a consolidation context is created from the open model, edited in the action editor,
 * then passed to the data flow view.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
        internal class DataModel2CommandDataModelConsolidation: DataModel2CommandDatabaseOperationBase
    {
        public DataModel2CommandDataModelConsolidation()
        {
            Descriptor = Localizable.Commands.DataModelCommandDataModelConsolidation;

            var icon = IconManager.GetImage(Localizable.Images.DataModelOperations);
            ToolbarImage = MenuImage = icon;
        }

        protected override void PerformAction(FlowDocumentItemAction itemAction)
        {
            // The cast expects the WorkflowItemDataDataModelOperations item data created in
            // CreateItemAction.
            var data = (WorkflowItemDataDataModelOperations)itemAction.ItemData;
            DataFlowViewBase.DataModelConsolidation(data.DataModelOperationsContext);
        }

        /// <summary>
        /// The context is marked as the DataModelConsolidation action. It takes its file path from
        /// DataFlowView's flow document, while the view name, model and DbInfo come from
        /// DataModelDocument.
        /// </summary>
        protected override FlowDocumentItemAction CreateItemAction()
        {
            var itemData = new WorkflowItemDataDataModelOperations
            {
                Name = "DataModelOperations",
                DataModelOperationsContext = new DataModelOperationsContext
                {
                    IsDataModelDocumentOpened = true,
                    Action = DataModelAction.DataModelConsolidation,  
                    DataModelFilePath = new Core.FilePath(DataFlowView.DataModel.FlowDocument.ToString(), true),
                    DataModelViewName = DataModelDocument.CurrentView.ViewName,
                    DataModel = DataModelDocument,
                    DbInfo = DataModelDocument.DbInfo
                }
            };

            // The item name is used as both arguments. IsHidden is set.
            return new FlowDocumentItemAction(itemData.Name, itemData.Name)
            {
                ItemData = itemData,
                IsHidden = true
            };
        }
    }
    
}
