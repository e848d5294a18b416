/*
 * Base for cache commands that act on the entities the user selected, gathered from both the
 * diagram and the virtual model browser tree. The selection is rebuilt on every read, so the
 * enabled and checked states follow the current selection.
 */
using Selmerel.IDE;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class DataModelVirtualCommandCacheBase : DataModelVirtualCommandBase
    {
        protected List<FlowDocumentItemAction> SelectedItems
        {
            get
            {
                // Starts from the flow nodes selected in the diagram and takes their underlying
                // items.
                var items = DiagramView.Selection
                    .OfType<IFlowNode>()
                    .Select(item => item.Item)
                    .ToList();

                var treeControl = IdeManager.Instance.GetDockableWindowInnerControl("VirtualModelBrowser") as VirtualModelBrowserControl;
                if (treeControl.Tree != null)
                {
                    foreach (var selectedNode in treeControl.Tree.SelectedItems)
                    {
                        // Adds tree-selected entity nodes whose name is not already present, so an
                        // entity selected in both places appears once; e.g. A in the diagram plus
                        // A and B in the tree yields A, B.
                        if (selectedNode is TransferFlowUI.EntityNode action &&
                            items.All(o => o.Name != action.Name))
                        {
                            items.Add(action.Action);
                        }
                    }
                }

                return items;
            }
        }

        public override bool Checked => SelectedItems.All(item => ((DiagramViewDataModelVirtualWpf)FlowView).IsCacheEnabled(item));
        public override bool Enabled => SelectedItems.Count >= 1;

        /// <summary>
        /// An empty selection also yields true, because All holds on an empty list, so callers pair
        /// this with a count check.
        /// </summary>
        protected bool CacheEnabled => SelectedItems?.All(item => ((DiagramViewDataModelVirtualWpf)FlowView).IsCacheEnabled(item)) == true;
        public override bool PopupEnabled => Enabled;
    }
}
