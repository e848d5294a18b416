/*
 * Renames one node, either in the data-model browser tree when that tree is the context control,
 * or in the diagram otherwise. The enabled state follows the same split and needs exactly one
 * selected item in whichever control applies.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.TransferControls
{
    public class DataModel2EntityRename : DataModelGeneralCommandBase
    {
        public DataModel2EntityRename()
        {
            Descriptor = Commands.FlowCommandRenameNode;
        }

        public override bool Enabled
        {
            get
            {
                var browser = ContextControl as DataModelBrowserTreeGeneralWPF;
                if (browser == null)
                {
                    return DiagramView.Selection.Count == 1;
                }
                return browser.SelectedItems.Count == 1;
            }
        }

        protected override void Perform()
        {
            var browser = ContextControl as DataModelBrowserTreeGeneralWPF;
            if (browser != null)
            {
                browser.RenameNode();
                return;
            }

            // Only the first selected top-level object is renamed, and only if it is an IFlowNode.
            // The selection is cleared afterwards in every case.
            IDiagramSelection selection = DiagramView.Selection;
            (selection.First.TopLevelObject as IFlowNode)?.Rename(DiagramView.GetComponentView());
            selection.Clear();
        }
    }
}
