/*
 * Shows the entities of either a data model document (its actions) or a database data model (its
 * meta objects) as a WinForms tree, with an optional top node and an optional "Entities" settings
 * node above them. Setting either source property calls RefreshView, which either rebuilds the
 * tree or filters it. BuildTree runs the top node, the settings node, the entity nodes
 * (alphabetically here, or through BuildByEntityType subscribers), the settings children,
 * expansion, pruning and sorting, and then scrolls back to the last reported entity. Mouse and
 * keyboard handlers cover renaming, deleting, dragging table info and suppressing expansion on a
 * double-click. An expansion snapshot taken after each expand or collapse is reapplied after
 * renames and deletes.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using TreeNode = System.Windows.Forms.TreeNode;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Entity nodes are EntityNode instances, with ElementNode children; the label-edit and
    /// type-grouping code casts nodes to BaseNode, so every node added must derive from it.
    /// </summary>
    public class ModelBrowserBaseTree : TreeViewBase
    {
        /// <summary>
        /// These are the top-level nodes that FindNodesWithName searches when grouping by entity
        /// type. The field must hold a non-null array before RenameOnTree runs in that mode,
        /// because it is enumerated directly.
        /// </summary>
        public BaseNode[] TreeNodes;
        /// <summary>
        /// It is recreated on every BuildTopNode, even when TopNodeEnabled is false; in that case
        /// it is never added to Nodes and stays empty.
        /// </summary>
        protected TopNode TopTreeNode;
        /// <summary>
        /// This is the node last reported through SetEntity, with element nodes replaced by their
        /// parent entity. EnsureVisible looks it up again by Name after each rebuild.
        /// </summary>
        protected TreeNode PrevNode;

        public delegate void EntitySelectionChangedEvent(DataModelBrowserTreeEventArgs args);

        public delegate void PopupMenuOpenEvent(DataModelBrowserTreeEventArgs args);

        public delegate void ElementsAddingEvent(DataModelBrowserTreeEventArgs args);

        /// <summary>
        /// With Alphabetical, this class adds the entity nodes itself. With EntityType, it only
        /// raises BuildByEntityType, so a subscriber must create the grouping nodes;
        /// UpdateParentNode then drops any grouping node left without children.
        /// </summary>
        public enum GroupBy
        {
            Alphabetical,
            EntityType
        }

        public event EventHandler BuildByEntityType;

        public event EventHandler TreeGroupByChanged;

        public event EventHandler HandleAfterExpand;

        public event EventHandler HandleAfterBuild;

        public event EntitySelectionChangedEvent EntitySelectionChanged;

        public event PopupMenuOpenEvent PopupMenuOpen;

        public event ElementsAddingEvent ElementsAdding;

        /// <summary>
        /// This is the name given to the settings node that holds the entity nodes when
        /// SettingsNodeEnabled is set.
        /// </summary>
        private const string EntityName = "Entities";
        private DataModelDocumentBase _currentDataModelDocument;
        private IDbDataModel _currentDbDataModel;
        private SettingsNode _entitiesTopNode;

        /// <summary>
        /// When both sources are set, the database model wins everywhere this flag is checked.
        /// </summary>
        private bool IsDbDataModel => CurrentDbDataModel != null;        

        public GroupBy NodesGroupBy
        {
            get => _nodesGroupBy;
            // The setter rebuilds even if the value is unchanged. TreeGroupByChanged is raised
            // even when BuildTree returns early because no source is set.
            set
            {
                _nodesGroupBy = value;
                BuildTree();
                TreeGroupByChanged?.Invoke(this, new EventArgs());
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataModelDocumentBase CurrentDataModelDocument
        {
            get => _currentDataModelDocument;
            // Setting this does not clear CurrentDbDataModel, so a database model that is still
            // set keeps priority over this document.
            set
            {
                _currentDataModelDocument = value;
                RefreshView();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDbDataModel CurrentDbDataModel
        {
            get => _currentDbDataModel;
            set
            {
                _currentDbDataModel = value;
                RefreshView();
            }
        }

        public bool MapsEnabled { get; set; } = true;

        public bool TransformationsEnabled { get; set; } = true;

        /// <summary>
        /// When false, TopTreeNode is built but not shown; entity nodes then go under the settings
        /// node or directly into the root collection.
        /// </summary>
        public bool TopNodeEnabled { get; set; }

        /// <summary>
        /// When true, entity nodes are placed under _entitiesTopNode instead of the top node (see
        /// GetEntityTopNode).
        /// </summary>
        public bool SettingsNodeEnabled { get; set; }

        /// <summary>
        /// Time of the previous mouse-down on an entity node, compared against the system
        /// double-click time.
        /// </summary>
        private DateTime _lastMouseDown = DateTime.Now;
        /// <summary>
        /// Snapshot refreshed after every expand and collapse. Renames and deletes reapply it
        /// because they can alter or rebuild the node set.
        /// </summary>
        private List<string> _savedExpansionState = new List<string>();
        private GroupBy _nodesGroupBy;
        /// <summary>
        /// Set by MouseDown when a second click comes within the double-click time; the next
        /// BeforeExpand consumes it.
        /// </summary>
        private bool _preventExpand;
        /// <summary>
        /// Stops a nested RefreshView, for example one started by an event handler during
        /// BuildTree, from rebuilding the tree again halfway through.
        /// </summary>
        private bool _refreshing;

        /// <summary>
        /// RemoveNodes sets this. While it is true, FilterTree rebuilds first, so a new keyword
        /// filters the complete tree rather than the already reduced one.
        /// </summary>
        public bool IsFilterApplied { get; set; }

        public string FilterKeyword { get; set; }

        public ModelBrowserBaseTree()
        {
            InitializeComponent();

            // Handlers are wired here rather than in InitializeComponent, which only creates the
            // component container.
            BeforeExpand += treeView1_BeforeExpand;
            AfterExpand += treeView1_AfterExpand;
            AfterCollapse += treeView1_AfterCollapse;
            MouseDown += treeView1_MouseDown;
            ItemDrag += treeView1_ItemDrag;
            KeyDown += treeView1_KeyDown;
            BeforeLabelEdit += treeView1_BeforeLabelEdit;
            AfterLabelEdit += treeView1_AfterLabelEdit;
        }

        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // The check uses SelectedNode, not e.Node. When a non-entity node is selected, the
            // flag is left untouched for a later expansion.
            if (SelectedNode is not EntityNode)
            {
                return;
            }

            // The flag cancels only one expansion and is then cleared, so the next expansion
            // attempt goes ahead normally.
            e.Cancel = _preventExpand;
            _preventExpand = false;
        }

        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (SelectedNode is not EntityNode)
            {
                return;
            }

            // Example: with a double-click time of 500 ms, mouse-downs 300 ms apart give 300 <
            // 500, so the flag becomes true and the expansion a double-click would cause is
            // cancelled; 700 ms apart gives false.
            int milliseconds = (int)DateTime.Now.Subtract(_lastMouseDown).TotalMilliseconds;
            _preventExpand = milliseconds < SystemInformation.DoubleClickTime;
            _lastMouseDown = DateTime.Now;
        }

        private void treeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The selected node is cast to BaseNode, so a node of any other type here throws.
            // Non-renamable nodes have their edit cancelled before it starts.
            var entityNode = (BaseNode)SelectedNode;
            if (entityNode.Renamable)
            {
                entityNode.HandleBeforeEdit(e);
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            var action = (BaseNode)e.Node;

            // The name rule is checked first. A rejected label cancels the edit, which leaves the
            // node's old text in place.
            if (!Common.IsValidName(e.Label))
            {
                InfoBox.ShowError(string.Format(Localizable.Messages.P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, e.Label));
                e.CancelEdit = true;
                return;
            }
            
            // The duplicate check only applies when the selected document window holds a virtual
            // data model diagram; otherwise the null chain falls to false and no duplicate test is
            // made.
            var dataModelVirtual = (IdeManager.Instance.SelectedDocument as DocumentWindowDataModelBase)?.DiagramDocument as DiagramDocumentDataModelVirtual;
            if (dataModelVirtual?.IsActionAlreadyExist(action.Name,e.Label) ?? false)
            {
                InfoBox.ShowError(string.Format(Localizable.Messages.CannotRenameToP0_AnotherActionWithThatNameAlreadyExists.Text, e.Label) );
                e.CancelEdit = true;
                return;
            }
            // Only renamable nodes apply the new label. The saved expansion snapshot is reapplied
            // afterwards.
            if (action.Renamable)
            {
                action.HandleAfterEdit(e);
                Nodes.SetExpansionState(_savedExpansionState);
            }
        }

        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only entity nodes whose item data is an entity table start a drag; the drag carries
            // that table's TableInfo as a copy operation.
            if (!(e.Item is EntityNode entityNode))
            {
                return;
            }

            if (!(entityNode.Action.ItemData is DataModelItemDataEntityTable itemDataEntityTable))
            {
                return;
            }

            var tableInfo = itemDataEntityTable.TableInfo;
            DoDragDrop(tableInfo, DragDropEffects.Copy);
        }

        /// <summary>
        /// The handler is async void because of the await. Enter runs the view-in-document command
        /// (asynchronously when the command reports IsAsync), F2 renames, and Space toggles an
        /// entity node.
        /// </summary>
        private async void treeView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (SelectedNode == null)
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Enter when SelectedNode is EntityNode:
                {
                    var dataModelBrowserViewInDocument = new DataModelBrowserViewInDocument();

                    if (dataModelBrowserViewInDocument.IsAsync)
                        await dataModelBrowserViewInDocument.RunCommandAsync();

                    else
                        dataModelBrowserViewInDocument.RunCommand();

                    break;
                }
                case Keys.F2:
                    RenameNode();
                    break;
                case Keys.Space when SelectedNode is EntityNode:
                    SelectedNode.Toggle();
                    break;
            }
        }

        public bool CanRenameNode { get; set; }

        public bool SkipSystemDimensions { get; set; }

        public void RenameNode()
        {
            // Both the control-level switch and the node's own Renamable flag must be true before
            // label editing begins.
            if (CanRenameNode
                && ((BaseNode)SelectedNode).Renamable)
                BeginEdit();
        }

        /// <summary>
        /// Deletes the selected node(s).
        /// </summary>
        public void DeleteNode()
        {
            // With several nodes selected, entity names are collected and passed to a single
            // HandleRemove call on the first entity in collection order. Element nodes are removed
            // one at a time. Example: selecting entities A and B plus element x calls
            // x.HandleRemove() and then A.HandleRemove([A, B]).
            if (MultiSelect && SelectedNodesCollection.Count > 1)
            {
                var entities = new List<string>();
                TreeNode lastClickedEntity = null;

                foreach (TreeNode selectedNode in SelectedNodesCollection)
                {
                    if (selectedNode is EntityNode)
                    {
                        if (lastClickedEntity == null)
                        {
                            lastClickedEntity = selectedNode;
                        }

                        // The node's Name is collected, not its displayed Text.
                        entities.Add(selectedNode.Name);
                    }
                    else if (selectedNode is ElementNode elementNode)
                    {
                        elementNode.HandleRemove();
                    }
                }

                if (lastClickedEntity != null)
                {
                    ((EntityNode)lastClickedEntity).HandleRemove(entities);
                }
            }
            else
            {
                HandleDeleteNode(SelectedNode);
            }

            // The selection is cleared because the removed nodes may no longer belong to the tree;
            // the saved expansion snapshot is then reapplied.
            SelectedNodesCollection.Clear();

            Nodes.SetExpansionState(_savedExpansionState);
        }

        private void HandleDeleteNode(TreeNode node)
        {
            // A node that is neither an entity nor an element, including null, removes nothing.
            switch (node)
            {
                case EntityNode entity:
                    entity.HandleRemove();
                    break;

                case ElementNode element:
                    element.HandleRemove();
                    break;
            }

            // Only type grouping triggers a refresh, so grouping nodes that became empty are
            // rebuilt or pruned.
            if (NodesGroupBy == GroupBy.EntityType)
                RefreshView();
        }

        public void ShowTableData()
        {
            // SelectedNode is cast to EntityNode, so this must only be called while an entity is
            // selected. Nothing opens when no table name can be resolved.
            var databaseInfo = GetDbInfo((EntityNode)SelectedNode);
            if (databaseInfo == null)
            {
                return;
            }

            JaldaLinContext.DataViewer.ShowTableData(databaseInfo, databaseInfo.TableInfo);
        }

        /// <summary>
        /// Returns null unless the item data supports table viewing. The DbInfo comes from the
        /// node's document when that is non-null (it must then implement IHasDbInfo); otherwise it
        /// comes from the item data. When the item data has a layout, the TableInfo is replaced
        /// with a new one built from the source's. A missing or empty table name also yields null.
        /// </summary>
        protected DatabaseInfo GetDbInfo(EntityNode node)
        {
            if (!(node.Action.ItemData is ISupportsViewTableDataAndSchema))
            {
                return null;
            }

            var dbInfo = ((IHasDbInfo)node.Document)?.DbInfo ?? ((ISupportsViewTableDataAndSchema)node.Action.ItemData).DbInfo;
            if (node.Action.ItemData is IHasDbLayout source)
                dbInfo.TableInfo = new TableInfo(source.TableInfo);

            return string.IsNullOrEmpty(dbInfo?.TableInfo?.Name) ? null : dbInfo;
        }

        /// <summary>
        /// Refresh the tree on the data from the document.
        /// </summary>
        internal bool RefreshView()
        {
            if (_refreshing)
            {
                return false;
            }

            if (JaldaLinContext.TerminationRequested)
                return true;

            if (CurrentDataModelDocument == null && CurrentDbDataModel == null)
            {
                ClearTree();
                return false;
            }

            _refreshing = true;

            // An empty keyword rebuilds the full tree. Otherwise FilterTree runs, and it rebuilds
            // first only when a filter is already applied.
            if (string.IsNullOrEmpty(FilterKeyword))
            {
                BuildTree();
            }
            else
            {
                FilterTree(FilterKeyword);
            }

            _refreshing = false;
            return true;
        }

        public void ClearTree()
        {
            Nodes.Clear();
        }

        /// <summary>
        /// The order matters. BuildTopNode clears Nodes and creates TopTreeNode, which
        /// BuildSettingsNode attaches to. Entity nodes need the container from GetEntityTopNode.
        /// Settings children, expansion, pruning and sorting all work on the finished node set.
        /// </summary>
        private void BuildTree()
        {
            if (CurrentDataModelDocument == null && CurrentDbDataModel == null)
                return;

            BuildTopNode();
            BuildSettingsNode();

            if (NodesGroupBy == GroupBy.Alphabetical)
            {
                BuildAlphabetically();
            }
            else if (NodesGroupBy == GroupBy.EntityType)
            {
                BuildByEntityType?.Invoke(this, new EventArgs());
            }

            BuildSettingsNodeChildren();
            ExpandTopNodes();
            PostBuildTree();

            EnsureVisible();
        }

        public void EnsureVisible()
        {
            if (PrevNode == null)
                return;

            // The key lookup searches root nodes only, so an entity nested under the top or
            // settings node is not found and nothing scrolls.
            TreeNode node = Nodes[PrevNode.Name];
            if (node != null)
                node.EnsureVisible();
        }

        /// <summary>
        /// Nodes are added in source order; PostBuildTree sorts them afterwards.
        /// </summary>
        protected virtual void BuildAlphabetically()
        {
            if (IsDbDataModel)
            {
                foreach (var metaObject in CurrentDbDataModel.MetaObjects)
                {
                    AddNodeToParent(GetEntityTopNode(), metaObject);
                }
            }
            else
            {
                foreach (var action in CurrentDataModelDocument.Actions)
                {
                    AddNodeToParent(GetEntityTopNode(), action);
                }
            }
        }

        public BaseNode GetEntityTopNode()
        {
            // Example: SettingsNodeEnabled true gives the Entities node; false with TopNodeEnabled
            // true gives the top node; both false gives null, which AddNodeToParent treats as the
            // root collection.
            return SettingsNodeEnabled ? _entitiesTopNode : TopNodeEnabled ? TopTreeNode : null;
        }

        protected virtual void ExpandTopNodes()
        {
            if (TopNodeEnabled)
                TopTreeNode.Expand();

            // The settings node is expanded through its own handler rather than a plain Expand
            // call.
            if (SettingsNodeEnabled)
                _entitiesTopNode.HandleExpand();
        }

        private void PostBuildTree()
        {
            // Empty grouping nodes are removed before sorting, and the after-build event is raised
            // only once the tree has its final shape.
            UpdateParentNode();
            Sort();

            HandleAfterBuild?.Invoke(this, new EventArgs());
        }

        private void UpdateParentNode()
        {
            // After each removal, the scan restarts from the first root because the collection
            // changed during the foreach. Example: roots [Facts(0 children), Dims(3), Aggs(0)] →
            // the first pass removes Facts, the second removes Aggs, and the third finds none.
            // Only root nodes are checked, and alphabetical trees are never pruned.
            if (NodesGroupBy == GroupBy.EntityType)
            {
                bool emptyNodesFound;
                do
                {
                    emptyNodesFound = false;
                    foreach (BaseNode node in Nodes)
                    {
                        if (node?.Nodes.Count == 0)
                        {
                            Nodes.Remove(node);
                            emptyNodesFound = true;
                            break;
                        }
                    }
                } while (emptyNodesFound);
            }
        }

        private void BuildTopNode()
        {
            // The image list is recreated on every build. Nodes.Clear also discards any leftovers
            // of a previous filter.
            SetImages();
            Nodes.Clear();

            TopTreeNode = new TopNode(IsDbDataModel ? CurrentDbDataModel.Name : CurrentDataModelDocument.Name);

            if (TopNodeEnabled)
            {
                Nodes.Add(TopTreeNode);
            }
        }

        protected virtual void BuildSettingsNode()
        {
            // The Entities node object is reused across builds: SetupSettingsNode creates it once
            // and afterwards only records its expansion and empties it.
            SetupSettingsNode(ref _entitiesTopNode, EntityName, Localizable.Images.Entity);

            if (SettingsNodeEnabled)
            {
                (TopNodeEnabled ? TopTreeNode.Nodes : Nodes).Add(_entitiesTopNode);
            }
        }

        protected void SetupSettingsNode(ref SettingsNode node, string name, string iconKey)
        {
            // The ref parameter lets derived classes keep their own settings node fields. The
            // first call creates the node; later calls keep the same instance, store whether it
            // was expanded and clear its children for refilling.
            if (node == null)
            {
                node = new SettingsNode(name, iconKey);
            }
            else
                SettingsFlagExpand(node);
        }

        private void SettingsFlagExpand(SettingsNode node)
        {
            node.ExpandedState = node.IsExpanded;
            node.Nodes.Clear();
        }

        /// <summary>
        /// This hook lets derived classes fill settings nodes after the entity nodes exist; the
        /// base class adds nothing.
        /// </summary>
        protected virtual void BuildSettingsNodeChildren()
        {
        }

        public void AddNodeToParent(BaseNode parentNode, FlowDocumentItemAction action)
        {
            // When SkipSystemDimensions is set, entity tables whose dimension type is Date or Time
            // get no node and raise no ElementsAdding.
            if ((action.ItemData as DataModelItemDataEntityTable) is { } entity && SkipSystemDimensions)
            {
                if (entity.DimensionType == DimensionType.Date || entity.DimensionType == DimensionType.Time)
                {
                    return;
                }
            }

            var newNode = new EntityNode(CurrentDataModelDocument, action);

            if (parentNode == null)
            {
                Nodes.Add(newNode);
            }
            else
            {
                // Only nodes with a parent pass through SelectNode before insertion; nodes added
                // to the root skip it.
                SelectNode(newNode, false, TreeViewAction.Unknown);
                parentNode.Nodes.Add(newNode);
            }

            // ElementsAdding is raised after the node is in the tree, giving subscribers the
            // source action together with the new node.
            ElementsAdding?.Invoke(new DataModelBrowserTreeEventArgs(action, newNode));
        }

        public void AddNodeToParent(BaseNode parentNode, IDbMetaObject metaObject)
        {
            // This is the same date and time dimension skip as the action overload, but read
            // straight from the meta object.
            if (SkipSystemDimensions)
            {
                if (metaObject.DimensionType == DimensionType.Date ||
                    metaObject.DimensionType == DimensionType.Time)
                    return;
            }

            // This node is bound to the database model, whereas the action overload binds to
            // CurrentDataModelDocument.
            var newNode = new EntityNode(CurrentDbDataModel, metaObject);

            if (parentNode == null)
            {
                Nodes.Add(newNode);
            }
            else
            {
                SelectNode(newNode, false, TreeViewAction.Unknown);
                parentNode.Nodes.Add(newNode);
            }
            ElementsAdding?.Invoke(new DataModelBrowserTreeEventArgs(metaObject, newNode));
        }

        public void SelectTreeNode(EntityNode entityNode)
        {
            SelectNode(entityNode, false);
        }

        public void AddToTree(FlowDocumentItemAction action, BaseNode entityNode)
        {
            // In alphabetical mode the given grouping node is ignored. In type mode it is added to
            // the root and expanded if missing, and the entity is placed under it.
            if (NodesGroupBy == GroupBy.Alphabetical)
            {
                AddNodeToParent(GetEntityTopNode(), action);
            }
            else if (NodesGroupBy == GroupBy.EntityType)
            {
                if (!Nodes.Contains(entityNode))
                {
                    Nodes.Add(entityNode);
                    entityNode.Expand();
                }
                AddNodeToParent(entityNode, action);
            }
        }

        public void FilterTree(string keyword)
        {
            // The keyword is stored first, so later RefreshView calls keep applying it.
            FilterKeyword = keyword;

            if (IsFilterApplied)
                BuildTree();

            // The removal list can include child and grandchild nodes as well as roots (see
            // FindNodeOnBaseTree).
            var nodesToRemove = FindNodeOnBaseTree(keyword, FilterType.Remove);

            RemoveNodes(nodesToRemove.ToArray());
        }

        private void RemoveNodes(TreeNode[] nodesToBeRemoved)
        {
            foreach (var node in nodesToBeRemoved)
            {
                Nodes.Remove(node);
            }

            // The filter counts as applied only when something was removed; in that case
            // everything left is expanded so the matches show.
            IsFilterApplied = nodesToBeRemoved.Length is > 0;

            if (IsFilterApplied)
                ExpandAll();
        }

        public void RemoveFromTree(FlowDocumentItemAction action, BaseNode entityNode)
        {
            // Nodes are located by the item's DisplayName compared with node Text, so every node
            // carrying that text is affected.
            var it = action.ItemData;

            if (NodesGroupBy == GroupBy.Alphabetical)
            {
                if (TopNodeEnabled)
                {
                    // With a top node, the search runs through all descendants of the top node,
                    // and the found nodes are removed through TopTreeNode.Nodes.
                    foreach (var nodeFound in FindNodeOnTree(TopTreeNode, it.DisplayName))
                    {
                        TopTreeNode.Nodes.Remove(nodeFound);
                    }
                }
                else
                {
                    // Without a top node, only root nodes whose text exactly equals the display
                    // name are removed.
                    foreach (var nodeFound in FindNodeOnBaseTree(it.DisplayName, FilterType.Exact))
                    {
                        Nodes.Remove(nodeFound);
                    }
                }
            }
            else if (NodesGroupBy == GroupBy.EntityType)
            {
                var nodesFound = FindNodeOnTree(entityNode, it.DisplayName);

                if (nodesFound == null)
                    return;

                foreach (var nodeFound in nodesFound)
                {
                    entityNode.Nodes.Remove(nodeFound);
                }

                // Removing an entity can leave its grouping node empty, so the empty-root pruning
                // is run again.
                UpdateParentNode();
            }
        }

        public void UpdateOnTree(FlowDocumentItemAction beforeAction, FlowDocumentItemAction action, BaseNode entityNode)
        {
            // The old action's display name locates the node to drop, and the new action is added
            // as a fresh node, so an update is a remove followed by an add.
            RemoveFromTree(beforeAction, entityNode);
            AddToTree(action, entityNode);
        }

        public void RenameOnTree(PropertyChange change)
        {
            // Every node whose text equals the old name is renamed, not just the first one.
            var nodesFound = FindNodesWithName(change.NameBefore);
            foreach (var node in nodesFound)
            {
                node.Text = change.ActionName;
            }
        }

        private List<TreeNode> FindNodesWithName(string name)
        {
            var nodes = new List<TreeNode>();
            if (NodesGroupBy == GroupBy.Alphabetical)
            {
                // With a top node, the search covers the subtree of GetEntityTopNode, which is the
                // Entities node when settings are enabled. Without a top node, only root texts are
                // compared exactly.
                nodes = TopNodeEnabled ? FindNodeOnTree(GetEntityTopNode(), name).ToList() : FindNodeOnBaseTree(name, FilterType.Exact).ToList();
            }
            else if (NodesGroupBy == GroupBy.EntityType)
            {
                foreach (var topNode in TreeNodes)
                {
                    var nodesFound = FindNodeOnTree(topNode, name);

                    if (nodesFound != null)
                        nodes.AddRange(nodesFound);
                }
            }
            return nodes;
        }

        private TreeNode[] FindNodeOnTree(TreeNode treeNode, string name)
        {
            return FindNodeOnTreeRec(treeNode, name);
        }

        /// <summary>
        /// The search is depth-first in pre-order and excludes the starting node itself. Example:
        /// for a start node with children [A, B] where A has a child B, the result is [A's child B,
        /// B]. A null start node gives an empty array.
        /// </summary>
        private TreeNode[] FindNodeOnTreeRec(TreeNode treeNode, string name)
        {
            List<TreeNode> nodes = new List<TreeNode>();
            if (treeNode?.Nodes == null)
            {
                return nodes.ToArray();
            }

            foreach (TreeNode node in treeNode.Nodes)
            {
                if (node.Text == name)
                {
                    nodes.Add(node);
                }
                nodes.AddRange(FindNodeOnTreeRec(node, name));
            }
            return nodes.ToArray();
        }

        private TreeNode[] FindNodeOnBaseTree(string keyword, FilterType filter)
        {
            // Any FilterType other than the three handled values returns every root node.
            var nodes = Nodes.Cast<TreeNode>().ToArray();

            switch (filter)
            {
                case FilterType.Exact:
                    nodes = Nodes.Cast<TreeNode>().Where(r => r.Text == keyword).ToArray();
                    break;
                case FilterType.Contains:
                    // The match ignores case by lower-casing both the node text and the keyword.
                    nodes = Nodes.Cast<TreeNode>().Where(r => r.Text.ToLower().Contains(keyword.ToLower())).ToArray();
                    break;
                case FilterType.Remove:
                    // Each root node is walked over two levels: children, and in type mode also
                    // grandchildren, which must be ElementNode instances for the cast loop.
                    List<TreeNode> nodesToBeRemove = new List<TreeNode>();

                    foreach (var node in nodes)
                    {
                        var isFound = false;
                        var innerFound = false;

                        foreach (BaseNode dpNode in node.Nodes)
                        {
                            if (NodesGroupBy == GroupBy.EntityType)
                            {
                                // innerFound is reset for each child, so a grandchild match only
                                // keeps its own parent.
                                innerFound = false;
                                foreach (ElementNode childNode in dpNode.Nodes)
                                {
                                    CompareNode(keyword, childNode, nodesToBeRemove, ref innerFound);
                                }
                            }

                            // A child is kept when one of its grandchildren matched or when its
                            // own text contains the keyword; otherwise it joins the removal list.
                            // isFound records whether any child of this root was kept.
                            CompareNode(keyword, dpNode, nodesToBeRemove, ref isFound, innerFound);
                        }

                        // Example with keyword "cust" in type mode: under the root "Dimension",
                        // Customer has Id and CustName and Product has Name. Id and Name are
                        // listed for removal, Customer is kept because of CustName, Product is
                        // listed, and Dimension stays because a child was kept.
                        if (!node.Text.ToLower().Contains(keyword.ToLower()) && !isFound)
                        {
                            nodesToBeRemove.Add(node);
                        }
                    }

                    nodes = nodesToBeRemove.ToArray();
                    break;
            }
            return nodes;
        }

        /// <summary>
        /// When isChildMatched is true, the node counts as matched without its text being checked.
        /// A node is never removed from the list once added; matches only set the flag.
        /// </summary>
        private static void CompareNode(string keyword, BaseNode node, List<TreeNode> nodesToBeRemove, ref bool isMatched, bool isChildMatched = false)
        {
            if (isChildMatched)
            {
                isMatched = true;
                return;
            }

            if (node.Text.ToLower().Contains(keyword.ToLower()))
            {
                isMatched = true;
                return;
            }
            nodesToBeRemove.Add(node);
        }

        private void SetImages()
        {
            // Runs at the start of every build, so each rebuild gets a freshly loaded image list.
            ImageList = CreateImageList();
            ImageKey = Localizable.Strings.DataModel;
            SelectedImageKey = Localizable.Strings.DataModel;
        }

        private ImageList CreateImageList()
        {
            // In design mode no images are loaded and the tree has no image list.
            if (DesignMode)
                return null;

            ImageList tempImageList = new ImageList()
            {
                ColorDepth = ColorDepth.Depth32Bit
            };

            tempImageList.Images.Add("DataModel", "DataModel".GetImage());
            tempImageList.Images.Add("General", "DataModelGeneral".GetImage());
            tempImageList.Images.Add("Fact", "DataModelFact".GetImage());
            tempImageList.Images.Add("Dimension", "DataModelDimension".GetImage());
            tempImageList.Images.Add("Aggregate", "DataModelAggregate".GetImage());
            tempImageList.Images.Add("DateDimension", "DataModelDateDimension".GetImage());
            tempImageList.Images.Add("TimeDimension", "DataModelTimeDimension".GetImage());

            // Each data type gets an image keyed by its enum name. Three values use that name as
            // the resource name, and the rest use it with a "DataType" prefix.
            foreach (DataType value in Enum.GetValues(typeof(DataType)))
            {
                try
                {
                    switch (value)
                    {
                        case DataType.Increment:
                        case DataType.DocumentNumber:
                        case DataType.Guid:
                            tempImageList.Images.Add(value.ToString(), value.ToString().GetImage());
                            break;
                        default:
                            tempImageList.Images.Add(value.ToString(), ("DataType" + value).GetImage());
                            break;
                    }
                }
                catch (Exception)
                {
                    // If loading a data type image throws, the key still gets the missing-icon
                    // image, so nodes keyed by data type always resolve.
                    tempImageList.Images.Add(value.ToString(), IconManager.MissingIconImage);
                }
            }

            tempImageList.Images.Add("Entity", "DataModelEntity".GetImage());
            tempImageList.Images.Add("SyncSettings", "SyncSettings".GetImage());
            tempImageList.Images.Add("TransferNew16", "TransferNew16".GetImage());
            tempImageList.Images.Add("Transformation", "Rules16".GetImage());
            tempImageList.Images.Add("LoadSettings", "ImportFromFixed16".GetImage());
            tempImageList.Images.Add("PrimaryKey", "PrimaryKey".GetImage());
            tempImageList.Images.Add("ForeignKey", "ForeignKey".GetImage());
            tempImageList.Images.Add("PrimaryAndForeignKey", "PrimaryAndForeignKey".GetImage());
            tempImageList.Images.Add("Missing", IconManager.MissingIconImage);

            // Task template images are keyed by task name, using templates loaded for a new, empty
            // data model document.
            var taskTemplates = FlowTemplateLoader.Instance.GetTasks(new DataModelDocument());

            foreach (var task in taskTemplates)
            {
                tempImageList.Images.Add(task.Name, task.Image);
            }

            return tempImageList;
        }

        protected override void ShowPopupMenu(NodesCollection nodes)
        {
            // A multi-node selection gets no built-in menu; subscribers receive the node
            // collection and decide what to show.
            PopupMenuOpen?.Invoke(new DataModelBrowserTreeEventArgs(nodes));
        }
        
        protected override void ShowPopupMenu(TreeNode node)
        {
            PopupMenuBase popupMenu = null;

            // An entity gets the entity menu for its action. An element gets a field menu only
            // when its table is an entity table. Any other node gets no menu.
            if (node is EntityNode entity)
            {
                var popupMenuForGeneralBrowser = new DataModelGeneralEntityPopupMenuBrowser();
                popupMenu = popupMenuForGeneralBrowser.GetEntityPopupMenu(entity.Action);
            }
            else if (node is ElementNode element)
                {
                    var popupMenuForGeneralBrowser = new DataModelGeneralElementPopupMenuBrowser();
                    if (element.Table is DataModelItemDataEntityTable entityTable)
                    {
                        popupMenu = popupMenuForGeneralBrowser.GetElementPopupMenu(
                            entityTable,
                            new List<IMetaElementWithKey> { element.Field });
                    }
            }
            popupMenu?.Show(this);
        }

        protected override void HandleNodeClick(TreeNode node)
        {
            // IsClickOnNode gates both the selection update and OnNodeClick, so a click that does
            // not land on a node changes nothing.
            if (IsClickOnNode)
            {
                SetEntity(node);
                OnNodeClick?.Invoke();
            }
        }

        public event Action OnNodeClick;

        public void SetEntity(TreeNode node)
        {
            string eventNodeText;
            // With no node given, the first root node is selected and always reported.
            if (node == null && Nodes.Count > 0)
            {
                node = Nodes[0];
                eventNodeText = node.Text;

                SelectNode(node, true, TreeViewAction.ByMouse);
            }
            else
            {
                // An element reports its parent entity's text. A repeat of the previously reported
                // text raises nothing, so clicking between fields of the same entity sends one
                // event. With no node and an empty tree, PrevNode becomes null and the event
                // carries null text.
                eventNodeText = node is ElementNode ? node.Parent.Text : node?.Text;
                if (PrevNode != null && String.Equals(PrevNode.Text, eventNodeText))
                    return;
            }

            PrevNode = node is ElementNode ? node.Parent : node;

            EntitySelectionChanged?.Invoke(new DataModelBrowserTreeEventArgs(eventNodeText));
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // The snapshot is taken after the expansion, so it includes the node just opened.
            _savedExpansionState = Nodes.GetExpansionState();
            HandleAfterExpand?.Invoke(this, new EventArgs());
        }

        public void LoadExistingTreeState()
        {
            foreach (TreeNode treeNode in Nodes)
            {
                // Stored state is applied root by root through the base class.
                base.LoadTreeState(treeNode);
            }
        }

        public void SaveExistingTreeState()
        {
            // Previously stored state is cleared before each current root node's state is saved.
            base.ClearTreeState();
            foreach (TreeNode treeNode in Nodes)
            {
                base.SaveTreeState(treeNode);
            }
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // The snapshot is refreshed after a collapse too, so a later reapply does not reopen
            // the node.
            _savedExpansionState = Nodes.GetExpansionState();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class then disposes the
            // control itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion
    }
}
