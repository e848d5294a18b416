/*
 * Shows the lineage and impact of one item path as a tree. Setting ItemPath loads an unfiltered
 * graph from a LineageController. CreateLineageImpact then adds a root node for the document,
 * action or element that the path names, and asks that node to create its lineage and impact
 * children. The four filter flags each clear the cached filtered graph and rebuild, so
 * FilteredGraph is worked out again from Graph on its next read. ItemPath must be set before
 * CreateLineageImpact or any flag setter runs. Return and double-click run a go-to command for the
 * selected node, and F12 runs an append command.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class LineageImpactTree : TreeViewBase
    {
        #region Private fields
        /// <summary>
        /// Separator for path segments. Mode counts the non-empty segments, so "Doc||Act" has two
        /// segments and means an action.
        /// </summary>
        private readonly string[] _Splitter = { "||" };

        private string _ItemPath;

        /// <summary>
        /// Unfiltered graph for the current ItemPath. The Show methods fall back to it when an item
        /// is missing from the filtered graph.
        /// </summary>
        private LineageGraph Graph;

        /// <summary>
        /// Created on the first SetLineageGraph call and reused after that.
        /// </summary>
        private LineageController LineageController;

        /// <summary>
        /// Root that CreateNodes fills with lineage and impact children. In append mode it is the
        /// selected node; otherwise it is a newly added top-level node.
        /// </summary>
        private LineageImpactItemTreeNode _MainNode;

        private bool _HideAllTransformations;

        private bool _HideContextAndSingleton;

        private bool _HideSetTransformations;

        private bool _ConsolidateDataSources;

        /// <summary>
        /// Set when a mouse-down comes within the system double-click time of the previous one. The
        /// next expand or collapse is then cancelled and the flag is cleared.
        /// </summary>
        private bool _preventExpand = false;

        /// <summary>
        /// The last value passed to CreateLineageImpact, so the flag setters rebuild in the same
        /// mode.
        /// </summary>
        private bool _Append;

        /// <summary>
        /// Cache behind FilteredGraph; null means it must be rebuilt from Graph.
        /// </summary>
        private LineageGraph _FilteredGraph = null;
        #endregion

        #region Public related Properities
        /// <summary>
        /// The setter only loads the graph; nodes appear only after CreateLineageImpact is called.
        /// </summary>
        public string ItemPath
        {
            get { return _ItemPath; }
            set
            {
                _ItemPath = value;
                SetLineageGraph(value);
            }
        }

        public bool HideSetTransformations
        {
            get { return _HideSetTransformations; }
            set
            {
                // The cache is dropped before the rebuild so that the rebuild reads a graph
                // filtered with the new value; the other three flag setters follow the same order.
                _FilteredGraph = null;
                _HideSetTransformations = value;
                CreateLineageImpact(_Append);
            }
        }

        public bool HideAllTransformations
        {
            get { return _HideAllTransformations; }
            set
            {
                _FilteredGraph = null;
                _HideAllTransformations = value;
                CreateLineageImpact(_Append);
            }
        }

        public bool HideContextAndSingleton
        {
            get { return _HideContextAndSingleton; }
            set
            {
                _FilteredGraph = null;
                _HideContextAndSingleton = value;
                CreateLineageImpact(_Append);
            }
        }

        public bool ConsolidateDataSources
        {
            get { return _ConsolidateDataSources; }
            set
            {
                _FilteredGraph = null;
                _ConsolidateDataSources = value;
                CreateLineageImpact(_Append);
            }
        }

        /// <summary>
        /// For example, "A||B||C" splits into three segments and gives Element. Empty segments are
        /// dropped, and zero segments or more than three give Invalid. ItemPath must not be null
        /// here.
        /// </summary>
        public LineageMode Mode
        {
            get
            {
                var path = ItemPath.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);
                switch (path.Length)
                {
                    case 1:
                        return LineageMode.Document;
                    case 2:
                        return LineageMode.Action;
                    case 3:
                        return LineageMode.Element;
                }

                return LineageMode.Invalid;
            }
        }

        public LineageGraph FilteredGraph
        {
            get
            {
                // Lazily built, so several flag changes in a row cost one filter pass, made on the
                // first read after them.
                if (_FilteredGraph == null)
                    _FilteredGraph = GetGraph();
                return _FilteredGraph;
            }

            set
            {
                _FilteredGraph = value;
            }
        }

        /// <summary>
        /// Filtering applies only in Document and Action modes and only when at least one flag is
        /// set. Element mode and the case with no flags return Graph itself.
        /// </summary>
        private LineageGraph GetGraph()
        {
            if (Mode == LineageMode.Action || Mode == LineageMode.Document)
            {
                if (HideAllTransformations || HideContextAndSingleton || HideSetTransformations || ConsolidateDataSources)
                    return Graph.FilterGraph(new LineageFilter
                    {
                        ConsolidateDataSources = ConsolidateDataSources,
                        HideAllTransformations = HideAllTransformations,
                        HideContext = HideContextAndSingleton,
                        HideSetTransformations = HideSetTransformations
                    });
            }

            return Graph;
        }
        #endregion

        #region  Contructors

        /// <summary>
        /// Label editing is turned off by the property and is also cancelled in BeforeLabelEdit.
        /// </summary>
        public LineageImpactTree()
        {
            InitializeComponent();
            BeforeExpand += treeView1_BeforeExpand;
            MouseDown += treeView1_MouseDown;
            BeforeCollapse += treeView1_BeforeCollapse;
            KeyDown += LineageImpactTree_KeyDown;
            NodeMouseDoubleClick += LineageImpactTree_NodeMouseDoubleClick;
            LabelEdit = false;
            BeforeLabelEdit += LineageImpactTree_BeforeLabelEdit;
        }
        #endregion

        #region GUI Related methods

        private void LineageImpactTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.CancelEdit = true;
        }

        private async void LineageImpactTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            await GoToSelectedNodeAsync();
        }

        private async void LineageImpactTree_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys do anything only while a node is selected; keys other than Return and F12 are
            // ignored.
            if (SelectedNode != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        await GoToSelectedNodeAsync();
                        break;

                    case Keys.F12:
                        await CreateLineageImpactAppendAsync();
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the selection is an item node. The node's Name is passed as the item
        /// path, and the command runs asynchronously or synchronously according to its IsAsync
        /// flag.
        /// </summary>
        private async Task GoToSelectedNodeAsync()
        {
            if (!(SelectedNode is LineageImpactItemTreeNode)) return;

            var commandGotoItem = new LineageImpactBrowserCommandGoToItem();
            commandGotoItem.ItemPath = ((LineageImpactItemTreeNode)SelectedNode).Name;
            commandGotoItem.ContextControl = this;

            if (commandGotoItem.IsAsync) await commandGotoItem.RunPopupCommandAsync();
            else commandGotoItem.RunPopupCommand();
        }

        /// <summary>
        /// Same pattern as the go-to command, but it runs the append command, which can add lineage
        /// under the selected node.
        /// </summary>
        private async Task CreateLineageImpactAppendAsync()
        {
            if (!(SelectedNode is LineageImpactItemTreeNode)) return;

            var commandAppend = new LineageImpactBrowserCommandShowLineageAppend();
            commandAppend.ItemPath = ((LineageImpactItemTreeNode)SelectedNode).Name;
            commandAppend.ContextControl = this;

            if (commandAppend.IsAsync) await commandAppend.RunPopupCommandAsync();
            else commandAppend.RunPopupCommand();
        }
        #endregion

        #region Local Fields and Methods

        /// <summary>
        /// Time of the previous counted mouse-down; it starts at construction.
        /// </summary>
        private DateTime _lastMouseDown = DateTime.Now;

        /// <summary>
        /// The check is on the selected node, not on the node being expanded. Clearing the flag
        /// means only one expand is suppressed per fast click.
        /// </summary>
        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (!(SelectedNode is LineageImpactItemTreeNode)) return;

            e.Cancel = _preventExpand;
            _preventExpand = false;
        }

        private void treeView1_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (!(SelectedNode is LineageImpactItemTreeNode)) return;

            e.Cancel = _preventExpand;
            _preventExpand = false;
        }

        /// <summary>
        /// Example: with a 500 ms double-click time, a mouse-down 300 ms after the last one cancels
        /// the next expand or collapse, and one 600 ms later does not. Clicks made while no item
        /// node is selected do not update the timestamp.
        /// </summary>
        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (!(SelectedNode is LineageImpactItemTreeNode)) return;

            var time = (int)DateTime.Now.Subtract(_lastMouseDown).TotalMilliseconds;
            _preventExpand = time < SystemInformation.DoubleClickTime;

            _lastMouseDown = DateTime.Now;
        }

        private void SetLineageGraph(string value)
        {
            if (LineageController == null)
            {
                LineageController = new LineageController();
            }

            // The new graph replaces the old one, and the cache is cleared so that filters apply
            // to the new graph.
            Graph = LineageController.GetGraph(value);
            _FilteredGraph = null;
        }

        /// <summary>
        /// When append is false, all nodes are cleared and the ImageList is replaced before a root
        /// is built for ItemPath. When append is true, existing nodes stay and the selected item
        /// node is extended.
        /// </summary>
        public void CreateLineageImpact(bool append)
        {
            _Append = append;

            if (!_Append)
            {
                Nodes.Clear();
                SetImages();
            }

            CreateNodes();
        }

        private void CreateNodes()
        {
            // In append mode, a selection that is not an item node stops the whole build.
            if (_Append)
            {
                if (!(SelectedNode is LineageImpactItemTreeNode)) return;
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
                        // Reached when ItemPath has zero or more than three segments; the message
                        // includes the path.
                        throw new TransferException(
                            string.Format(Localizable.Messages.InvalidItemPathForLineageP0.Text, ItemPath));
                }
            }

            // Expands after both child sets exist, so the user sees lineage and impact together.
            if (_MainNode != null)
            {
                _MainNode.CreateLineage();
                _MainNode.CreateImpact();
                _MainNode.Expand();
            }
        }

        private void ShowDocumentLieage()
        {
            LineageItem node = null;
            // Looks the document up in the filtered graph under the full path.
            node = FilteredGraph.Documents[ItemPath];

            _MainNode = new LineageImpactItemTreeNode(node, ImageList, GetDocument);
            Nodes.Add(_MainNode);
        }

        private void ShowActionLineage()
        {
            string path;

            // A key found in the filtered graph is used as is. Otherwise the action is looked up
            // in the raw graph to find the key it was filtered into.
            if (FilteredGraph.DocumentActions.Contains(ItemPath))
                path = ItemPath;
            else if (Graph.DocumentActions.Contains(ItemPath))
            {
                var action = Graph.DocumentActions[ItemPath];
                // Actions of mapping documents are shown from the unfiltered graph and skip the
                // filtered lookup entirely.
                if (action.DocumentName.GetFileType() == Enumerations.FileType.Mapping)
                {
                    _MainNode = new LineageImpactActionTreeNode(action, ImageList, GetAction);
                    Nodes.Add(_MainNode);
                    return;
                }

                // Example: with ConsolidateDataSources set and a LineageDataSource of "Sales", the
                // key becomes "Consolidated Data Source||Sales". An action missing from both
                // graphs shows nothing.
                path = ConsolidateDataSources && !string.IsNullOrEmpty(action.LineageDataSource) ?
                        "Consolidated Data Source" + "||" + action.LineageDataSource : ItemPath;
            }
            else return;

            // The item exists but the current filters removed it, so the user is told and no node
            // is added.
            if (!FilteredGraph.DocumentActions.Contains(path))
            {
                InfoBox.ShowMessage(string.Format(Localizable.Messages.TheFiltersAppliedPreventsShowingTheItemP0InTheDiagram_RemoveFiltersToRevealThisItem.Text, ItemPath));
                return;
            }

            var node = FilteredGraph.DocumentActions[path];
            _MainNode = new LineageImpactActionTreeNode(node, ImageList, GetAction);
            Nodes.Add(_MainNode);
        }

        private void ShowElementLineage()
        {
            var path = ItemPath;
            if (FilteredGraph.Elements.Contains(ItemPath))
                path = ItemPath;
            else
            {
                // The element's action decides the consolidated key, for example "Consolidated
                // Data Source||Sales||<element path>"; three segments keep it an element key.
                var element = Graph.Elements[ItemPath];
                var action = Graph.DocumentActions[element.PathUptoAction];
                path = ConsolidateDataSources && !string.IsNullOrEmpty(action.LineageDataSource) ?
                    "Consolidated Data Source" + "||" + action.LineageDataSource + "||" + element.ElementPath :
                    ItemPath;
            }

            var node = FilteredGraph.Elements[path];
            _MainNode = new LineageImpactElementTreeNode(node, ImageList, GetElement);
            Nodes.Add(_MainNode);
        }

        /// <summary>
        /// These three lookups are handed to tree nodes as delegates. They read FilteredGraph at
        /// call time, so they follow the current filters.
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

        private void SetImages()
        {
            var imageList1 = new ImageList();
            // Both the lineage key and the impact key map to the same icon, stored at 32-bit
            // colour depth.
            imageList1.Images.Add(Localizable.Strings.Lineage, IconManager.GetImage(Localizable.Images.Lineage16));
            imageList1.Images.Add(Localizable.Strings.Impact, IconManager.GetImage(Localizable.Images.Lineage16));
            imageList1.ColorDepth = ColorDepth.Depth32Bit;
            ImageList = imageList1;
        }
        #endregion

        #region popup menu

        /// <summary>
        /// Builds a fresh item menu from the node's ItemName on each request; a node of any other
        /// type gets no menu.
        /// </summary>
        protected override void ShowPopupMenu(TreeNode node)
        {
            PopupMenuBase popupMenu = null;
            if (node is LineageImpactItemTreeNode)
            {
                popupMenu = new LineageImpactBrowserToolbarBuilder().BuildLineageImpactBrowserItemMenu((
                    (LineageImpactItemTreeNode)node).ItemName);
            }
            else if (node is LineageImpactActionTreeNode)
            {
                popupMenu = new LineageImpactBrowserToolbarBuilder().BuildLineageImpactBrowserItemMenu((
                    (LineageImpactItemTreeNode)node).ItemName);
            }
            else if (node is LineageImpactElementTreeNode)
            {
                popupMenu = new LineageImpactBrowserToolbarBuilder().BuildLineageImpactBrowserItemMenu((
                    (LineageImpactItemTreeNode)node).ItemName);
            }

            popupMenu?.Show(this);
        }
        #endregion

        #region designer code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }

}
