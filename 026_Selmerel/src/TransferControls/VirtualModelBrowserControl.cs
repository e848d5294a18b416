/*
 * Browser pane for virtual data model documents. It groups the document's entity actions under one
 * top node per virtual entity type, and each entity's element nodes come from its cached layout.
 * FillBrowser runs for the selected IDE document: it detaches any old tree, creates and wires a
 * new one, then builds the toolbar. The tree calls back through BuildByEntityType to lay out the
 * type nodes and through ElementsAdding to add columns. _entityTypeVals is filled during that
 * build and read by GetEntityNode, so lookups work only after a build has run.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using BaseNode = Selmerel.TransferFlowUI.BaseNode;
using Selmerel.UserInterface;

// ReSharper disable once CheckNamespace
namespace Selmerel.TransferControls
{
    public class VirtualModelBrowserControl : ModelBrowserBaseControlWPF
    {
        /// <summary>
        /// Set as a side effect of HasDifferentTypes and read right after it in
        /// ShowPopupMenuForDataModels. It is true when the selection just checked held at least one
        /// entity node.
        /// </summary>
        bool _isAllEntityNodes;

        public const string IdeName = "VirtualModelBrowser";

        /// <summary>
        /// Maps each entity type value to its index in Tree.TreeNodes. For example, the enum's
        /// first value maps to 0 and the second to 1.
        /// </summary>
        private readonly Dictionary<DataModelVirtualEntityType, int> _entityTypeVals =
               new Dictionary<DataModelVirtualEntityType, int>();

        private void Tree_PopupMenuOpen(TransferFlowUI.DataModelBrowserTreeEventArgs e)
        {
            // Ordinary click handling runs before the popup menu is built.
            DataModelBrowserTreeNodeClick();
            ShowPopupMenuForDataModels(e.Nodes);
        }

        private void ShowPopupMenuForDataModels(IList<TreeViewItem> nodes)
        {
            // A selection that mixes entity and element nodes gets no menu.
            if (HasDifferentTypes(nodes))
                return;

            PopupMenuBase popupMenuBase = null;

            var flowDocumentItemActions = new List<FlowDocumentItemAction>();
            var metaElements = new List<IMetaElementWithKey>();

            foreach (TreeViewItem item in nodes)
            {
                if (item is TransferFlowUI.EntityNode entityNode)
                {
                    flowDocumentItemActions.Add(entityNode.Action);
                    continue;
                }

                if (item is TransferFlowUI.ElementNode elementNode)
                {
                    metaElements.Add(elementNode.Field);
                }
            }

            // The menu is built from the first selected entity's action only. The list cannot be
            // empty here, because the flag means an entity node was seen.
            if (_isAllEntityNodes)
            {
                var popupMenu = new DataModelVirtualEntityPopupMenuBrowser();
                popupMenuBase = popupMenu.GetEntityPopupMenu(flowDocumentItemActions[0]);

            }

            // Selections of element nodes only leave popupMenuBase null, so nothing is shown.
            popupMenuBase?.Show(this);
        }

        /// <summary>
        /// Stops as soon as both kinds have been seen. _isAllEntityNodes is still assigned after
        /// the loop.
        /// </summary>
        private bool HasDifferentTypes(IList<TreeViewItem> nodes)
        {
            bool hasEntityNode = false;
            bool hasElementNode = false;
            bool hasDifferentTypes = false;

            foreach (TreeViewNode node in nodes)
            {
                if (node is TransferFlowUI.EntityNode)
                    hasEntityNode = true;
                else if (node is TransferFlowUI.ElementNode)
                    hasElementNode = true;

                if (hasEntityNode && hasElementNode)
                {
                    hasDifferentTypes = true;
                    break;
                }
            }

            _isAllEntityNodes = hasEntityNode;
            return hasDifferentTypes;
        }

        private void Tree_BuildByEntityType(object sender, System.EventArgs e)
        {
            var tree = sender as ModelBrowserBaseTreeWPF;
            // Enum.GetValues returns every value sorted by underlying value, and each value gets
            // one type node.
            var vals = (DataModelVirtualEntityType[])System.Enum.GetValues(typeof(DataModelVirtualEntityType));
            if (tree != null)
            {
                // The array slots line up with the indices stored in _entityTypeVals.
                tree.TreeNodes = new TransferFlowUI.BaseNode[vals.Length];

                // Cleared before rebuilding because Dictionary.Add throws on a key that is already
                // present.
                _entityTypeVals.Clear();

                for (int i = 0; i < vals.Length; i++)
                {
                    var val = vals[i];
                    var addNode = new TransferFlowUI.VirtualEntityTypeNode(val);
                    // Type nodes go under the entity top node when the tree supplies one,
                    // otherwise at the root.
                    var node = tree.GetEntityTopNode();
                    if (node != null)
                        node.Items.Add(addNode);
                    else
                        tree.Items.Add(addNode);

                    tree.TreeNodes[i] = addNode;
                    _entityTypeVals.Add(val, i);
                }

                var actions = tree.CurrentDataModelDocument.Actions;
                foreach (FlowDocumentItemAction action in actions)
                {
                    var itemData = action.ItemData;
                    // Every enum value was added above, so any resolved type has a slot.
                    var node =
                        tree.TreeNodes[_entityTypeVals[DataModelVirtualEntityTypeResolver.GetEntityType(itemData)]]
                            as TransferFlowUI.VirtualEntityTypeNode;
                    if (node != null)
                    {
                        // Overwritten for each action of that type, so the node keeps the last
                        // action visited.
                        node.Action = action;
                        tree.AddNodeToParent(node, action);
                    }
                }
            }
        }


        /// <summary>
        /// Returns null when the item carries no virtual entity type or no tree has been built yet.
        /// </summary>
        protected override TransferFlowUI.BaseNode GetEntityNode(IFlowItemData itemData)
        {
            if (itemData is IHasVirtualModelEntityType item && Tree.TreeNodes != null)
            {
                return Tree.TreeNodes[_entityTypeVals[item.EntityType]];
            }

            return null;
        }

        protected override void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            // Shows or hides the pane by its IDE name before the base class handles the change.
            if (IsValidDocument())
                DockWindows.Activate(IdeName, true);
            else
                DockWindows.Hide(IdeName);

            base.IdeManager_SelectedDocumentChanged(sender, e);
        }
        
        protected override void FillBrowser()
        {
            // Reset first, so an invalid document leaves the pane hidden with no current document.
            CurrentDocument = null;
            Visible = false;

            if (!IsValidDocument())
                return;

            if (Tree != null)
            {
                // Detaches the previous tree's handlers before a new tree replaces it.
                UnRegisterEvents();
            }

            CurrentDocument = IdeManager.Instance.SelectedDocument as DocumentWindowDataModelBaseWpf;

            if (CurrentDocument != null)
            {
                SetTreeControl();
                ShowEntitiesOnly(true);
            }

            SetConnectionText();
            BuildToolbar();
            Visible = true;
        }

        public override void ShowEntitiesOnly(bool show)
        {
            base.ShowEntitiesOnly(show);
        }

        private void SetTreeControl()
        {
            CurrentDocument.DataModelDocument.AddObserver(this);

            // A fresh tree is created on every fill and added to the panel.
            Tree = CurrentDocument.CreateDataModelBrowserTree();
            Tree.CanRenameNode = true;
            panelTree.Children.Add(Tree);
            Tree.ElementsAdding += Tree_ElementsAdding;
            Tree.MouseDoubleClick += DataModelBrowserTreeDoubleClick;
            Tree.OnNodeClick += DataModelBrowserTreeNodeClick;
            Tree.BuildByEntityType += Tree_BuildByEntityType;
            Tree.PopupMenuOpen += Tree_PopupMenuOpen;
            // Set after the handlers are attached. Tree_BuildByEntityType and Tree_ElementsAdding
            // both read it from the tree.
            Tree.CurrentDataModelDocument = CurrentDocument.DataModelDocument;
        }

        /// <summary>
        /// Must undo everything SetTreeControl attached. It leaves Tree null.
        /// </summary>
        void UnRegisterEvents()
        {
            Tree.MouseDoubleClick -= DataModelBrowserTreeDoubleClick;
            Tree.OnNodeClick -= DataModelBrowserTreeNodeClick;
            Tree.BuildByEntityType -= Tree_BuildByEntityType;
            Tree.PopupMenuOpen -= Tree_PopupMenuOpen;
            Tree.ElementsAdding -= Tree_ElementsAdding;
            panelTree.Children.Remove(Tree);
            Tree = null;
        }

        /// <summary>
        /// Adds one element node per non-null DbField in the entity's cached layout. It returns
        /// silently when the document is not virtual or has no cache entry or layout.
        /// </summary>
        protected override void Tree_ElementsAdding(TransferFlowUI.DataModelBrowserTreeEventArgs args)
        {
            var action = args.Action;
            var node = args.EntityNode;
            var dm = Tree.CurrentDataModelDocument as DataModelDocumentVirtual;
            if (dm == null)
                return;

            var data = dm.GetCacheInfo(action.Name);
            var columns = data?.VirtualModelLayout;
            if (columns == null)
                return;

            foreach (var column in columns.DbFields)
            {
                if (column != null)
                {
                    // The entity node is selected again for each column added.
                    Tree.SelectTreeNode(node);
                    node.Items.Add(new TransferFlowUI.ElementNode(Tree.CurrentDataModelDocument, action, column));
                }
            }
        }

        protected override bool IsValidDocument()
        {
            return IdeManager.Instance.SelectedDocument is DocumentWindowDataModelVirtualWpf;
        }

        public override void SetConnectionText()
        {
            // For other document kinds the text box keeps its previous contents.
            if (CurrentDocument?.DataModelDocument is DataModelDocumentVirtual)
            {
                textboxServerAndProvider.Text = Localizable.Strings.VirtualModelEntites;
            }
        }

        protected override void BuildToolbar()
        {
            var doc = CurrentDocument as DocumentWindowDataModelVirtualWpf;

            if (doc == null)
                return;

            // Clears old buttons before the document's builder adds the virtual model toolbar,
            // then enabled states are refreshed.
            ClearToolbar();
            doc.CreateVirtualModelBrowserToolbarBuilder(this).BuildBrowserToolBar(toolbarDatamodelBrowser);
            RefreshEnabledDisabled();
        }

        protected override void GoToSelectedTable()
        {
            CommandBaseWPF command = new VirtualBrowserViewInDocument();
            // The command gets the tree as its context.
            command.ContextControl = Tree;
            command.RunCommand();
        }

    }
}
