/*
 * Shows the selected data-model document as a browser tree in a dock window, grouped either by
 * entity-type category or by table schema, and offers popup menus for the selected nodes.
 * FillBrowser creates the tree through SetTreeControl and attaches the build, click, popup and
 * element-adding handlers; UnRegisterEvents detaches them before a new tree replaces the old one.
 * Both build handlers collect document actions on a worker thread and then create the top-level
 * nodes in one dispatcher call. Each top-level node gets a "Loading..." placeholder child and an
 * entry in _pendingNodes. Its Expanded handler then replaces the placeholder with real children on
 * first expansion and removes the entry. Entity nodes are filled with element nodes the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using BaseNode = Selmerel.TransferFlowUI.BaseNode;
using PopupMenuBase = Selmerel.IDE.PopupMenuBase;
using Task = System.Threading.Tasks.Task;
using TreeViewNode = Selmerel.BaseControls.TreeViewNode;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserControl : ModelBrowserBaseControlWPF
    {
        /// <summary>
        /// Key of this browser's dock window, passed to DockWindows.Activate and DockWindows.Hide.
        /// </summary>
        public const string IdeName = "DatamodelBrowser";
        /// <summary>
        /// Written by HasDifferentTypes and read right after it in ShowPopupMenuForDataModels. It
        /// is true when the selection holds at least one EntityNode; because mixed selections
        /// return early, on the menu path it also means no ElementNode is selected.
        /// </summary>
        private bool _isAllEntityNodes;

        // Per-node state: what data to populate when the node is expanded
        private readonly Dictionary<TransferFlowUI.BaseNode, FlowDocumentItemAction> _pendingNodes = new Dictionary<TransferFlowUI.BaseNode, FlowDocumentItemAction>();

        // Build-time lookup: category or schema → tree node index
        private readonly Dictionary<DataModelEntityType, int> _entityTypeVals = new Dictionary<DataModelEntityType, int>();
        /// <summary>
        /// Maps a schema name to its index in Tree.TreeNodes; rebuilt by Tree_BuildBySchema and
        /// read by GetSchemaNode.
        /// </summary>
        private readonly Dictionary<string, int> _schemaVals = new Dictionary<string, int>();

        public DataModelBrowserControl() : base()
        {
            // Each tick calls RefreshEnabledDisabled, so command enabled states keep following the
            // current selection without a specific event.
            Timer.Start();
            Timer.Tick += Timer_Tick;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            RefreshEnabledDisabled();
        }

        /// <summary>
        /// Runs the same handling as a node click before the menu is built from the nodes carried
        /// by the event.
        /// </summary>
        private void Tree_PopupMenuOpen(TransferFlowUI.DataModelBrowserTreeEventArgs e)
        {
            DataModelBrowserTreeNodeClick();
            ShowPopupMenuForDataModels(e.Nodes);
        }

        private void ShowPopupMenuForDataModels(IList<TreeViewItem> nodes)
        {
            // No menu is shown for a selection that mixes entity and element nodes. This call must
            // stay first, because it also sets _isAllEntityNodes for the branch below.
            if (HasDifferentTypes(nodes)) return;

            PopupMenuBase popupMenu = null;
            var actions = new List<FlowDocumentItemAction>();
            var metaElementsWithInDegree = new List<IMetaElementWithKey>();

            // Collect the metadata for all selected nodes
            foreach (var node in nodes)
            {
                // Entity nodes contribute their flow action and element nodes their field; nodes
                // of any other type are ignored.
                if (node is TransferFlowUI.EntityNode entityNode)
                {
                    actions.Add(entityNode.Action);
                }
                else if (node is TransferFlowUI.ElementNode elementNode)
                {
                    metaElementsWithInDegree.Add(elementNode.Field);
                }
            }

            if (_isAllEntityNodes)
            {
                var generalEntityPopupMenu = new DataModelGeneralEntityPopupMenuBrowser();
                popupMenu = generalEntityPopupMenu.GetEntityPopupMenu(actions.ToArray());
            }
            else
            {
                var generalElementPopupMenu = new DataModelGeneralElementPopupMenuBrowser();
                // The element menu takes its table from SelectedNode only, not from each selected
                // node. If that node is not an ElementNode or its table is not a
                // DataModelItemDataEntityTable, popupMenu stays null and nothing is shown.
                var dataModelItem = SelectedNode is TransferFlowUI.ElementNode elementNode ? elementNode.Table as DataModelItemDataEntityTable : null;

                if (dataModelItem != null)
                {
                    popupMenu = generalElementPopupMenu.GetElementPopupMenu(dataModelItem, metaElementsWithInDegree);
                }
            }

            popupMenu?.Show(this);
        }

        /// <summary>
        /// Example: [Entity, Entity] returns false with the flag true; [Element, Entity] returns
        /// true at the second node; an empty list returns false with the flag false. The foreach
        /// casts every item to TreeViewNode, so any other item type throws InvalidCastException.
        /// </summary>
        private bool HasDifferentTypes(IList<TreeViewItem> nodes)
        {
            var hasEntityNode = false;
            var hasElementNode = false;

            // Check for the precense of 'EntityNode' and/or 'ElementNode' in the selected nodes list
            foreach (TreeViewNode node in nodes)
            {
                if (node is TransferFlowUI.EntityNode) hasEntityNode = true;
                else if (node is TransferFlowUI.ElementNode) hasElementNode = true;

                if (hasEntityNode && hasElementNode)
                {
                    _isAllEntityNodes = hasEntityNode;
                    return true;
                }
            }

            _isAllEntityNodes = hasEntityNode;
            return false;
        }

        private void Tree_BuildBySchema(object sender, EventArgs e)
        {
            var tree = sender as ModelBrowserBaseTreeWPF;
            if (tree == null) return;

            // The task is not awaited, so the handler returns before any schema node exists; the
            // nodes appear later, when the dispatcher runs the Render-priority callback.
            Task.Run(() =>
            {
                // Step 1: pure data, no UI objects, off-thread
                var tablesBySchema = new DataModelTablesBySchema();
                // Cleared before each rebuild, because _schemaVals.Add below throws on a schema
                // name that is already present.
                _schemaVals.Clear();

                foreach (FlowDocumentItemAction action in tree.CurrentDataModelDocument.Actions)
                {
                    // Only actions whose item data is an entity table are grouped; all other
                    // actions are skipped.
                    if (action.ItemData is DataModelItemDataEntityTable entityTable)
                        tablesBySchema.Add(entityTable.TableInfo.Schema, action);
                }

                // Step 2: single dispatch, create placeholder schema nodes only
                Dispatcher.InvokeAsync(() =>
                {
                    // TreeNodes is indexed in step with Schemas, and _schemaVals records each
                    // schema's index. Example: schemas [a, b] give TreeNodes[0] = a and
                    // _schemaVals["a"] = 0.
                    tree.TreeNodes = new TransferFlowUI.BaseNode[tablesBySchema.Schemas.Count];

                    for (var i = 0; i < tablesBySchema.Schemas.Count; i++)
                    {
                        var schemaNode = new SchemaNode(tablesBySchema.Schemas[i]);

                        // Schema nodes go under the entity top node when the tree has one, and at
                        // the tree root otherwise.
                        var entityNode = tree.GetEntityTopNode();
                        if (entityNode != null)
                            entityNode.Items.Add(schemaNode);
                        else
                            tree.Items.Add(schemaNode);

                        tree.TreeNodes[i] = schemaNode;
                        _schemaVals.Add(schemaNode.Schema, i);

                        // The placeholder child gives the node an expander, so Expanded can fire
                        // before any real children exist.
                        schemaNode.Items.Add(new TreeViewNode { Header = "Loading..." });
                        // Only the presence of this entry matters to SchemaNode_Expanded, which
                        // queries the document again by schema name; the stored value is just the
                        // schema's first action.
                        _pendingNodes[schemaNode] = tablesBySchema.ActionsBySchema[tablesBySchema.Schemas[i]].First();
                        schemaNode.Expanded += SchemaNode_Expanded;
                    }

                }, System.Windows.Threading.DispatcherPriority.Render);
            });
        }

        /// <summary>
        /// The categories are the dimensional and data-vault entity types plus Unknown, without
        /// duplicates. Every category gets a node, but only categories that hold at least one
        /// entity table get a placeholder and an expand handler.
        /// </summary>
        private void Tree_BuildByEntityType(object sender, EventArgs e)
        {
            var tree = sender as ModelBrowserBaseTreeWPF;
            if (tree == null) return;
            try
            {
                Task.Run(() =>
                {
                    // Step 1: collect the entity type categories
                    var visibleTypes = DataModelItemDataEntityTable.GetDimensionalEntityTypes()
                        .Concat(DataModelItemDataEntityTable.GetDataVaultEntityTypes())
                        .Append(DataModelEntityType.Unknown)
                        .Distinct()
                        .ToArray();

                    // Step 2a: create the category nodes
                    Dispatcher.InvokeAsync(() =>
                    {
                        tree.TreeNodes = new TransferFlowUI.BaseNode[visibleTypes.Length];
                        // Cleared on the UI thread before refilling, because _entityTypeVals.Add
                        // throws on a duplicate key.
                        _entityTypeVals.Clear();

                        for (var i = 0; i < visibleTypes.Length; i++)
                        {
                            var entityType = visibleTypes[i];
                            var entityTypeNode = new TransferFlowUI.EntityTypeNode(entityType);

                            var entityNodeTop = tree.GetEntityTopNode();
                            // Category nodes go under the entity top node when the tree has one,
                            // and at the tree root otherwise.
                            if (entityNodeTop != null)
                                entityNodeTop.Items.Add(entityTypeNode);
                            else
                                tree.Items.Add(entityTypeNode);

                            tree.TreeNodes[i] = entityTypeNode;
                            _entityTypeVals.Add(entityType, i);
                        }

                        // Step 2b: register pending nodes — one lightweight pass, no per-item Invoke
                        foreach (FlowDocumentItemAction action in tree.CurrentDataModelDocument.Actions)
                        {
                            if (action.ItemData is not DataModelItemDataEntityTable dbItemData) continue;
                            // Tables whose entity type is not among the visible categories get no
                            // node and stay out of this view.
                            if (!_entityTypeVals.TryGetValue(dbItemData.EntityType, out var i)) continue;

                            var node = tree.TreeNodes[i];
                            if (_pendingNodes.ContainsKey(node)) continue; // Safeguard: Prevent overwriting pending nodes.

                            _pendingNodes[node] = action;
                            node.Items.Add(new TreeViewNode { Header = "Loading..." });
                            node.Expanded += EntityTypeNode_Expanded;
                        }

                    }, System.Windows.Threading.DispatcherPriority.Render);
                });
            }
            catch (Exception exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills a category node on its first expansion. Expansions that arrive while the node is
        /// loading, or after its entry is gone, return at once, so children are never added twice.
        /// </summary>
        private async void EntityTypeNode_Expanded(object sender, RoutedEventArgs e)
        {
            var entityTypeNode = sender as TransferFlowUI.EntityTypeNode;
            if (entityTypeNode == null || !_pendingNodes.ContainsKey(entityTypeNode)) return;

            if (entityTypeNode.IsLoading) return;
            entityTypeNode.IsLoading = true;

            try
            {
                entityTypeNode.Items.Clear();
                entityTypeNode.Items.Add(new TreeViewNode { Header = "Loading..." });

                var entityType = entityTypeNode.EntityType;
                var action = _pendingNodes[entityTypeNode];
                // The entry and the handler are removed before the await, so a later expansion
                // returns at the ContainsKey check and keeps the loaded children.
                _pendingNodes.Remove(entityTypeNode);
                entityTypeNode.Expanded -= EntityTypeNode_Expanded;

                await Task.Run(() =>
                {
                    // Collect matching actions off-thread — no UI objects created here
                    var actions = Tree.CurrentDataModelDocument.Actions
                        .Where(a => a.TemplateType != FlowActionTemplateType.NickName
                                    && a.ItemData is DataModelItemDataEntityTable dbItem
                                    && dbItem.EntityType == entityType)
                        .ToList();

                    // Invoke blocks the worker until the nodes are added. The await therefore
                    // completes only after the category is populated, and IsLoading covers the
                    // whole fill.
                    Dispatcher.Invoke(() =>
                    {
                        entityTypeNode.Items.Clear();
                        // When no action matches, the placeholder is still removed and the node is
                        // left with no children.
                        if (actions.Any())
                        {
                            foreach (FlowDocumentItemAction flowAction in actions)
                                Tree.AddNodeToParent(entityTypeNode, flowAction);
                        }
                    });
                });
            }
            catch (Exception exception)
            {
                throw;
            }
            finally
            {
                entityTypeNode.IsLoading = false;
            }
        }

        /// <summary>
        /// Fills a schema node on its first expansion with every entity-table action whose schema
        /// name equals the node's schema exactly.
        /// </summary>
        private async void SchemaNode_Expanded(object sender, RoutedEventArgs e)
        {
            var schemaNode = sender as SchemaNode;
            if (schemaNode == null || !_pendingNodes.ContainsKey(schemaNode)) return;
            if (schemaNode.IsLoading) return;
            schemaNode.IsLoading = true;

            try
            {
                schemaNode.Items.Clear();
                schemaNode.Items.Add(new TreeViewNode { Header = "Loading..." });

                await Task.Run(() =>
                {
                    // Collect off-thread — no UI objects created during enumeration
                    var matchingActions = new List<FlowDocumentItemAction>();
                    foreach (FlowDocumentItemAction action in Tree.CurrentDataModelDocument.Actions)
                    {
                        if (action.ItemData is DataModelItemDataEntityTable entityTable
                            && entityTable.TableInfo.Schema == schemaNode.Schema)
                        {
                            matchingActions.Add(action);
                        }
                    }

                    // InvokeAsync only queues the UI work, so the await below can finish, and
                    // IsLoading can reset, before the children are added.
                    Dispatcher.InvokeAsync(() =>
                    {
                        schemaNode.Items.Clear();
                        foreach (var action in matchingActions)
                            Tree.AddNodeToParent(schemaNode, action);
                    }, System.Windows.Threading.DispatcherPriority.Render);
                });

                // Reached only after the worker has finished without an exception; if it throws,
                // the entry and the handler stay, and the next expansion tries again.
                _pendingNodes.Remove(schemaNode);
                schemaNode.Expanded -= SchemaNode_Expanded;
            }
            finally
            {
                schemaNode.IsLoading = false;
            }
        }

        /// <summary>
        /// Returns the category node for the item's entity type. It returns null when the item is
        /// not an entity table, when no tree nodes exist yet, or when the type has no category
        /// node.
        /// </summary>
        protected override TransferFlowUI.BaseNode GetEntityNode(IFlowItemData itemData)
        {
            if (itemData is DataModelItemDataEntityTable dbItem && Tree.TreeNodes != null)
                return GetNode(_entityTypeVals, dbItem.EntityType);
            return null;
        }

        protected override TransferFlowUI.BaseNode GetSchemaNode(IFlowItemData itemData)
        {
            if (itemData is DataModelItemDataEntityTable dbItem && Tree.TreeNodes != null)
                return GetNode(_schemaVals, dbItem.TableInfo.Schema);
            return null;
        }

        /// <summary>
        /// The index must also lie inside the current TreeNodes array. Example: a stored index of 5
        /// with only 3 tree nodes yields null instead of an out-of-range exception.
        /// </summary>
        private TransferFlowUI.BaseNode GetNode<T>(IReadOnlyDictionary<T, int> dict, T key)
        {
            if (dict.TryGetValue(key, out int i) && i < Tree.TreeNodes.Length)
                return Tree.TreeNodes[i];
            return null;
        }

        /// <summary>
        /// The browser window is shown only for data-model documents and hidden for any other
        /// selected document; the base handling runs in both cases.
        /// </summary>
        protected override void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if (IsValidDocument()) ActivateDefaultDockWindows();
            else DockWindows.Hide(IdeName);
            base.IdeManager_SelectedDocumentChanged(sender, e);
        }

        /// <summary>
        /// The browser is activated both before and after the toolbox, so the last activation call
        /// targets the browser.
        /// </summary>
        private void ActivateDefaultDockWindows()
        {
            DockWindows.Activate(IdeName, true);
            DockWindows.Activate("WorkflowToolbox");
            DockWindows.Activate(IdeName);
        }

        /// <summary>
        /// Element nodes are not built here. The entity node gets a placeholder and a pending
        /// action, and its children are created by EntityNode_Expanded on first expansion.
        /// </summary>
        protected override void Tree_ElementsAdding(TransferFlowUI.DataModelBrowserTreeEventArgs args)
        {
            var action = args.Action;
            var entityNode = args.EntityNode;

            Tree.SelectTreeNode(entityNode);

            entityNode.Items.Add(new TreeViewNode { Header = "Loading..." });
            _pendingNodes[entityNode] = action;
            entityNode.Expanded += EntityNode_Expanded;
        }

        /// <summary>
        /// Creates one ElementNode for each element of the action's OutboundMeta that implements
        /// IMetaElementWithKey. Other elements are skipped, and a null OutboundMeta leaves the node
        /// empty.
        /// </summary>
        private async void EntityNode_Expanded(object sender, RoutedEventArgs e)
        {
            var entityNode = sender as TransferFlowUI.EntityNode;
            if (entityNode == null || !_pendingNodes.ContainsKey(entityNode)) return;
            if (entityNode.IsLoading) return;
            entityNode.IsLoading = true; // Prevent overlapping expansion operations

            try
            {
                entityNode.Items.Clear();
                entityNode.Items.Add(new TreeViewNode { Header = "Loading..." });

                // The pending entry is read on the UI thread, before the worker starts.
                var action = _pendingNodes[entityNode];
                // The worker only reads OutboundMeta. All tree nodes are created inside the
                // dispatcher callback on the UI thread.
                await Task.Run(() =>
                {
                    var meta = action.OutboundMeta;

                    // Populate the element nodes on the UI thread
                    Dispatcher.InvokeAsync(() =>
                    {
                        entityNode.Items.Clear();
                        if (meta != null)
                        {
                            foreach (var o in meta.Elements)
                            {
                                if (o is IMetaElementWithKey field)
                                {
                                    entityNode.Items.Add(new TransferFlowUI.ElementNode(Tree.CurrentDataModelDocument, action, field));
                                }
                            }
                        }
                    }, System.Windows.Threading.DispatcherPriority.Render);
                });

                // Remove from pending once expanded
                _pendingNodes.Remove(entityNode);
                // Detaching the handler means later expansions of this node do no more loading
                // work.
                entityNode.Expanded -= EntityNode_Expanded;
            }
            finally
            {
                entityNode.IsLoading = false; // Reset loading flag
            }
        }

        /// <summary>
        /// The control stays hidden, with no current document, unless the selected document passes
        /// IsValidDocument. The tree is set up before the entities-only toggle is applied, and the
        /// control becomes visible only at the end.
        /// </summary>
        protected override void FillBrowser()
        {
            CurrentDocument = null;
            Visible = false;

            if (!IsValidDocument()) return;

            // Tree is non-null only when an earlier fill created it. The old handlers are detached
            // and the old tree is removed before a new one is created.
            if (Tree != null) UnRegisterEvents();

            // The selected document is cast to DocumentWindowDataModelBaseWpf; the null check
            // below also covers a failed cast.
            CurrentDocument = IdeManager.Instance.SelectedDocument as DocumentWindowDataModelBaseWpf;

            if (CurrentDocument != null)
            {
                SetTreeControl();

                // Set the default state of the toggle button to be 'true'
                // for showing entities only in the browser
                ShowEntitiesOnly(true);
            }

            SetConnectionText();
            BuildToolbar();

            Visible = true;
        }

        /// <summary>
        /// Registers this control as an observer of the document, creates the tree, places it in
        /// panelTree and attaches the handlers. CurrentDataModelDocument is assigned last, after
        /// all handlers are in place.
        /// </summary>
        private void SetTreeControl()
        {
            CurrentDocument.DataModelDocument.AddObserver(this);
            Tree = CurrentDocument.CreateDataModelBrowserTree();
            Tree.CanRenameNode = true;
            panelTree.Children.Add(Tree);

            Tree.ElementsAdding += Tree_ElementsAdding;
            Tree.MouseDoubleClick += DataModelBrowserTreeDoubleClick;
            Tree.OnNodeClick += DataModelBrowserTreeNodeClick;
            Tree.BuildByEntityType += Tree_BuildByEntityType;
            Tree.BuildBySchema += Tree_BuildBySchema;
            Tree.PopupMenuOpen += Tree_PopupMenuOpen;

            Tree.CurrentDataModelDocument = CurrentDocument.DataModelDocument;
        }

        /// <summary>
        /// Detaches the six handlers attached in SetTreeControl, removes the tree from the panel
        /// and clears Tree, so FillBrowser can create a fresh one.
        /// </summary>
        private void UnRegisterEvents()
        {
            Tree.MouseDoubleClick -= DataModelBrowserTreeDoubleClick;
            Tree.OnNodeClick -= DataModelBrowserTreeNodeClick;
            Tree.BuildByEntityType -= Tree_BuildByEntityType;
            Tree.BuildBySchema -= Tree_BuildBySchema;
            Tree.PopupMenuOpen -= Tree_PopupMenuOpen;
            Tree.ElementsAdding -= Tree_ElementsAdding;

            panelTree.Children.Remove(Tree);
            Tree = null;
        }

        protected override bool IsValidDocument()
        {
            // Only DocumentWindowDataModelGeneralWpf documents count as valid for this browser.
            return IdeManager.Instance.SelectedDocument is DocumentWindowDataModelGeneralWpf;
        }

        /// <summary>
        /// Shows "Server.Database (provider description)" when DbInfo has a non-empty database
        /// name, and the localized no-connection text otherwise. Example: server S1 and database D1
        /// give "S1.D1 (…)". Without a current document the text is left unchanged.
        /// </summary>
        public override void SetConnectionText()
        {
            if (CurrentDocument?.DataModelDocument is DataModelDocument)
            {
                textboxServerAndProvider.Text = CurrentDocument.DataModelDocument.DbInfo != null && !string.IsNullOrEmpty(CurrentDocument.DataModelDocument.DbInfo.Database)
                    ? $@"{CurrentDocument.DataModelDocument.DbInfo.Server}.{CurrentDocument.DataModelDocument.DbInfo.Database} ({EnumProcessor.GetDescription(typeof(DataProviderType), CurrentDocument.DataModelDocument.DbInfo.DataProvider)})"
                    : Localization.Localizable.Strings.NoDatabaseConnection;
            }
        }

        protected override void BuildToolbar()
        {
            if (CurrentDocument == null) return;

            // The toolbar is cleared first so that rebuilding for a new document does not add the
            // links a second time.
            ClearToolbar();

            var tt = CurrentDocument.CreateDataModelBrowserToolbarBuilder(this);

            tt.BuildBrowserToolBar(toolbarDatamodelBrowser);
            // Brings the new links' enabled states up to date at once instead of waiting for the
            // next timer tick.
            RefreshEnabledDisabled();
        }

        protected override void GoToSelectedTable()
        {
            // The command runs with the tree as its context control.
            CommandBaseWPF command = new DataModelBrowserViewInDocument();

            command.ContextControl = Tree;
            command.RunCommand();
        }
    }
}
