/*
 * Shows the entities of either a data-model document or a database data model in a WPF tree, and
 * rebuilds it when either source or the grouping changes. Setting CurrentDataModelDocument or
 * CurrentDbDataModel calls RefreshView, which builds or filters the tree. Setting NodesGroupBy
 * calls BuildTree directly. A build clears the items, adds the optional top and settings nodes,
 * fills in entity nodes, then sorts and raises HandleAfterBuild. Entity nodes are added
 * alphabetically here, or by subscribers to BuildByEntityType and BuildBySchema. Every expand or
 * collapse saves a snapshot of the expansion state, which is reapplied after refreshes and
 * renames. Keyboard, drag, rename, delete and context-menu handlers act on the current selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class ModelBrowserBaseTreeWPF : TreeViewWPF
{
    /// <summary>
    /// Name given to the entities settings node when SetupSettingsNode creates it.
    /// </summary>
    private const string EntityName = "Entities";

    /// <summary>
    /// The document source, used when no database model is set. When neither source is set,
    /// RefreshView clears the tree.
    /// </summary>
    private DataModelDocumentBase       _currentDataModelDocument;
    /// <summary>
    /// When set, this source wins over the document in BuildAlphabetically and BuildTopNode,
    /// because both check IsDbDataModel first.
    /// </summary>
    private IDbDataModel                _currentDbDataModel;
    private DateTime                    _lastMouseDown = DateTime.Now;
    /// <summary>
    /// Created once by SetupSettingsNode and reused by later builds, which only clear its children.
    /// Entity nodes go under it when SettingsNodeEnabled is true.
    /// </summary>
    private SettingsNode                _entitiesTopNode;
    private GroupBy                     _nodesGroupBy;
    private bool                        _preventExpand;
    /// <summary>
    /// Snapshot from Nodes.GetExpansionState, replaced after every expand or collapse. RefreshView,
    /// RefreshEntityTypeView and a successful rename reapply it. Filtering empties it.
    /// </summary>
    private List<string>                _savedExpansionState = [];
    /// <summary>
    /// Guard for RefreshView: a call made while a refresh is running returns false and does not
    /// rebuild.
    /// </summary>
    private bool                        _refreshing;
    public bool                         MapsEnabled { get; set; } = true;
    public bool                         TransformationsEnabled { get; set; } = true;
    /// <summary>
    /// The last entity reported by SetEntity. Element nodes are stored as their parent entity. It
    /// suppresses repeat selection events and is scrolled into view after each build.
    /// </summary>
    protected TreeViewNode?             PrevNode;
    /// <summary>
    /// Recreated on every BuildTopNode even when TopNodeEnabled is false. In that case it just
    /// isn't added to the tree.
    /// </summary>
    protected TopNode?                  TopTreeNode;
    /// <summary>
    /// The group nodes that FindNodesWithName searches in EntityType mode.
    /// </summary>
    public BaseNode?[] TreeNodes;

    public delegate void PopupMenuOpenEvent(DataModelBrowserTreeEventArgs args);

    public event PopupMenuOpenEvent? PopupMenuOpen;

    public delegate void ElementsAddingEvent(DataModelBrowserTreeEventArgs args);

    public event ElementsAddingEvent? ElementsAdding;

    /// <summary>
    /// The tree does not build the EntityType or Schema groupings itself. During BuildTree,
    /// subscribers to these events are expected to add the nodes for those modes.
    /// </summary>
    public event EventHandler? BuildByEntityType, BuildBySchema, TreeGroupByChanged;

    public delegate void EntitySelectionChangedEvent(DataModelBrowserTreeEventArgs args);

    public event EntitySelectionChangedEvent? EntitySelectionChanged;

    public event EventHandler? HandleAfterExpand, HandleAfterBuild;

    public event Action? OnNodeClick;

    public enum GroupBy
    {
        Alphabetical,
        EntityType,
        Schema
    }

    /// <summary>
    /// The expand and collapse handlers are added as routed handlers, so expanding or collapsing
    /// any nested TreeViewItem reaches this tree and updates the saved expansion state.
    /// </summary>
    public ModelBrowserBaseTreeWPF()
    {
        AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(treeView1_AfterExpand));
        AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(treeView1_AfterCollapse));
        MouseMove          += treeView1_ItemDrag;
        KeyDown            += treeView1_KeyDown;
        BeforeRenameEdit   += treeView1_BeforeLabelEdit;
        AfterRenameEdit    += treeView1_AfterLabelEdit;
    }

    public override bool AllowMultipleSelect => true;

    private bool IsDbDataModel => CurrentDbDataModel != null;

    public bool CanRenameNode { get; set; }

    public bool SkipSystemDimensions { get; set; }

    /// <summary>
    /// The setter rebuilds at once, even if the value is unchanged, then raises TreeGroupByChanged.
    /// It calls BuildTree directly, so it skips the _refreshing guard, the keyword filter and the
    /// expansion restore that RefreshView applies.
    /// </summary>
    public GroupBy NodesGroupBy
    {
        get => _nodesGroupBy;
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

    public bool TopNodeEnabled { get; set; }

    public bool SettingsNodeEnabled { get; set; }

    /// <summary>
    /// RemoveNodes sets this to whether the last filter removed anything. FilterTree uses it to
    /// decide whether to rebuild first and whether to expand the result.
    /// </summary>
    public bool IsFilterApplied { get; set; }

    /// <summary>
    /// A non-empty value makes RefreshView filter the tree instead of just building it.
    /// </summary>
    public string FilterKeyword { get; set; }

    /// <summary>
    /// Runs before inline editing. Nodes that are not renamable cancel the edit. Renamable ones get
    /// their own HandleBeforeEdit hook.
    /// </summary>
    private void treeView1_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
    {
        var selectedNode = (BaseNode)SelectedNode;

        if (selectedNode.Renamable)
        {
            selectedNode.HandleBeforeEdit(e);
        }
        else
        {
            e.CancelEdit = true;
        }
    }

    /// <summary>
    /// Checks run in order: name syntax, then a name clash with another action in the active
    /// diagram, then the node applies the rename. Either failure shows an error and cancels the
    /// edit.
    /// </summary>
    private void treeView1_AfterLabelEdit(object sender, RenameNodeEventArgs e)
    {
        var selectedNode = (BaseNode)e.Node;
        if (!global::Selmerel.Core.Common.IsValidName(e.Label, false))
        {
            InfoBoxWPF.ShowError(
                string.Format(
                    Localizable.Messages
                               .P0IsNotAValidName_AValidNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text,
                    e.Label));
            e.CancelEdit = true;
            return;
        }

        var diagram =
            (IdeManager.Instance.SelectedDocument as DocumentWindowDataModelBaseWpf)?.DiagramDocument;
        // If no data-model diagram document is selected, this is null and GetValueOrDefault yields
        // false, so the clash check passes.
        var isActionAlreadyExist = diagram?.IsActionAlreadyExist(selectedNode.Name, e.Label);
        if (isActionAlreadyExist.GetValueOrDefault())
        {
            InfoBoxWPF.ShowError(
                string.Format(
                    Localizable.Messages.CannotRenameToP0_AnotherActionWithThatNameAlreadyExists.Text,
                    e.Label));
            e.CancelEdit = true;
            return;
        }

        if (selectedNode.Renamable)
        {
            selectedNode.HandleAfterEdit(e);
            Nodes.SetExpansionState(_savedExpansionState);
        }
    }

    /// <summary>
    /// Starts a copy drag only with the left button pressed over a node that is not an element or
    /// entity-type node. No selected item may be one of those types either.
    /// </summary>
    private void treeView1_ItemDrag(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed)
        {
            return;
        }

        if (TreeViewItemFromChild(e.OriginalSource as UIElement) is not { } item
            || item is ElementNode or EntityTypeNode)
        {
            return;
        }

        foreach (TreeViewItem selectedItem in SelectedItems)
        {
            if (selectedItem is ElementNode or EntityTypeNode)
            {
                return;
            }
        }

        // The payload is a Hashtable with the dragged item as the value, keyed by its hash code.
        // Only the item under the mouse is included, not the whole selection.
        var data = new Hashtable();
        data.Add(item.GetHashCode(), item);

        DragDrop.DoDragDrop(item, data, DragDropEffects.Copy);
    }

    /// <summary>
    /// The handler is async void, so Return can await an async command while the key event itself
    /// returns at the first await.
    /// </summary>
    private async void treeView1_KeyDown(object sender, KeyEventArgs e)
    {
        if (SelectedNode == null)
        {
            return;
        }

        switch (e.Key)
        {
            case Key.Return:
                // Return opens the selected entity through DataModelBrowserViewInDocument,
                // awaiting it when the action reports IsAsync. Other node types ignore the key.
                if (SelectedNode is EntityNode)
                {
                    var action = new DataModelBrowserViewInDocument();

                    if (action.IsAsync)
                    {
                        await action.RunCommandAsync();
                    }
                    else
                    {
                        action.RunCommand();
                    }
                }

                break;
            case Key.F2:
                RenameNode();
                break;
            case Key.Delete:
                DeleteNode();
                break;
            case Key.Space:
                // Space toggles expansion only for entity nodes.
                if (SelectedNode is EntityNode)
                {
                    SelectedNode.IsExpanded = !SelectedNode.IsExpanded;
                }

                break;
        }
    }

    public void ClearSavedExpansionState()
    {
        _savedExpansionState.Clear();
    }

    /// <summary>
    /// Editing starts only if renaming is allowed, the selected node is renamable, exactly one item
    /// is selected, and the node is not an element of a date-time dimension. The Renamable cast
    /// runs before the count check.
    /// </summary>
    public void RenameNode()
    {
        if (CanRenameNode
            && ((BaseNode)SelectedNode).Renamable
            && SelectedItems.Count == 1
            && CheckForDateAndTimeDimension())
        {
            BeginEdit();
        }

        // Returns true for any node that is not an element. Elements pass only when their item
        // data is not an IDateTimeDimension.
        bool CheckForDateAndTimeDimension()
        {
            if (SelectedNode is not ElementNode node)
            {
                return true;
            }

            return node.Action.ItemData is not IDateTimeDimension;
        }
    }

    /// <summary>
    /// Deletes the selection in one of two ways. With multi-select, entities and elements are
    /// removed in batches. Otherwise, the single selected node removes itself if it implements
    /// IRemovableNode. The view is then refreshed either way.
    /// </summary>
    public void DeleteNode()
    {
        if (SelectedItems.Count <= 0 || !CheckIfSelectedElementsAreRemovable())
        {
            return;
        }

        if (MultiSelect)
        {
            // Entity keys are passed to a new EntityNode built only to run the batch removal
            // against the current document.
            var entitiesToBeRemoved = SelectedEntities();
            if (entitiesToBeRemoved.Count() > 0)
            {
                new EntityNode(CurrentDataModelDocument).HandleRemove(entitiesToBeRemoved);
            }

            // Element paths have the form "Entity.Element". For example, element Amount under
            // entity Sales becomes "Sales.Amount".
            var elementsToBeRemoved = SelectedElements();
            if (elementsToBeRemoved.Count() > 0)
            {
                new ElementNode(CurrentDataModelDocument).HandleRemove(elementsToBeRemoved);
            }
        }
        else
        {
            if (SelectedNode is IRemovableNode node)
            {
                node.HandleRemove();
            }
        }

        RefreshEntityTypeView();

        // Rejects mixed or protected selections. If the first selected item is an entity, any
        // element in the selection blocks the delete. Otherwise every item must be an element that
        // is not in a date-time dimension and that its item data allows removing at its FullPath.
        bool CheckIfSelectedElementsAreRemovable()
        {
            if (SelectedItems[0] is EntityNode)
            {
                foreach (TreeViewItem selectedItem in SelectedItems)
                {
                    if (selectedItem is ElementNode)
                    {
                        return false;
                    }
                }
            }
            else
            {
                foreach (TreeViewItem selectedItem in SelectedItems)
                {
                    if (selectedItem is EntityNode or EntityTypeNode)
                    {
                        return false;
                    }

                    if (selectedItem is not ElementNode node)
                    {
                        return false;
                    }
                    if (node.Action.ItemData is IDateTimeDimension)
                        return false;
                    if (!node.Action.ItemData.CanAddRemoveElement(node.FullPath))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    private IEnumerable<string> SelectedEntities()
    {
        foreach (TreeViewNode item in SelectedItems)
        {
            if (item is EntityNode)
            {
                yield return item.Key;
            }
        }
    }

    private IEnumerable<string> SelectedElements()
    {
        foreach (TreeViewNode item in SelectedItems)
        {
            if (item is ElementNode)
            {
                // The parent's key is prefixed so that elements with the same name in different
                // entities stay distinct.
                yield return item.ParentNode.Key + "." + item.Key;
            }
        }
    }

    /// <summary>
    /// Used after deletions. On top of the refresh, it drops the selection, whose nodes the rebuild
    /// replaced, and reapplies the saved expansion state.
    /// </summary>
    protected void RefreshEntityTypeView()
    {
        RefreshView();

        SelectedItems.Clear();

        Nodes.SetExpansionState(_savedExpansionState);
    }

    /// <summary>
    /// Opens the data viewer for the selected entity's table. Nothing happens when GetDbInfo finds
    /// no usable table.
    /// </summary>
    public void ShowTableData()
    {
        var dbInfo = GetDbInfo((EntityNode)SelectedNode);

        if (dbInfo is null)
        {
            return;
        }

        JaldaLinContext.Client.DataViewer.ShowTableData(dbInfo, dbInfo.TableInfo);
    }

    /// <summary>
    /// Returns null when the item data does not support viewing table data. The document's DbInfo
    /// is preferred over the item's own. An item with a layout puts a TableInfo built from that
    /// layout onto the result.
    /// </summary>
    protected DatabaseInfo GetDbInfo(EntityNode node)
    {
        if (node.Action.ItemData is not ISupportsViewTableDataAndSchema)
        {
            return null;
        }

        var hasDbInfo = node.Document as IHasDbInfo;
        var dbInfo    = hasDbInfo?.DbInfo ?? ((ISupportsViewTableDataAndSchema)node.Action.ItemData).DbInfo;

        if (node.Action.ItemData is IHasDbLayout iHasDbLayout)
        {
            dbInfo.TableInfo = new TableInfo(iHasDbLayout.TableInfo);
        }

        // A table name that is null or empty also yields null, so callers can treat null as "no
        // viewable table".
        return string.IsNullOrEmpty(dbInfo?.TableInfo?.Name) ? null : dbInfo;
    }

    /// <summary>
    /// Returns false when a refresh is already running or when no source is set (the tree is then
    /// cleared). Returns true when termination was requested (nothing is rebuilt) or after a
    /// rebuild.
    /// </summary>
    internal bool RefreshView()
    {
        if (_refreshing)
        {
            return false;
        }

        if (JaldaLinContext.TerminationRequested)
        {
            return true;
        }

        if (CurrentDataModelDocument == null && CurrentDbDataModel == null)
        {
            ClearTree();
            return false;
        }

        _refreshing = true;

        if (string.IsNullOrEmpty(FilterKeyword))
        {
            BuildTree();
        }
        else
        {
            // FilterTree is async void. Its node removal finishes before this call returns, but
            // its delayed expansion pass continues afterwards.
            FilterTree(FilterKeyword);
        }

        // Reapplies the expansion snapshot taken at the last expand or collapse, so the user's
        // open nodes survive the rebuild.
        Nodes.SetExpansionState(_savedExpansionState);

        _refreshing = false;

        return true;
    }

    public void ClearTree()
    {
        Items.Clear();
        SelectedItems?.Clear();
    }

    /// <summary>
    /// The steps depend on each other in order. The top node clears the items, the settings node is
    /// attached under it, entities are added under whichever exists, then settings children are
    /// added, top nodes are expanded, and the tree is sorted and scrolled.
    /// </summary>
    private void BuildTree()
    {
        if (CurrentDataModelDocument == null && CurrentDbDataModel == null)
        {
            return;
        }

        BuildTopNode();
        BuildSettingsNode();

        switch (NodesGroupBy)
        {
            case GroupBy.Alphabetical:
                BuildAlphabetically();
                break;
            case GroupBy.EntityType:
                BuildByEntityType?.Invoke(this, new EventArgs());
                break;
            case GroupBy.Schema:
                BuildBySchema?.Invoke(this, new EventArgs());
                break;
        }

        BuildSettingsNodeChildren();
        ExpandTopNodes();
        PostBuildTree();
        EnsureVisible();
    }

    public void EnsureVisible()
    {
        if (PrevNode != null)
        {
            PrevNode.BringIntoView();
        }
    }

    /// <summary>
    /// For a database model, every meta object becomes an entity node. For a document, only actions
    /// whose template type is not DataModelEntity are added. Each goes under GetEntityTopNode, or
    /// at the root when that returns null.
    /// </summary>
    protected virtual void BuildAlphabetically()
    {
        if (IsDbDataModel)
        {
            foreach (IDbMetaObject metaObject in CurrentDbDataModel.MetaObjects)
            {
                AddNodeToParent(GetEntityTopNode(), metaObject);
            }
        }
        else
        {
            foreach (FlowDocumentItemAction action in CurrentDataModelDocument.Actions)
            {
                if (action.TemplateType != FlowActionTemplateType.DataModelEntity)
                {
                    AddNodeToParent(GetEntityTopNode(), action);
                }
            }
        }
    }

    /// <summary>
    /// The settings node wins when enabled, then the top node. Null means entities are added
    /// directly to the root items.
    /// </summary>
    public BaseNode GetEntityTopNode()
    {
        if (SettingsNodeEnabled)
        {
            return _entitiesTopNode;
        }

        if (!TopNodeEnabled)
        {
            return null;
        }

        return TopTreeNode;
    }

    /// <summary>
    /// Expands only the container nodes that this build actually added.
    /// </summary>
    protected virtual void ExpandTopNodes()
    {
        if (TopNodeEnabled)
        {
            TopTreeNode.Expand();
        }

        if (SettingsNodeEnabled)
        {
            _entitiesTopNode.HandleExpand();
        }
    }

    /// <summary>
    /// Runs after all nodes exist: prune empty groups, sort, then notify HandleAfterBuild
    /// subscribers.
    /// </summary>
    private void PostBuildTree()
    {
        UpdateParentNode();
        Sort();
        HandleAfterBuild?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Recursively adds an ascending HeaderText sort description to the root collection and to
    /// every descendant's item collection.
    /// </summary>
    private void Sort(TreeViewItem treeViewItem = null)
    {
        var rootCollection = treeViewItem == null ? Items : treeViewItem.Items;

        rootCollection.SortDescriptions.Add(
            new SortDescription(nameof(TreeViewNode.HeaderText), ListSortDirection.Ascending));

        foreach (TreeViewItem item in rootCollection)
        {
            Sort(item);
        }
    }

    /// <summary>
    /// In EntityType mode only, this removes root-level group nodes that have no children. It
    /// removes one per loop pass and searches again until none is left. For example, a group
    /// holding no entities is dropped while populated groups stay.
    /// </summary>
    private void UpdateParentNode()
    {
        if (NodesGroupBy != GroupBy.EntityType)
        {
            return;
        }

        while (true)
        {
            var baseNode = Nodes.Cast<BaseNode>().FirstOrDefault(x => x?.Nodes.Count == 0);
            if (baseNode == null)
            {
                break;
            }

            Items.Remove(baseNode);
        }
    }

    /// <summary>
    /// The image list is rebuilt on every build, before the root items are cleared. The top node is
    /// named after the database model when one is set, otherwise after the document.
    /// </summary>
    private void BuildTopNode()
    {
        SetImages();
        Items.Clear();

        TopTreeNode = new TopNode(IsDbDataModel ? CurrentDbDataModel.Name : CurrentDataModelDocument.Name);

        if (TopNodeEnabled)
        {
            Items.Add(TopTreeNode);
        }
    }

    protected virtual void BuildSettingsNode()
    {
        // The entities node goes under the top node when both are enabled, otherwise straight into
        // the root items.
        SetupSettingsNode(ref _entitiesTopNode, EntityName, Localizable.Images.Entity);

        if (SettingsNodeEnabled)
        {
            var collection = TopNodeEnabled ? TopTreeNode.Items : Items;
            collection.Add(_entitiesTopNode);
        }
    }

    /// <summary>
    /// On the first call, creates the settings node. Later calls record its IsExpanded value in
    /// ExpandedState and clear its children, so the same instance is refilled. The ref parameter
    /// lets derived classes keep their own settings-node fields.
    /// </summary>
    protected void SetupSettingsNode(ref SettingsNode node, string name, string iconKey)
    {
        if (node == null)
        {
            node = new SettingsNode(name, iconKey);
        }
        else
        {
            SettingsFlagExpand(node);
        }
    }

    private void SettingsFlagExpand(SettingsNode node)
    {
        node.ExpandedState = node.IsExpanded;
        node.Items.Clear();
    }

    /// <summary>
    /// Hook for derived trees. It runs after the entities are built and before the top nodes are
    /// expanded.
    /// </summary>
    protected virtual void BuildSettingsNodeChildren()
    {
    }

    /// <summary>
    /// With SkipSystemDimensions set, entity tables whose dimension type is Date or Time are left
    /// out. A null parent puts the node at the root.
    /// </summary>
    public void AddNodeToParent(BaseNode parentNode, FlowDocumentItemAction action)
    {
        if (action.ItemData is DataModelItemDataEntityTable table && SkipSystemDimensions &&
            table.DimensionType is DimensionType.Date or DimensionType.Time)
        {
            return;
        }

        var newNode = new EntityNode(CurrentDataModelDocument, action);

        if (parentNode == null)
        {
            Items.Add(newNode);
        }
        else
        {
            newNode.IsSelected = false;
            parentNode.Items.Add(newNode);
        }

        // Raised after the node is already in the tree, with both the action and the new node.
        ElementsAdding?.Invoke(new DataModelBrowserTreeEventArgs(action, newNode));
    }

    /// <summary>
    /// Same as the document overload, but for database meta objects. Date and Time dimensions are
    /// skipped only when SkipSystemDimensions is set.
    /// </summary>
    public void AddNodeToParent(BaseNode parentNode, IDbMetaObject metaObject)
    {
        if (SkipSystemDimensions && metaObject.DimensionType is DimensionType.Date or DimensionType.Time)
        {
            return;
        }

        var newNode = new EntityNode(CurrentDbDataModel, metaObject);

        if (parentNode == null)
        {
            Items.Add(newNode);
        }
        else
        {
            newNode.IsSelected = false;
            parentNode.Items.Add(newNode);
        }

        ElementsAdding?.Invoke(new DataModelBrowserTreeEventArgs(metaObject, newNode));
    }

    public void SelectTreeNode(EntityNode entityNode)
    {
        entityNode.IsSelected = false;
    }

    /// <summary>
    /// Alphabetical mode adds under the entities container. EntityType mode first adds and expands
    /// the given group node if the root lacks it, then adds the entity under it. Schema mode adds
    /// nothing.
    /// </summary>
    public void AddToTree(FlowDocumentItemAction action, BaseNode entityNode)
    {
        if (NodesGroupBy == GroupBy.Alphabetical)
        {
            AddNodeToParent(GetEntityTopNode(), action);
        }
        else if (NodesGroupBy == GroupBy.EntityType)
        {
            if (!Nodes.Contains(entityNode))
            {
                Items.Add(entityNode);
                entityNode.Expand();
            }

            AddNodeToParent(entityNode, action);
        }
    }

    /// <summary>
    /// Stores the keyword. If a previous filter removed nodes, it rebuilds first so they return,
    /// then removes the nodes that do not match. With an empty keyword, every text contains it, so
    /// nothing is removed and IsFilterApplied becomes false.
    /// </summary>
    public async void FilterTree(string keyword)
    {
        FilterKeyword = keyword;

        if (IsFilterApplied)
        {
            BuildTree();
        }

        var treeNodes = FindNodeOnBaseTree(keyword, FilterType.DoesNotContain);
        RemoveNodes(treeNodes);

        ClearSavedExpansionState();
        // The root items are copied into a list before the delayed loop, so the awaits below
        // enumerate a fixed set.
        var collection = Items.Cast<TreeViewNode>().ToList();
        if (!IsFilterApplied)
        {
            return;
        }

        // Expands root nodes and their direct children one at a time, waiting 100 ms after each.
        // Callers regain control at the first delay.
        foreach (TreeViewNode treeViewItem in collection)
        {
            if (treeViewItem is not BaseNode item)
            {
                continue;
            }

            item.IsExpanded = true;
            await Task.Delay(100);
            var childCollection = item.Items.Cast<TreeViewNode>().ToList();
            foreach (TreeViewNode child in childCollection)
            {
                if (child is not BaseNode childItem)
                {
                    continue;
                }

                childItem.IsExpanded = true;
                await Task.Delay(100);
            }
        }
    }

    /// <summary>
    /// IsFilterApplied becomes true only when at least one node was passed in. In that case the
    /// whole tree is expanded to show the remaining matches.
    /// </summary>
    private void RemoveNodes(TreeViewNode[] nodesToBeRemoved)
    {
        foreach (TreeViewNode node in nodesToBeRemoved)
        {
            Items.Remove(node);
        }

        IsFilterApplied = nodesToBeRemoved.Length > 0;

        if (IsFilterApplied)
        {
            ExpandAll();
        }
    }

    /// <summary>
    /// Nodes are matched on the item's DisplayName. In EntityType mode the search is limited to the
    /// given group, and groups left empty are pruned. Schema mode removes nothing. Every mode
    /// clears the selection.
    /// </summary>
    public void RemoveFromTree(FlowDocumentItemAction action, BaseNode entityNode)
    {
        var item = action.ItemData;
        if (NodesGroupBy == GroupBy.Alphabetical)
        {
            if (TopNodeEnabled)
            {
                foreach (var node in FindNodeOnTree(TopTreeNode, item.DisplayName))
                {
                    TopTreeNode.Items.Remove(node);
                }
            }
            else
            {
                foreach (var node in FindNodeOnBaseTree(item.DisplayName, FilterType.Equals))
                {
                    Items.Remove(node);
                }
            }
        }
        else if (NodesGroupBy == GroupBy.EntityType)
        {
            var nodes = FindNodeOnTree(entityNode, item.DisplayName);

            if (nodes == null)
            {
                return;
            }

            foreach (var node in nodes)
            {
                entityNode.Items.Remove(node);
            }

            UpdateParentNode();
        }

        SelectedItems?.Clear();
    }

    /// <summary>
    /// The old node is found by the previous action's display name before the new action is added,
    /// so a renamed item is replaced rather than duplicated.
    /// </summary>
    public void UpdateOnTree(FlowDocumentItemAction beforeAction, FlowDocumentItemAction action, BaseNode entityNode)
    {
        RemoveFromTree(beforeAction, entityNode);
        AddToTree(action, entityNode);
    }

    /// <summary>
    /// Every node whose Text equals the old name gets the new HeaderText. More than one node can be
    /// updated.
    /// </summary>
    public void RenameOnTree(PropertyChange change)
    {
        foreach (var node in FindNodesWithName(change.NameBefore))
        {
            node.HeaderText = change.Name;
        }
    }

    private List<TreeViewNode> FindNodesWithName(string name)
    {
        var nodes = new List<TreeViewNode>();

        // In Alphabetical mode with the top node enabled, the search runs under the node that
        // holds the entities: the settings node when it is enabled, otherwise the top node.
        if (NodesGroupBy == GroupBy.Alphabetical)
        {
            nodes = TopNodeEnabled
                        ? FindNodeOnTree(GetEntityTopNode(), name).ToList()
                        : FindNodeOnBaseTree(name, FilterType.Equals).ToList();
        }
        else if (NodesGroupBy == GroupBy.EntityType)
        {
            // In EntityType mode, each group in TreeNodes is searched recursively. Schema mode
            // leaves the list empty.
            foreach (var node in TreeNodes)
            {
                var foundNodes = FindNodeOnTree(node, name);

                if (foundNodes != null)
                {
                    nodes.AddRange(foundNodes);
                }
            }
        }

        return nodes;
    }

    private TreeViewNode[] FindNodeOnTree(TreeViewNode treeNode, string name)
    {
        return FindNodeOnTreeRec(treeNode, name);
    }

    /// <summary>
    /// A depth-first search with exact, case-sensitive Text matching. A node is listed before its
    /// matching descendants. A null node yields an empty array.
    /// </summary>
    private TreeViewNode[] FindNodeOnTreeRec(TreeViewNode treeNode, string name)
    {
        var list = new List<TreeViewNode>();

        if (treeNode?.Nodes == null)
        {
            return list.ToArray();
        }

        foreach (var node in treeNode.Nodes)
        {
            if (node.Text == name)
            {
                list.Add(node);
            }

            list.AddRange(FindNodeOnTreeRec(node, name));
        }

        return list.ToArray();
    }

    /// <summary>
    /// Only root-level nodes are examined. Equals matches exactly, while Contains ignores case
    /// through ToLower. Any other filter type returns all root nodes unchanged.
    /// </summary>
    private TreeViewNode[] FindNodeOnBaseTree(string keyword, FilterType filter)
    {
        var nodes = Nodes.Cast<TreeViewNode>().ToArray();

        switch (filter)
        {
            case FilterType.Equals:
                nodes = Nodes.Cast<TreeViewNode>().Where(r => r.Text == keyword).ToArray();
                break;
            case FilterType.Contains:
                nodes = Nodes.Cast<TreeViewNode>()
                             .Where(r => r.Text.ToLower().Contains(keyword.ToLower())).ToArray();
                break;
            case FilterType.DoesNotContain:
                // DoesNotContain returns the nodes to remove. A child whose text lacks the keyword
                // is listed for removal. A root node stays if its own text contains the keyword or
                // any child matched.
                var nodesToBeRemove = new List<TreeViewNode>();
                foreach (var node in nodes)
                {
                    var isMatched = false;
                    var isElementNodeFound = false;
                    if (node is BaseNode baseNode)
                    {
                        foreach (var childNode in baseNode.Nodes)
                        {
                            // In EntityType mode, an entity's element nodes are checked first. If
                            // any element matches, the entity counts as a match without testing
                            // its own text. For example, with keyword "sale", element
                            // "SalesAmount" keeps its entity and group, while element "OrderId" is
                            // listed.
                            if (NodesGroupBy == GroupBy.EntityType
                                && childNode is BaseNode childNode1)
                            {
                                // Reset for each child, so one entity's matching element does not
                                // carry over to the next entity in the group.
                                isElementNodeFound = false;
                                foreach (var childnode2 in childNode1.Nodes)
                                {
                                    if (childnode2 is ElementNode elementNode)
                                    {
                                        CompareNode(keyword, elementNode, nodesToBeRemove, ref isElementNodeFound, false);
                                    }
                                }
                            }

                            if (childNode is BaseNode childBaseNode)
                            {
                                CompareNode(keyword, childBaseNode, nodesToBeRemove, ref isMatched, isElementNodeFound);
                            }
                        }
                    }

                    // isMatched is never reset between children, so one matching child is enough
                    // to keep its root node.
                    if (!node.Text.ToLower().Contains(keyword.ToLower()) && !isMatched)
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
    /// Sets isMatched when the child already matched or the node's text contains the keyword,
    /// ignoring case. Otherwise the node is added to the removal list. It never sets isMatched back
    /// to false.
    /// </summary>
    private static void CompareNode(string keyword, BaseNode node, List<TreeViewNode> nodesToBeRemove,
        ref bool isMatched,
        bool isChildMatched = false)
    {
        if (isChildMatched)
        {
            isMatched = true;
            return;
        }

        if (node.Text.ToLower().Contains(keyword.ToLower()))
        {
            isMatched = true;
        }
        else
        {
            nodesToBeRemove.Add(node);
        }
    }

    private void SetImages()
    {
        ImageList = CreateImageList();
    }

    /// <summary>
    /// Builds icons keyed by name: fixed data-model icons, one per DataType value, fixed key and
    /// setting icons, then one per flow task template available to a new DataModelDocument.
    /// </summary>
    private ImageListWPF CreateImageList()
    {
        var images = new ImageListWPF();
        images.Images.Add("DataModel", IconManager.GetImage("DataModel"));
        images.Images.Add("General", IconManager.GetImage("DataModelGeneral"));
        images.Images.Add("Fact", IconManager.GetImage("DataModelFact2"));
        images.Images.Add("Dimension", IconManager.GetImage("DataModelDimension"));
        images.Images.Add("Aggregate", IconManager.GetImage("DataModelAggregate"));
        images.Images.Add("DateDimension", IconManager.GetImage("DataModelDateDimension"));
        images.Images.Add("TimeDimension", IconManager.GetImage("DataModelTimeDimension"));

        foreach (DataType dataType in Enum.GetValues(typeof(DataType)))
        {
            try
            {
                // Dimension and Date look up their icon under the enum name. Every other data type
                // uses a "DataType" prefix.
                if (dataType is DataType.Dimension or DataType.Date)
                {
                    images.Images.Add(dataType.ToString(), IconManager.GetImage(dataType.ToString()));
                }
                else
                {
                    images.Images.Add(dataType.ToString(), IconManager.GetImage("DataType" + dataType));
                }
            }
            catch (Exception)
            {
                images.Images.Add(dataType.ToString(), IconManager.MissingIconImage);
            }
        }

        images.Images.Add("Entity", IconManager

             .GetImage("DataModelEntity"));

        images.Images.Add("SyncSettings", IconManager

             .GetImage("SyncSettings"));

        images.Images.Add("TransferNew16", IconManager

             .GetImage("TransferNew16"));

        images.Images.Add("Transformation", IconManager

             .GetImage("Rules16"));

        images.Images.Add("LoadSettings", IconManager
             .GetImage("ImportFromFixed16"));

        images.Images.Add("PrimaryKey", IconManager
             .GetImage("PrimaryKey"));

        images.Images.Add("ForeignKey", IconManager
             .GetImage("ForeignKey"));

        images.Images.Add("PrimaryAndForeignKey", IconManager
             .GetImage("PrimaryAndForeignKey"));

        images.Images.Add("Missing", IconManager
             .MissingIconImage);

        var loader = FlowTemplateLoader.Instance;
        var templates = loader.GetTasks(new DataModelDocument());

        foreach (IFlowActionTemplate activityTemplate in templates)
        {
            images.Images.Add(activityTemplate.Name, activityTemplate.Image);
        }

        return images;
    }

    /// <summary>
    /// With several nodes selected, no menu is built here. PopupMenuOpen subscribers decide what to
    /// show.
    /// </summary>
    protected override void ShowPopupMenu(IList<TreeViewItem> nodes)
    {
        PopupMenuOpen?.Invoke(new DataModelBrowserTreeEventArgs(nodes));
    }

    /// <summary>
    /// Entities get an entity menu for their action. Elements get an element menu only when their
    /// table is a DataModelItemDataEntityTable, and only for that one field. OnNodeClick is raised
    /// even when no menu results.
    /// </summary>
    protected override void ShowPopupMenu(TreeViewItem node)
    {
        PopupMenuBase popupMenu = null;

        if (node is EntityNode entityNode)
        {
            var entityPopup = new DataModelGeneralEntityPopupMenuBrowser();
            popupMenu = entityPopup.GetEntityPopupMenu(entityNode.Action);
        }
        else if (node is ElementNode elementNode)
        {
            var elementPopup = new DataModelGeneralElementPopupMenuBrowser();
            if (elementNode.Table is DataModelItemDataEntityTable dataModelItemDataEntityTable)
            {
                popupMenu = elementPopup.GetElementPopupMenu(dataModelItemDataEntityTable,
                    new List<IMetaElementWithKey>() { elementNode.Field });
            }
        }

        OnNodeClick?.Invoke();
        popupMenu?.Show(this);
    }

    /// <summary>
    /// A click first updates the current entity, then notifies OnNodeClick subscribers.
    /// </summary>
    protected override void HandleNodeClick(TreeViewNode node)
    {
        SetEntity(node);
        OnNodeClick?.Invoke();
    }

    /// <summary>
    /// With a null node and a non-empty tree, the first root node is selected and always reported.
    /// Otherwise an element reports its parent entity's text. If that equals PrevNode's text,
    /// nothing is raised, so clicking fields within one entity sends no repeat events.
    /// </summary>
    public void SetEntity(TreeViewNode node)
    {
        string nodeName;

        if (node == null && Nodes.Count > 0)
        {
            node = Nodes[0];
            nodeName = node.Text;
            node.IsSelected = true;
        }
        else
        {
            nodeName = node is ElementNode ? node.ParentNode.Text : node?.Text;
            if (PrevNode != null && string.Equals(PrevNode.Text, nodeName))
            {
                return;
            }
        }

        // Elements are stored as their parent so that later clicks compare at entity level.
        PrevNode = node is ElementNode ? node.ParentNode : node;

        EntitySelectionChanged?.Invoke(new DataModelBrowserTreeEventArgs(nodeName));
    }

    private void treeView1_AfterExpand(object sender, EventArgs e)
    {
        // Taken after every expansion, so refreshes restore the latest layout the user opened.
        _savedExpansionState = Nodes.GetExpansionState();

        HandleAfterExpand?.Invoke(this, new EventArgs());
    }

    public void LoadExistingTreeState()
    {
        foreach (var node in Nodes)
        {
            LoadTreeState(node);
        }
    }

    /// <summary>
    /// Clears the previous state first, then saves from each root node.
    /// </summary>
    public void SaveExistingTreeState()
    {
        ClearTreeState();

        foreach (var node in Nodes)
        {
            SaveTreeState(node, true);
        }
    }

    private void treeView1_AfterCollapse(object sender, EventArgs e)
    {
        // Collapses update the same snapshot, so collapsed nodes stay collapsed after a refresh.
        _savedExpansionState = Nodes.GetExpansionState();
    }
}
