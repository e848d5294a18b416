/*
 * Shows the lineage (the items an item depends on) and the impact (the items that depend on it) of
 * a document, action or element as a tree. Setting ItemPath loads an unfiltered graph from a
 * LineageController and drops the cached filtered graph; each filter property then rebuilds the
 * tree at once. The number of '||'-separated segments in ItemPath selects the mode, and the mode
 * decides the kind of root node. Every item node adds Lineage and Impact groups whose entries it
 * looks up in FilteredGraph through the delegate passed to it. Enter, F12 and double-click send
 * the selected item node to popup commands.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
    public class LineageImpactTreeWPF : TreeViewWPF
    {
        public LineageImpactTreeWPF()
		{
            // Expanded and Collapsed are routed events of TreeViewItem, so they bubble up here
            // from any child item.
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(treeView1_BeforeExpand));
            AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(treeView1_BeforeCollapse));

            MouseDown += treeView1_MouseDown;
            KeyDown += LineageImpactTree_KeyDown;
            MouseDoubleClick += LineageImpactTree_NodeMouseDoubleClick;
            // Renaming is blocked: the handler below cancels every label edit.
            BeforeRenameEdit += LineageImpactTree_BeforeLabelEdit;
        }

        private void LineageImpactTree_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
        {
            e.CancelEdit = true;
        }

        private async void LineageImpactTree_NodeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            await GoToSelectedNodeAsync();
        }

        /// <summary>
        /// Only acts when a node is selected. Enter opens the item, F12 appends its lineage under
        /// the selection, and all other keys are ignored.
        /// </summary>
        private async void LineageImpactTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (SelectedNode != null)
            {
                switch (e.Key)
                {
                    case Key.Enter:
                        await GoToSelectedNodeAsync();
                        break;
                    case Key.F12:
                        await CreateLineageImpactAppendAsync();
                        break;
                }
            }
        }

        /// <summary>
        /// Action and element nodes derive from LineageImpactItemTreeNode, so they pass this check
        /// too. The command gets the node's Name, which holds the raw '||' path and not the shown
        /// text.
        /// </summary>
        private async Task GoToSelectedNodeAsync()
        {
            if (SelectedNode is not LineageImpactItemTreeNode)
                return;

            var command = new LineageImpactBrowserCommandGoToItem();
            command.ItemPath = ((LineageImpactItemTreeNode)SelectedNode).Name;
            command.ContextControl = this;
            // The command may be async or sync, and it is awaited only in the async case.
            if (command.IsAsync)
                await command.RunPopupCommandAsync();
            else
                command.RunPopupCommand();
        }

        /// <summary>
        /// Same flow as GoToSelectedNodeAsync, but it runs the append command, which shows the
        /// lineage of the selected item.
        /// </summary>
        private async Task CreateLineageImpactAppendAsync()
        {
            if (SelectedNode is not LineageImpactItemTreeNode)
                return;
            var command = new LineageImpactBrowserCommandShowLineageAppend();
            command.ItemPath = ((LineageImpactItemTreeNode)SelectedNode).Name;
            command.ContextControl = this;
            if (command.IsAsync)
                await command.RunPopupCommandAsync();
            else
                command.RunPopupCommand();
        }

        /// <summary>
        /// Acts on SelectedNode and not on the node that raised the event. When _preventExpand is
        /// set, the expansion is undone; the flag is cleared after every handled expand.
        /// </summary>
        private void treeView1_BeforeExpand(object sender, RoutedEventArgs e)
        {
            if (SelectedNode is not LineageImpactItemTreeNode)
                return;
            if (_preventExpand)
                SelectedNode.IsExpanded = false;
            _preventExpand = false;
        }

        private void treeView1_BeforeCollapse(object sender, RoutedEventArgs e)
        {
            if (SelectedNode is not LineageImpactItemTreeNode)
				return;
            // Sets IsExpanded back to true when _preventExpand is set, so the collapse is
            // reversed; the flag is then cleared.
            SelectedNode.IsExpanded = _preventExpand;
            _preventExpand = false;
        }

        /// <summary>
        /// Records the time of each mouse down on an item node in _lastMouseDown.
        /// </summary>
        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (SelectedNode is not LineageImpactItemTreeNode)
                return;

            double DblClickMiliseconds = DateTime.Now.Subtract(_lastMouseDown).TotalMilliseconds;
            _lastMouseDown = DateTime.Now;
        }

        string _ItemPath;
        /// <summary>
        /// The setter does not rebuild the tree; CreateLineageImpact must be called afterwards to
        /// show the new item.
        /// </summary>
        public string ItemPath
        {
            get => _ItemPath;
            set
            {
                _ItemPath = value;
                _FilteredGraph = null;
                SetLineageGraph(value);
            }
        }

        /// <summary>
        /// Unfiltered graph for the current ItemPath; FilteredGraph is derived from it.
        /// </summary>
        LineageGraph Graph;
        private LineageController LineageController;
        LineageImpactItemTreeNode _MainNode;

        bool _HideAllTransformations;
        bool _HideContextAndSingleton;
        bool _HideSetTransformations;
        bool _ConsolidateDataSources;
        bool _preventExpand = false;
        /// <summary>
        /// Remembers the last append mode, so that the filter setters rebuild the tree in that same
        /// mode.
        /// </summary>
        bool _Append;

        /// <summary>
        /// Each filter setter clears the cache before it stores the value and rebuilds, so the
        /// rebuild reads a graph filtered with the new setting.
        /// </summary>
        public bool HideSetTransformations
        {
            get => _HideSetTransformations;
            set
            {
                _FilteredGraph = null;
                _HideSetTransformations = value;
                CreateLineageImpact(_Append);
            }
        }
        public bool HideAllTransformations
        {
            get => _HideAllTransformations;
            set
            {
                _FilteredGraph = null;
                _HideAllTransformations = value;
                CreateLineageImpact(_Append);
            }
        }
        public bool HideContextAndSingleton
        {
            get => _HideContextAndSingleton;
            set
            {
                _FilteredGraph = null;
                _HideContextAndSingleton = value;
                CreateLineageImpact(_Append);
            }
        }
        public bool ConsolidateDataSources
        {
            get => _ConsolidateDataSources;
            set
            {
                _FilteredGraph = null;
                _ConsolidateDataSources = value;
                CreateLineageImpact(_Append);
            }
        }

        /// <summary>
        /// ItemPath must be set, or Split throws. Empty segments are dropped: "Doc||Act" has 2
        /// segments and gives Action, and "A||||B" also has 2 segments; four or more segments give
        /// Invalid.
        /// </summary>
        public LineageMode Mode
        {
            get
            {
                var paths = ItemPath.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);
                switch (paths.Length)
                {
                    case 1:
                        return LineageMode.Document;
                    case 2:
                        return LineageMode.Action;
                    case 3:
                        return LineageMode.Element;
                    default:
                        return LineageMode.Invalid;
                }
            }
        }


        readonly string[] _Splitter = new string[] { "||" };
        private DateTime _lastMouseDown = DateTime.Now;

        LineageGraph _FilteredGraph;
        /// <summary>
        /// Built lazily from Graph and cached until a filter setter or setting ItemPath clears it.
        /// </summary>
        public LineageGraph FilteredGraph
        {
            get
            {
                if (_FilteredGraph == null)
                {
                    _FilteredGraph = GetGraph();
                }
                return _FilteredGraph;
            }
            set => _FilteredGraph = value;
        }

        /// <summary>
        /// Filters only in Document and Action mode, and only when at least one flag is set.
        /// Element mode, or no flags set, returns Graph itself; for example, Element mode with
        /// ConsolidateDataSources true still returns Graph.
        /// </summary>
        private LineageGraph GetGraph()
        {
            switch (Mode)
            {
                case LineageMode.Document:
                case LineageMode.Action:

                    if (HideAllTransformations || HideContextAndSingleton || HideSetTransformations || ConsolidateDataSources)
                    {
                        var filter = new LineageFilter()
                        {
                            ConsolidateDataSources = ConsolidateDataSources,
                            HideAllTransformations = HideAllTransformations,
                            HideContext = HideContextAndSingleton,
                            HideSetTransformations = HideSetTransformations
                        };
                        return Graph.FilterGraph(filter);
                    }

                    break;
            }
            return Graph;
        }

        /// <summary>
        /// The controller is created on first use and reused for every later path.
        /// </summary>
        private void SetLineageGraph(string value)
        {
            if (this.LineageController == null)
            {
                this.LineageController = new LineageController();
            }
            this.Graph = this.LineageController.GetGraph(value);
        }

        /// <summary>
        /// A rebuild that does not append clears all items and sets a new image list. Append keeps
        /// the current tree and grows it under the selected node.
        /// </summary>
        public void CreateLineageImpact(bool append)
        {
            _Append = append;
            if(!_Append)
            {
                Items.Clear();
                SetImages();
            }
            CreateNodes();
        }

        /// <summary>
        /// In append mode the selected item node becomes the main node, and nothing happens if no
        /// item node is selected. Otherwise the mode picks the root builder, and an invalid path
        /// throws TransferException with ItemPath in the message.
        /// </summary>
        private void CreateNodes()
        {
            if (_Append)
            {
                if (SelectedNode is not LineageImpactItemTreeNode)
                    return;
                _MainNode = (LineageImpactItemTreeNode)SelectedNode;
            }
            else
            {
                switch (Mode)
                {
                    case LineageMode.Document:
                        ShowDocumentLieage();
                        break;
                    case LineageMode.Action:
                        ShowActionLineage();
                        break;
                    case LineageMode.Element:
                        ShowElementLineage();
                        break;
                    default:
                        throw new TransferException(string.Format(Messages.InvalidItemPathForLineageP0.Text, ItemPath), null);
                }
            }
            // Lineage is built before Impact, so the Lineage group comes before the Impact group
            // among the root's children.
            if (_MainNode != null)
            {
                _MainNode.CreateLineage();
                _MainNode.CreateImpact();
                _MainNode.Expand();
            }
        }

        /// <summary>
        /// The document is looked up in the filtered graph by the full ItemPath.
        /// </summary>
        private void ShowDocumentLieage()
        {
            var docItem = FilteredGraph.Documents[ItemPath];
            _MainNode = new LineageImpactItemTreeNode(docItem, ImageList, GetDocument);
            Items.Add(_MainNode);
        }

        /// <summary>
        /// Uses the path itself when the filtered graph holds it. Otherwise the action is taken
        /// from the unfiltered Graph, and nothing is added if Graph lacks it too. A DataflowAction
        /// document gets its root from the unfiltered action directly.
        /// </summary>
        private void ShowActionLineage()
        {
            string actionItemPath;
            if (FilteredGraph.DocumentActions.Contains(ItemPath)) actionItemPath = ItemPath;
            else
            {
                if (!Graph.DocumentActions.Contains(ItemPath)) return;
                var oringinalAction = Graph.DocumentActions[ItemPath];
                if (oringinalAction.DocumentName.GetFileType() == FileType.DataflowAction)
                {
                    _MainNode = new LineageImpactActionTreeNode(oringinalAction, ImageList, GetAction);
                    Items.Add(_MainNode);
                    return;
                }

                // When consolidating, an action with data source "Sales" maps to "Consolidated
                // Data Source||Sales".
                actionItemPath = ConsolidateDataSources && !string.IsNullOrEmpty(oringinalAction.LineageDataSource)
                    ? "Consolidated Data Source||" + oringinalAction.LineageDataSource
                    : ItemPath;
            }
            // If filters still hide the resolved path, the user is told to remove filters and no
            // root is added.
            if(!FilteredGraph.DocumentActions.Contains(actionItemPath))
            {
                InfoBoxWPF.ShowMessage(
                    $"{string.Format(Messages.TheFiltersAppliedPreventsShowingTheItemP0InTheDiagram_RemoveFiltersToRevealThisItem.Text, ItemPath)}");
                return;
            }

            var lineageAction = FilteredGraph.DocumentActions[actionItemPath];
            _MainNode = new LineageImpactActionTreeNode(lineageAction, ImageList, GetAction);
            Items.Add(_MainNode);
        }

        /// <summary>
        /// Unless FilteredGraph was assigned through its setter, Element mode leaves it equal to
        /// Graph (see GetGraph). When consolidating, the element path is added to the data source
        /// key, for example "Consolidated Data Source||Sales||Amount".
        /// </summary>
        private void ShowElementLineage()
        {
            string elementItemPath = ItemPath;
            if (FilteredGraph.Elements.Contains(ItemPath))
            {
                elementItemPath = ItemPath;
            }
            else
            {
                var elem = Graph.Elements[ItemPath];
                var action = Graph.DocumentActions[elem.PathUptoAction];
                elementItemPath = ConsolidateDataSources && !string.IsNullOrEmpty(action.LineageDataSource)
                        ? "Consolidated Data Source||" + action.LineageDataSource + "||" + elem.ElementPath
                        : ItemPath;
            }

            var indexedItem = FilteredGraph.Elements[elementItemPath];
            _MainNode = new LineageImpactElementTreeNode(indexedItem, ImageList, GetElement);
            Items.Add(_MainNode);
        }

        /// <summary>
        /// These lookups are the delegates given to the nodes, so every Lineage and Impact entry is
        /// resolved against FilteredGraph as it stands when that group is built.
        /// </summary>
        private LineageItem GetDocument(string path)
        {
            return FilteredGraph.Documents[path];
        }

        private LineageItem GetAction(string path)
        {
            return FilteredGraph.DocumentActions[path];
        }

        private LineageItem GetElement(string path)
        {
            return FilteredGraph.Elements[path];
        }

        /// <summary>
        /// A fresh image list for each rebuild that does not append; nodes check it for existing
        /// keys before loading icons.
        /// </summary>
        private void SetImages()
        {
            var imageList = new ImageListWPF();
            this.ImageList = imageList;
        }

        /// <summary>
        /// Lineage and Impact group nodes are not item nodes, so for them popupMenu stays null and
        /// no menu appears.
        /// </summary>
        protected override void ShowPopupMenu(TreeViewItem node)
        {
            PopupMenuBase popupMenu = null;
            if (node is LineageImpactItemTreeNode)
                popupMenu = new LineageImpactBrowserToolbarBuilder().BuildLineageImpactBrowserItemMenu(((LineageImpactItemTreeNode)node).ItemName);
            else if(node is LineageImpactActionTreeNode)
                popupMenu = new LineageImpactBrowserToolbarBuilder().BuildLineageImpactBrowserItemMenu(((LineageImpactActionTreeNode)node).ItemName);
            else if (node is LineageImpactElementTreeNode)
                popupMenu = new LineageImpactBrowserToolbarBuilder().BuildLineageImpactBrowserItemMenu(((LineageImpactElementTreeNode)node).ItemName);

            popupMenu?.Show(this);
        }
    }
    
    /// <summary>
    /// Shows the path with '||' replaced by a backslash ("Doc||Act" shows as "Doc\Act") and keeps
    /// the raw path in Name for lookups.
    /// </summary>
    public class LineageImpactBaseTreeNode : TreeViewNode
    {
        readonly string[] _Splitter = new string[] { "||" };

        public LineageImpactBaseTreeNode(string text) : base(FormatName(text))
        {
            this.Name = text;
        }

        public static string FormatName(string name)
        {
            return name.Replace("||", "\\");
        }
    }

    /// <summary>
    /// Wraps one LineageItem; its Lineage and Impact children are added only when CreateLineage and
    /// CreateImpact are called.
    /// </summary>
    public class LineageImpactItemTreeNode : LineageImpactBaseTreeNode
    {
        private LineageItem _Item;
        LineageImpactBaseTreeNode _LineageNode;
        LineageImpactBaseTreeNode _ImpactNode;
        protected ImageListWPF _ImageList;
        GetLineageItemDelegate _GetItemDelegate;

        public string ItemName
        {
            get { return _Item.Name; }
        }

        public LineageImpactItemTreeNode(LineageItem item, ImageListWPF imageList, GetLineageItemDelegate getItemDelegate)
            : base(item.Name)
        {
            _Item = item;
            _ImageList = imageList;
            _GetItemDelegate = getItemDelegate;
            AddIcon();
            this.Expand();
            // The image key is the item name, which is the same key AddIcon checks.
            this.ImageKey = _Item.Name;
        }

        /// <summary>
        /// Returns early when the image list already holds the item's name. Otherwise it loads the
        /// action template of an action; for an element it first looks up the owning action, by
        /// document and action, in LineageManager's graph.
        /// </summary>
        private void AddIcon()
        {
            if (_ImageList.Images.ContainsKey(_Item.Name)) return;
            if (_Item is LineageAction lineageAction)
            {
                FlowTemplateLoader.Instance.Get(lineageAction.ActionTemplateName);
            }
            else if (_Item is LineageElement lineageElement)
            {
                var action = LineageManager.Instance.GetGraph(false).DocumentActions.Get(lineageElement.Document, lineageElement.Action);
                FlowTemplateLoader.Instance.Get(action.ActionTemplateName);
            }
        }

        /// <summary>
        /// Adds no group when there are no dependencies. Each dependency path is resolved through
        /// the delegate, and the group is then expanded.
        /// </summary>
        public void CreateLineage()
        {
            if (_Item.DependsOn.Count == 0) return;
            _LineageNode = new LineageImpactBaseTreeNode(Strings.Lineage);
            _LineageNode.ImageKey = Strings.Lineage;
            Items.Add(_LineageNode);
            foreach (var itemPath in _Item.DependsOn)
            {
                var node = CreateItemFromDelegate(itemPath.ToString());
                _LineageNode.Add(node);
            }
            _LineageNode.Expand();
        }

        /// <summary>
        /// Mirrors CreateLineage, but uses Dependents and an Impact group.
        /// </summary>
        public void CreateImpact()
        {
            if (_Item.Dependents.Count == 0) return;

            _ImpactNode = new LineageImpactBaseTreeNode(Strings.Impact);
            _ImpactNode.ImageKey = Strings.Impact;
            Items.Add(_ImpactNode);
            foreach (var itemPath in _Item.Dependents)
            {
                var node = CreateItemFromDelegate(itemPath.ToString());
                _ImpactNode.Add(node);
            }
            _ImpactNode.Expand();
        }

        /// <summary>
        /// Picks the most specific node type for the resolved item; items that are neither actions
        /// nor elements, such as documents, get a plain item node.
        /// </summary>
        private LineageImpactItemTreeNode CreateItemFromDelegate(string path)
        {
            LineageItem item = _GetItemDelegate.Invoke(path);
            if (item is LineageAction action)
                return new LineageImpactActionTreeNode(action, _ImageList, _GetItemDelegate);
            if (item is LineageElement element)
                return new LineageImpactElementTreeNode(element, _ImageList, _GetItemDelegate);
            return new LineageImpactItemTreeNode(item, _ImageList, _GetItemDelegate);
        }

        /// <summary>
        /// Takes the raw '||' path of an item and returns it from the graph that the tree supplied.
        /// </summary>
        public delegate LineageItem GetLineageItemDelegate(string indexer);
    }

    /// <summary>
    /// Action root or child node; it keeps the item typed as LineageAction.
    /// </summary>
    public class LineageImpactActionTreeNode : LineageImpactItemTreeNode
    {
        private LineageAction Action;

        public LineageImpactActionTreeNode(LineageAction action, ImageListWPF imageList, GetLineageItemDelegate getItemDelegate)
            :base(action, imageList, getItemDelegate)
        {
            this.Action = action;
        }
    }

    /// <summary>
    /// Element root or child node; it keeps the item typed as LineageElement.
    /// </summary>
    public class LineageImpactElementTreeNode : LineageImpactItemTreeNode
    {
        LineageElement Element;

        public LineageImpactElementTreeNode(LineageElement element, ImageListWPF imageList, GetLineageItemDelegate getItemDelegate)
            :base(element, imageList, getItemDelegate)
        {
            this.Element = element;
        }
    }
}
