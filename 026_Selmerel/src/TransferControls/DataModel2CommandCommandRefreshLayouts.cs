/*
 * Refreshes the entity layouts of the selected actions after a yes/no confirmation, then repairs
 * the whole data model document. The context-menu entry is hidden for annotations and for diagrams
 * with no actions or no database connection.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This command is used to refresh layout of table
    /// </summary>
    public class DataModel2CommandCommandRefreshLayouts : DataModelGeneralCommandBase
    {
        public DataModel2CommandCommandRefreshLayouts()
        {
            // The command name is set explicitly. It differs from the class name, which contains
            // "Command" twice.
            Name = "DataModel2CommandRefreshLayouts";
            Descriptor = Localizable.Commands.DataModel2CommandRefreshLayouts;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Annotation items never show this entry.
                if (SelectedAction?.ItemData is IFlowItemDataAnnotation)
                {
                    return false;
                }

                // Both conditions are needed: the flow document must have at least one action and
                // a DbInfo.
                return DataFlowView.DataModelDiagramDocument.FlowDocument.Actions.Count > 0 &&
                       DataFlowView.DataModelDiagramDocument.FlowDocument.DbInfo != null;
            }
        }

        protected override void Perform()
        {
            var msg = string.Format(Localizable.Messages.AreYouSureYouWantToRefreshLayout.Text);
            var result = InfoBoxWPF.ShowYesNo(msg);

            // Any answer other than Yes leaves the model untouched.
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                // The refresh runs only on the selected actions. RepairModel then runs on the
                // whole document, after the refresh has already applied.
                DataFlowViewBase.RefreshDataModelEntities(SelectedActions);
                ((DataModelDocument)DataFlowViewBase.DataModelDiagramDocument.FlowDocument).RepairModel();
            }
        }

        private void RefreshSourceLayout(FlowDocumentItemAction item)
        {
            var supporter = item.ItemData as ISupportsFieldEditor;
            if (supporter == null)
            {
                return;
            }

            try
            {
                if (supporter.SupportedLayoutBuildingModes.HasFlag(LayoutBuildingModes.Source))
                {
                    supporter.BuildLayout(null, LayoutBuildingModes.Source);
                }
            }
            catch (LayoutBuilderException exc)
            {
                InfoBoxWPF.ShowError(exc);
            }
        }
    }
}
