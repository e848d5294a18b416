/*
 * Builds and drives an interactive lineage diagram for one document, action or element path taken
 * from a LineageGraph. Setting ItemPath is the main entry: it loads a graph if none is held,
 * rebuilds the nodes, adds a date label, lays out and centres on the root, reapplies the saved
 * expand level and raises ItemPathChanged. Each Hide and Consolidate flag drops the cached
 * filtered graph and reruns the same refresh, so nodes are always rebuilt from a graph that
 * matches the current flags. AddToDiagram walks dependencies backward or dependents forward,
 * reusing nodes through a name map. Breadth-first and depth-first node orders for MoveNext and
 * MovePrev are built lazily and reset on every refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Selmerel.Core;
using Selmerel.Transfer;
using Northwoods.GoXam;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.DiagramWPF.Links;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls
{
    class DiagramDocumentLineage : DiagramDocumentModelBase
    {
        /// <summary>
        /// Starts with its own history controller and an empty DataSet; the base class receives the
        /// diagram to draw into.
        /// </summary>
        public DiagramDocumentLineage(Diagram diagram) : base(diagram)
        {
            LineageController = new LineageController();
            GridViewData = new DataSet();
        }

        /// <summary>
        /// The component must be a DiagramControl, because the cast reads its myDiagram field to
        /// reach the first constructor.
        /// </summary>
        public DiagramDocumentLineage(IDiagramViewComponent diagramViewComponent)
            : this(((DiagramControl)diagramViewComponent).myDiagram)
        {
            LineageController = new LineageController();
            GridViewData = new DataSet();
        }

        /// <summary>
        /// Folder of the project currently open in JaldaLinContext.DataViewer, with a trailing
        /// backslash; null when there is no viewer or its project path is blank.
        /// </summary>
        public static string Directory
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(JaldaLinContext.DataViewer?.CurrentlyOpenProject))
                {
                    return $"{FilePath.GetDirectoryName(JaldaLinContext.DataViewer.CurrentlyOpenProject, true)}\\";
                }

                return null;
            }
        }

        /// <summary>
        /// Maps each item name to the node already drawn for it, so AddToDiagram links to an
        /// existing node instead of adding a second one when an item is reached again; cleared at
        /// the start of every RefreshDiagram.
        /// </summary>
        private readonly Dictionary<string, LineageNodeData> _DocumentNodes = new Dictionary<string, LineageNodeData>();

        /// <summary>
        /// Separator between path segments; Mode counts segments split on it, and GetNodeName and
        /// GetDotNotationOfConnectioString split labels and names with it.
        /// </summary>
        private readonly string[] _Splitter = { "||" };

        private readonly LineageController LineageController;

        /// <summary>
        /// Assigning a new graph nulls FilteredGraph so the next read rebuilds it from this graph.
        /// </summary>
        public LineageGraph Graph
        {
            get { return _Graph; }
            set
            {
                _Graph = value;
                FilteredGraph = null;
            }
        }

        /// <summary>
        /// Lazily rebuilt: GetGraph returns either Graph itself or a filtered copy, and the result
        /// is cached until Graph or any filter flag changes and nulls it.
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
            set
            {
                _FilteredGraph = value;
            }
        }
        System.Collections.Generic.List<LineageNodeControl> _BFSList;
        bool _ConsolidateDataSources;
        System.Collections.Generic.List<LineageNodeControl> _DFSList;
        LineageGraph _FilteredGraph;
        bool _HideAllTransformations;
        bool _HideContextAndSingleton;
        bool _HideActionName = false;
        bool _HideActionAlias;
        /// <summary>
        /// Paths and server/DB details start hidden; the other flags start off.
        /// </summary>
        bool _HidePaths = true;
        bool _HideServerInfo;
        bool _HideServerAndDBInfo = true;
        bool _HideSetTransformations;
        string _ItemPath;
        LineageNodeControl rootNode;
        DataSet GridViewData;
        /// <summary>
        /// Key under which ExpandToLevel saves the last level and SetDefaultExpandLevel reads it
        /// back.
        /// </summary>
        internal const string LineageLevelTagForNextTimeDefault = "LineageLevel";

        private Dictionary<string, LineageNodeData> DocumentNodes
        {
            get { return _DocumentNodes; }
        }
        LineageGraph _Graph;
        public List<LineageNodeData> GetDocumentNodes()
        {
            return new List<LineageNodeData>(DocumentNodes.Values);
        }
        /// <summary>
        /// A path starting with "Consolidated Data Source||" turns consolidation on through the
        /// field, so no separate refresh is triggered. A graph is fetched only when none is held;
        /// ShowNextLineage and ShowPreviousLineage set Graph first, so the fetch is skipped for
        /// them. _ItemPath must be stored before RefreshLayout because Mode reads it. The expand
        /// level comes after the refresh because it needs the new rootNode.
        /// </summary>
        public string ItemPath
        {
            get { return _ItemPath; }
            set
            {
                if (value != null && value.StartsWith("Consolidated Data Source||"))
                    _ConsolidateDataSources = true;
                if (Graph == null)
                    Graph = LineageController.GetGraph(value);
                _ItemPath = value;

                RefreshLayout();
                SetDefaultExpandLevel();

                OnItemPathChanged();
            }
        }

        /// <summary>
        /// Order matters: nodes are rebuilt first, then the date label is added to the same
        /// diagram, then layout and centring use the finished node set.
        /// </summary>
        private void RefreshLayout()
        {
            RefreshDiagram(false);
            DisplayGraphDate();
            SetLayoutAndCenter();
        }

        readonly object AutoLayoutlocker = new object();
        readonly object RefreshDiagramlocker = new object();

        /// <summary>
        /// Perform auto layout and center the diagram around the root node
        /// </summary>
        private void SetLayoutAndCenter()
        {
            // The lock keeps two callers from running layout, highlighting and centring at the
            // same time. In both branches auto layout runs first, then the root is highlighted and
            // the view is centred on it.
            lock (AutoLayoutlocker)
            {
                // Add following condition to resolve a threading issue in move next and prev
                if (!DiagramControl.Dispatcher.CheckAccess())
                {
                    ((DiagramViewBaseWPF)DefaultView).AutoLayout();
                    HighLightRoot();
                    CenterDiagram(rootNode);
                }
                else
                {
                    ((DiagramViewBaseWPF)DefaultView).AutoLayout();
                    HighLightRoot();
                    CenterDiagram(rootNode);
                }
            }
        }

        /// <summary>
        /// Built on first read after each refresh; RefreshDiagram sets the backing field to null so
        /// the order is recomputed for the new nodes.
        /// </summary>
        protected System.Collections.Generic.List<LineageNodeControl> BFSList
        {
            get
            {
                if (_BFSList == null)
                    CreateBFSList();

                return _BFSList;
            }
        }

        protected System.Collections.Generic.List<LineageNodeControl> DFSList
        {
            get
            {
                if (_DFSList == null)
                    CreateDFSList();

                return _DFSList;
            }
        }

        /// <summary>
        /// Every flag setter follows the same pattern: drop the cached filtered graph, store the
        /// value, then rebuild and relayout. Clearing the cache first makes sure RefreshDiagram
        /// reads a graph built with the new value.
        /// </summary>
        public bool HideSetTransformations
        {
            get { return _HideSetTransformations; }
            set
            {
                _FilteredGraph = null;
                _HideSetTransformations = value;
                RefreshLayout();
            }
        }
        public bool HideAllTransformations
        {
            get { return _HideAllTransformations; }
            set
            {
                _FilteredGraph = null;
                _HideAllTransformations = value;
                RefreshLayout();
            }
        }
        /// <summary>
        /// HideServerAndDBInfo and HideServerInfo only change label text in
        /// GetDotNotationOfConnectioString; they are not part of the GetGraph filter.
        /// </summary>
        public bool HideServerAndDBInfo
        {
            get { return _HideServerAndDBInfo; }
            set
            {
                _FilteredGraph = null;
                _HideServerAndDBInfo = value;
                RefreshLayout();
            }
        }
        public bool HideServerInfo
        {
            get { return _HideServerInfo; }
            set
            {
                _FilteredGraph = null;
                _HideServerInfo = value;
                RefreshLayout();
            }
        }
        /// <summary>
        /// HideActionName, HideActionAlias and HidePaths only change node labels built in
        /// GetNodeName.
        /// </summary>
        public bool HideActionName
        {
            get { return _HideActionName; }
            set
            {
                _FilteredGraph = null;
                _HideActionName = value;
                RefreshLayout();
            }
        }
        public bool HideActionAlias
        {
            get { return _HideActionAlias; }
            set
            {
                _FilteredGraph = null;
                _HideActionAlias = value;
                RefreshLayout();
            }
        }
        public bool HidePaths
        {
            get { return _HidePaths; }
            set
            {
                _FilteredGraph = null;
                _HidePaths = value;
                RefreshLayout();
            }
        }

        public bool HideContextAndSingleton
        {
            get { return _HideContextAndSingleton; }
            set
            {
                _FilteredGraph = null;
                _HideContextAndSingleton = value;
                RefreshLayout();
            }
        }

        /// <summary>
        /// Unlike the label flags, this one also makes GetGraph produce a filtered copy and makes
        /// ShowActionLineage and ShowElementLineage rewrite paths to their consolidated form.
        /// </summary>
        public bool ConsolidateDataSources
        {
            get { return _ConsolidateDataSources; }
            set
            {
                _FilteredGraph = null;
                _ConsolidateDataSources = value;
                RefreshLayout();
            }
        }

        /// <summary>
        /// Counts non-empty "||" segments. For example, "a.mfd" is Document, "a.mfd||Act" is Action
        /// and "a.mfd||Act||Col" is Element. "Consolidated Data Source||X" also counts as Action.
        /// An empty string or four or more segments give Invalid.
        /// </summary>
        public LineageMode Mode
        {
            get
            {
                if (ItemPath == null) return LineageMode.Invalid;

                switch (ItemPath.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries).Length)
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

        public int ExpandedLevel { get; private set; }

        /// <summary>
        /// Both flags come straight from the controller's navigation history.
        /// </summary>
        public bool CanShowNextLineage
        {
            get { return LineageController.HasNextItems; }
        }

        public bool CanShowPreviousLineage
        {
            get { return LineageController.HasPreviousItems; }
        }

        public bool MoveForward { get; set; }

        /// <summary>
        /// Graph is assigned before ItemPath so the ItemPath setter keeps this graph instead of
        /// fetching one, and the Graph setter clears the filtered cache first.
        /// </summary>
        public void ShowNextLineage()
        {
            Graph = LineageController.GetNext();
            ItemPath = LineageController.CurrentPath;
        }

        public void ShowPreviousLineage()
        {
            Graph = LineageController.GetPrevious();
            ItemPath = LineageController.CurrentPath;
        }

        public event EventHandler<EventArgs> ItemPathChanged;

        void ClearFilters()
        {
            _ItemPath = null;
        }

        /// <summary>
        /// Wipes the diagram, the name map and both traversal orders, then draws the lineage that
        /// matches Mode and stores its root. Any exception, including the one for an invalid path,
        /// is shown in an error box and not rethrown. In that case rootNode keeps whatever it held
        /// before.
        /// </summary>
        public override void RefreshDiagram(bool needsLayoutRefresh = false)
        {
            lock (RefreshDiagramlocker)
            {
                try
                {
                    OrthogonallinksDefault = true;
                    Clear();
                    DocumentNodes.Clear();
                    _BFSList = null;
                    _DFSList = null;
                    switch (Mode)
                    {
                        case LineageMode.Document:
                            rootNode = ShowDocumentLieage();
                            break;

                        case LineageMode.Action:
                            rootNode = ShowActionLineage();
                            break;

                        case LineageMode.Element:
                            rootNode = ShowElementLineage();
                            break;

                        default:
                            throw new TransferException(string.Format(Localizable.Messages.InvalidItemPathForLineageP0.Text, ItemPath), null);
                    }
                }
                catch (Exception Ex)
                {
                    InfoBoxWPF.ShowError(Ex);
                }
            }
        }

        /// <summary>
        /// Adds a fixed, non-editable label node at (-50, -50) with no handles, showing when Graph
        /// was last updated. Graph must be set before this runs.
        /// </summary>
        private void DisplayGraphDate()
        {
            LineageNodeData data = new LineageNodeData
            {
                Movable = false,
                Editable = false,
                Position = new Point(-50, -50),
                LeftHandleVisible = false,
                RightHandleVisible = false,
                LabelText = Localizable.Strings.GraphLastUpdatedOn + Graph.UpdateDtTm.ToString()
            };
            Add(data);
        }

        protected virtual void OnItemPathChanged()
        {
            ItemPathChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reapplies the level saved by ExpandToLevel. A saved "3" with ExpandedLevel 0 expands to
        /// 3. A non-numeric value parses to 0 and so changes nothing while ExpandedLevel is still
        /// 0. Nothing happens when no value is saved.
        /// </summary>
        private void SetDefaultExpandLevel()
        {
            string expandLevelDefault = DefaultManager.GetDefault(LineageLevelTagForNextTimeDefault);
            if (!string.IsNullOrEmpty(expandLevelDefault))
            {
                int level;
                int.TryParse(expandLevelDefault, out level);
                if (level != ExpandedLevel)
                    ExpandToLevel(level);
            }
        }

        /// <summary>
        /// Looks up an item of one kind by path. It is passed to AddToDiagram so the recursion only
        /// follows items of the same kind as the root.
        /// </summary>
        private delegate LineageItem GetLineageItemDelegate(string indexer);

        /// <summary>
        /// If the filtered graph has the path it is used as is. Otherwise the element and its
        /// owning action are looked up in the unfiltered Graph. When consolidation is on and that
        /// action has a data source, the path becomes "Consolidated Data
        /// Source||&lt;source&gt;||&lt;element path&gt;". MoveForward picks the walk direction:
        /// dependents only, or dependencies only.
        /// </summary>
        private LineageNodeControl ShowElementLineage()
        {
            string path = ItemPath;
            if (FilteredGraph.Elements.Contains(ItemPath))
            {
                path = ItemPath;
            }
            else
            {
                var element = Graph.Elements[ItemPath];
                var action = Graph.DocumentActions[element.PathUptoAction];
                if (ConsolidateDataSources && !string.IsNullOrEmpty(action.LineageDataSource))
                {
                    path = "Consolidated Data Source||" + action.LineageDataSource + "||" + element.ElementPath;
                }
                else
                {
                    path = ItemPath;
                }
            }

            var elementLineage = FilteredGraph.Elements[path];
            if (MoveForward)
                return AddToDiagram(elementLineage, false, true, GetElement);

            return AddToDiagram(elementLineage, true, false, GetElement);
        }

        /// <summary>
        /// Same path resolution as for elements, but at action level. An action whose document is a
        /// shared-action file (FileType.Sact) is drawn from SharedActions, keyed by document name,
        /// with both directions walked. If the resolved path is still absent from the filtered
        /// graph, a message is shown and null is returned, which leaves rootNode null so
        /// HighLightRoot and ExpandToLevel do nothing.
        /// </summary>
        private LineageNodeControl ShowActionLineage()
        {
            string path;
            if (FilteredGraph.DocumentActions.Contains(ItemPath))
            {
                path = ItemPath;
            }
            else
            {
                LineageAction action = null;
                if (Graph.DocumentActions.Contains(ItemPath))
                {
                    action = Graph.DocumentActions[ItemPath];
                }

                if (action != null && action.DocumentName.GetFileType() == FileType.Sact)
                {
                    return AddToDiagram(FilteredGraph.SharedActions[action.DocumentName], true, true, GetAction);
                }

                // action is null when the path is not in Graph either; the null-conditional check
                // then falls through to the plain path.
                if (ConsolidateDataSources && !string.IsNullOrEmpty(action?.LineageDataSource))
                {
                    path = "Consolidated Data Source||" + action.LineageDataSource;
                }
                else
                {
                    path = ItemPath;
                }
            }

            if (!FilteredGraph.DocumentActions.Contains(path))
            {
                InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.UnableToFindP1InOpenedProject.Text, ItemPath));

                return null;
            }

            var actionLineage = FilteredGraph.DocumentActions[path];
            if (MoveForward)
                return AddToDiagram(actionLineage, false, true, GetAction);

            return AddToDiagram(actionLineage, true, false, GetAction);
        }

        /// <summary>
        /// Document paths are looked up directly in the filtered graph, with no consolidation
        /// rewrite.
        /// </summary>
        private LineageNodeControl ShowDocumentLieage()
        {
            var document = FilteredGraph.Documents[ItemPath];
            if (MoveForward)
                return AddToDiagram(document, false, true, GetDocument);

            return AddToDiagram(document, true, false, GetDocument);
        }

        /// <summary>
        /// All highlights are cleared first so only the current root's neighbourhood stays marked.
        /// Then the root, each of its links and the node at the far end of each link get a
        /// secondary highlight. Only direct neighbours are marked.
        /// </summary>
        private void HighLightRoot()
        {
            foreach (IDiagramObject obj in GetObjects())
            {
                LineageLinkControl link = obj as LineageLinkControl;
                if (link != null)
                    ((LineageLinkData)link.Data).IsHighlighted = false;

                LineageNodeControl node = obj as LineageNodeControl;
                if (node != null)
                    ((LineageNodeData)node.Data).IsHighlighted = false;
            }

            if (rootNode == null)
                return;

            rootNode.HighLight();
            foreach (LineageLinkControl link in rootNode.Links)
            {
                LineageLinkData linkData = (LineageLinkData)link.Data;
                HighLightLink(linkData);
                if (link.FromNode != rootNode)
                    ((LineageNodeData)((LineageNodeControl)link.FromNode).Data).SecondaryHighlight();
                if (link.ToNode != rootNode)
                    ((LineageNodeData)((LineageNodeControl)link.ToNode).Data).SecondaryHighlight();
            }
        }

        private void HighLightLink(LineageLinkData link)
        {
            link.IsHighlighted = true;
        }

        private void PerformCenterDiagram()
        {
        }

        /// <summary>
        /// For an element, returns the action it belongs to, found by document and action name;
        /// when no graph is given, the shared LineageManager graph is used. An action is returned
        /// as itself. Any other item, such as a document, gives null.
        /// </summary>
        private LineageAction GetLineageAction(LineageGraph graph, LineageItem item)
        {
            LineageAction action = null;
            if (item is LineageElement)
            {
                if (graph == null)
                {
                    graph = LineageManager.Instance.GetGraph(false);
                }

                var element = item as LineageElement;
                action = graph.DocumentActions.Get(element.Document, element.Action);
            }

            if (item is LineageAction)
            {
                action = item as LineageAction;
            }

            return action;
        }

        /// <summary>
        /// Recursively adds item and its neighbours and returns its node. Both directions give
        /// CollapseMode.Both, backward only gives Left, anything else gives Right. Each recursive
        /// call keeps to one direction, so a backward walk never turns forward. The node is
        /// registered in DocumentNodes before recursing, which ends cycles. For example, if A
        /// depends on B and B on A: A is added, B is added, and B finds A in the map and links to
        /// it instead of recursing again.
        /// </summary>
        private LineageNodeControl AddToDiagram(LineageItem item, bool walkBack, bool walkForward, GetLineageItemDelegate getItemDelegate)
        {
            CollapseMode mode;
            if (walkBack & walkForward)
                mode = CollapseMode.Both;
            else if (walkBack && !walkForward)
                mode = CollapseMode.Left;
            else
                mode = CollapseMode.Right;

            // Node data is built against the unfiltered Graph even though items come from
            // FilteredGraph.
            var data = new LineageNodeData(Graph, item)
            {
                Mode = mode
            };

            var element = item as LineageElement;
            if (element != null)
            {
                data.SetExpressions(element.Expressions);
            }

            data.DoubleClick += node_DoubleClick;
            data.Text = GetNodeName(item);

            Add(data);
            // Dictionary.Add throws on a duplicate name. Callers check ContainsKey before
            // recursing, and the root is added right after the map is cleared.
            DocumentNodes.Add(item.Name, data);


            var graphItem = GetLineageAction(Graph, item);
            // A non-root item whose action template is a DB table or file layout is drawn but its
            // neighbours are not, so the graph stops there. The requested item itself, whose name
            // equals ItemPath, is still expanded.
            if (item.Name != ItemPath && graphItem != null && IsItemTemplateNonExpandable(graphItem.TemplateType))
            {
                // If user has requested an expansion of this node, let it go further with the iteration
                return (LineageNodeControl)FindNode(data.Key);
            }

            if (walkBack)
            {
                // Self-references are skipped so an item is never linked to itself. Backward links
                // run from the dependency to this item.
                foreach (string dependsOn in item.DependsOn)
                {
                    if (dependsOn == item.Name)
                    {
                        continue;
                    }

                    var depItem = getItemDelegate(dependsOn);
                    LineageNodeData depData;
                    if (DocumentNodes.ContainsKey(dependsOn))
                        depData = DocumentNodes[dependsOn];
                    else
                        depData = (LineageNodeData)AddToDiagram(depItem, true, false,
                                                                getItemDelegate).Data;
                    AddLink((LineageNodeControl)FindNode(depData.Key),
                            (LineageNodeControl)FindNode(data.Key));
                }
            }

            if (walkForward)
            {
                // Forward links run from this item to each dependent.
                foreach (string dependent in item.Dependents)
                {
                    if (dependent == item.Name)
                    {
                        continue;
                    }

                    var depItem = getItemDelegate(dependent);
                    LineageNodeData depData;
                    if (DocumentNodes.ContainsKey(dependent))
                        depData = DocumentNodes[dependent];
                    else
                        depData = (LineageNodeData)AddToDiagram(depItem, false, true,
                                                                getItemDelegate).Data;
                    AddLink((LineageNodeControl)FindNode(data.Key),
                            (LineageNodeControl)FindNode(depData.Key));
                }
            }

            return (LineageNodeControl)FindNode(data.Key);
        }

        /// <summary>
        /// DB table and file layout templates are the endpoints where AddToDiagram stops walking.
        /// </summary>
        private bool IsItemTemplateNonExpandable(FlowActionTemplateType templateType)
        {
            return templateType == FlowActionTemplateType.DbTable || templateType == FlowActionTemplateType.FileLayout;
        }

        /// <summary>
        /// The label starts with nine line breaks, then the template name with digits and hyphens
        /// removed ("Lookup-2" becomes "Lookup"). Consolidated names go through the
        /// connection-string format and ignore HidePaths and HideActionAlias. With HideActionAlias
        /// the whole label is split on "||" and only segments 0 and 2 are kept. For example,
        /// "...Lookup\nDoc||Alias||Col" becomes "...Lookup\nDoc" + CRLF + "Col", and a two-segment
        /// label keeps just its first segment. Otherwise every "||" becomes a line break.
        /// </summary>
        private string GetNodeName(LineageItem node)
        {
            string nodeName = "\n\n\n\n\n\n\n\n\n";
            if (!HideActionName)
            {
                nodeName += System.Text.RegularExpressions.Regex.Replace(node.TemplateName, "[\\d-]", string.Empty) +
                            "\n";
            }

            if (node.Name.Contains("Consolidated"))
            {
                return nodeName + GetDotNotationOfConnectioString(node.Name);
            }

            if (HidePaths)
            {
                nodeName += RemovePath(node.Name);
            }
            else
            {
                nodeName += node.Name;
            }

            if (HideActionAlias)
            {
                string[] tokens = nodeName.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length > 2)
                    return tokens[0] + "\r\n" + tokens[2];
                else
                    return tokens[0];
            }

            return nodeName.Replace("||", "\r\n");
        }



        /// <summary>
        /// Keeps what GetLastNode returns for the backslash separator.
        /// </summary>
        public static string RemovePath(string absolutePath)
        {
            return absolutePath.GetLastNode('\\');
        }

        /// <summary>
        /// This method expects a node name containing datasource, it will not work on nodename containing dotnotion of path.
        /// Reason being.. dotnotion of paths contain '.mfd', '.stp', '.sql' and a a bunch of other file extensions that we will play an split these names delimited by '.'
        /// </summary>
        private string GetDotNotationOfConnectioString(string nodeName)
        {

            // Builds a label from the ';'-separated parts of a connection string. The first part
            // plus a line break is kept unless either hide flag is set. Unless HideServerAndDBInfo
            // is set, the text matched by the DB1 pattern is split on ':' and its second piece is
            // appended. The same is then done with the Table12 pattern regardless of flags. A
            // match without a colon adds nothing.
            string GetDBIbfoDotNotation(string[] connectionStringTokens)
            {
                string fileName = HideServerInfo || HideServerAndDBInfo ? "" : connectionStringTokens[0] + "\r\n";
                string dbConnectionString = connectionStringTokens[1];

                if (!HideServerAndDBInfo)
                {
                    string[] dbData = System.Text.RegularExpressions.Regex.Match(dbConnectionString, Localizable.Strings.DB1).Groups[0].Value.Split(':');
                    if (dbData.Length > 1)
                    {
                        fileName += dbData[1];
                    }
                }

                string[] tblData = System.Text.RegularExpressions.Regex.Match(dbConnectionString, Localizable.Strings.Table12).Groups?[0].Value.Split(':');

                if (tblData.Length > 1)
                {
                    fileName += tblData[1];
                }


                return fileName;
            }

            // The name is split on "||". Segment 1 is the connection string, and segment 2,
            // present for consolidated elements, is the element path. It is appended after a
            // single dot once trailing dots are trimmed. A name with one segment yields an empty
            // string.
            string[] tokens = nodeName.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);
            string connectionString = "";
            if (tokens.Length > 1)
            {

                string[] connectionStringTokens = tokens[1].Split(';');
                if (connectionStringTokens.Length > 1)
                {
                    connectionString += GetDBIbfoDotNotation(connectionStringTokens);
                }
                else
                {
                    connectionString += connectionStringTokens[0];
                }
            }

            if (tokens.Length == 3)
            {
                connectionString = connectionString.TrimEnd('.') + "." + tokens[2];
            }

            return connectionString;
        }

        /// <summary>
        /// When node is double clicked make it as root and center around it.
        /// </summary>
        private void node_DoubleClick(object sender, EventArgs e)
        {
            SetNewRoot((LineageNodeControl)sender);
        }

        /// <summary>
        /// Brings passed node to center, and highlights it.
        /// </summary>
        /// <param name="newRoot">The new root.</param>
        private void SetNewRoot(LineageNodeControl newRoot)
        {
            rootNode = newRoot;
            CenterDiagram(newRoot);
        }

        /// <summary>
        /// A node counts as a root when no link points into it.
        /// </summary>
        private bool IsNodeRoot(LineageNodeControl currrent)
        {
            return currrent.SourceLinks.Count == 0;
        }

        private List<LineageNodeControl> FindAllRoots()
        {
            var result = new List<LineageNodeControl>();
            foreach (IDiagramObject obj in GetObjects())
            {
                LineageNodeControl node = obj as LineageNodeControl;
                if (node != null && IsNodeRoot(node))
                    result.Add(node);
            }

            SortList(result);
            return result;
        }

        #region Navigation

        /// <summary>
        /// Steps through the cached traversal order, wrapping from the last node to the first. If
        /// the current root is not in the list, null is passed on as the new root.
        /// </summary>
        public void MoveNext(bool depthFirst)
        {
            LineageNodeControl next;
            if (depthFirst)
                next = GetNextFromSortedList(rootNode, DFSList);
            else
                next = GetNextFromSortedList(rootNode, BFSList);

            SetNewRoot(next);
        }

        public void MovePrev(bool depthFirst)
        {
            LineageNodeControl prev;
            if (depthFirst)
                prev = GetPrevFromSortedList(rootNode, DFSList);
            else
                prev = GetPrevFromSortedList(rootNode, BFSList);

            SetNewRoot(prev);
        }

        #region BFS

        /// <summary>
        /// _BFSList is assigned before the traversal so the BFSList getter used by AddToBFS does
        /// not start a second build. Starting from the node returned by CreateDummyRoot, each node
        /// reached through its outgoing links is marked Visited the first time, appended and
        /// queued. A node reachable along several paths therefore appears once. The starting node
        /// itself is never added.
        /// </summary>
        private void CreateBFSList()
        {
            _BFSList = new System.Collections.Generic.List<LineageNodeControl>();

            // Always loop normally.
            LineageNodeControl dummyRoot = CreateDummyRoot();
            var queue = new Queue<LineageNodeControl>();
            queue.Enqueue(dummyRoot);
            dummyRoot.Visited = true;

            while (queue.Count > 0)
            {
                LineageNodeControl current = queue.Dequeue();
                foreach (LineageNodeControl node in GetChildren(current))
                {
                    if (!node.Visited)
                    {
                        node.Visited = true;
                        AddToBFS(node);
                        queue.Enqueue(node);
                    }
                }
            }

            // Resets Visited flags so the next traversal, BFS or DFS, starts from a clean state.
            ClearNodes(dummyRoot);
        }

        /// <summary>
        /// Creates a new lineage node, adds links from all nodes that have no 
        /// source links, i.e. all roots are added to this node. This is a rather
        /// inefficient method of implementing BFS and DFS, but due to the way it is
        /// implemented, there is no emement of stack or queue in the diagram, we need
        /// to go the lenght
        /// </summary>
        /// <returns></returns>
        private LineageNodeControl CreateDummyRoot()
        {
            var dummyRoot = new LineageNodeControl();
            foreach (LineageNodeControl Node in FindAllRoots())
            {
                AddLink(dummyRoot, Node, false);
            }

            return dummyRoot;
        }

        #endregion

        #region DFS
        /// <summary>
        /// Depth-first preorder: the top of the stack is peeked, its first unvisited child is
        /// visited and pushed, and the top is popped only when it has no unvisited children left.
        /// _DFSList is set first for the same reason as in CreateBFSList.
        /// </summary>
        private void CreateDFSList()
        {
            _DFSList = new System.Collections.Generic.List<LineageNodeControl>();

            // Always loop normally.
            System.Collections.Generic.Stack<LineageNodeControl> stack = new System.Collections.Generic.Stack<LineageNodeControl>();
            LineageNodeControl dummyRoot = CreateDummyRoot();
            stack.Push(dummyRoot);
            dummyRoot.Visited = true;

            while (stack.Count > 0)
            {
                LineageNodeControl current = stack.Peek();
                LineageNodeControl node = GetUnvisitedChildNode(current);
                if (node != null)
                {
                    node.Visited = true;
                    AddToDFS(node);
                    stack.Push(node);
                }
                else
                {
                    stack.Pop();
                }
            }

            ClearNodes(dummyRoot);
        }
        #endregion

        #region General
        /// <summary>
        /// Collects the target of every outgoing link and passes the list through SortList before
        /// it is returned.
        /// </summary>
        private System.Collections.Generic.List<LineageNodeControl> GetChildren(LineageNodeControl node)
        {
            var result = new System.Collections.Generic.List<LineageNodeControl>();
            foreach (LineageLinkControl link in node.DestinationLinks)
            {
                result.Add((LineageNodeControl)link.ToNode);
            }

            SortList(result);
            return result;
        }

        /// <summary>
        /// Visited is cleared on every node in the diagram. Then each target of the dummy root's
        /// links drops its link back to it.
        /// </summary>
        private void ClearNodes(LineageNodeControl root)
        {
            foreach (IDiagramObject obj in GetObjects())
            {
                LineageNodeControl node = obj as LineageNodeControl;
                if (node != null)
                    node.Visited = false;
            }

            // clear the only links from dummy root.
            foreach (LineageLinkControl link in root.DestinationLinks)
            {
                ((LineageNodeControl)link.ToNode).RemoveLink(link);
            }
        }

        /// <summary>
        /// Returns the first unvisited target after SortList, or null when all targets are visited
        /// or there are none, which tells CreateDFSList to pop.
        /// </summary>
        private LineageNodeControl GetUnvisitedChildNode(LineageNodeControl node)
        {
            var children = new List<LineageNodeControl>();
            foreach (LineageLinkControl link in node.DestinationLinks)
            {
                if (!((LineageNodeControl)link.ToNode).Visited)
                    children.Add(link.ToNode as LineageNodeControl);
            }

            if (children.Count > 0)
            {
                SortList(children);
                return children[0];
            }

            return null;
        }

        /// <summary>
        /// Writes the label to the console, with line breaks shown as "__", before appending.
        /// </summary>
        private void AddToBFS(LineageNodeControl node)
        {
            Console.WriteLine(((LineageNodeData)node.Data).LabelText.Replace("\r\n", "__"));
            BFSList.Add(node);
        }

        private void AddToDFS(LineageNodeControl node)
        {
            Console.WriteLine(((LineageNodeData)node.Data).LabelText.Replace("\r\n", "__"));
            DFSList.Add(node);
        }

        /// <summary>
        /// Example with three nodes: index 0 gives 1, and index 2 wraps to 0. An empty list or a
        /// node that is not in it gives null.
        /// </summary>
        private LineageNodeControl GetNextFromSortedList(LineageNodeControl node, System.Collections.Generic.List<LineageNodeControl> list)
        {
            int index = list.IndexOf(node);
            if (index < 0)
                return null;

            if (index == list.Count - 1)
                return list[0];

            return list[index + 1];
        }

        /// <summary>
        /// Mirror of GetNextFromSortedList: index 0 wraps to the last node, and a node that is
        /// missing gives null.
        /// </summary>
        private LineageNodeControl GetPrevFromSortedList(LineageNodeControl node, System.Collections.Generic.List<LineageNodeControl> list)
        {
            int index = list.IndexOf(node);
            if (index < 0)
                return null;

            if (index == 0)
                return list[list.Count - 1];

            return list[index - 1];
        }

        public void SortList(System.Collections.Generic.List<LineageNodeControl> list)
        {
        }

        /// <summary>
        /// Orders nodes by the top edge of their ContainerBounds, smaller Y first; equal tops
        /// compare as 0.
        /// </summary>
        private int CompareY(LineageNodeControl node1, LineageNodeControl node2)
        {
            if (node1.ContainerBounds.Y < node2.ContainerBounds.Y)
                return -1;

            if (node2.ContainerBounds.Y < node1.ContainerBounds.Y)
                return 1;

            return 0;
        }

        /// <summary>
        /// Follows the first incoming link repeatedly until a node has none. For C←B←A it returns
        /// A: tmp is B, then the loop moves parent to B, then to A, and stops when A has no parent.
        /// </summary>
        private LineageNodeControl GetfurthestParent(LineageNodeControl node)
        {
            LineageNodeControl parent = node;
            LineageNodeControl tmp = GetParent(node);
            while (tmp != null)
            {
                tmp = GetParent(parent);
                if (tmp != null)
                    parent = tmp;
            }

            return parent;
        }

        /// <summary>
        /// Only the first incoming link is used; which one that is depends on the order of
        /// SourceLinks.
        /// </summary>
        private LineageNodeControl GetParent(LineageNodeControl node)
        {
            if (node.SourceLinks.Count == 0)
                return null;

            foreach (LineageLinkControl link in node.SourceLinks)
            {
                return link.FromNode as LineageNodeControl;
            }

            return null;
        }

        private List<LineageNodeControl> GetParents(LineageNodeControl node)
        {
            var result = new List<LineageNodeControl>();
            foreach (LineageLinkControl link in node.SourceLinks)
            {
                result.Add((LineageNodeControl)link.FromNode);
            }

            return result;
        }

        /// <summary>
        /// Only the direct parents of start are checked, not nodes further up.
        /// </summary>
        private bool IsAncestorOf(LineageNodeControl nodeInQuetion, LineageNodeControl start)
        {
            foreach (LineageNodeControl node in GetParents(start))
            {
                if (node == nodeInQuetion)
                    return true;
            }

            return false;
        }
        #endregion

        #endregion

        #region Adding Links
        private void AddLink(LineageNodeControl fromNode, LineageNodeControl toNode, bool addToDiagram = true)
        {
            var link = new LineageLinkData();
        }
        #endregion
        #region Expanding Tree

        /// <summary>
        /// With no root nothing happens and the level is not stored. For a positive level every
        /// node is collapsed, then expanded from the root outward that many steps in both
        /// directions. Zero or negative skips expansion but is still stored and saved as the
        /// default that SetDefaultExpandLevel reapplies after the next item change.
        /// </summary>
        internal void ExpandToLevel(int level)
        {
            if (rootNode == null)
                return;

            if (level > 0)
            {
                CollapseEverything();

                rootNode.Visibility = Visibility.Visible;
                ExpandChildren((LineageNodeData)rootNode.Data, level);
                ExpandParents((LineageNodeData)rootNode.Data, level);
            }

            ExpandedLevel = level;
            DefaultManager.SetDefault(LineageLevelTagForNextTimeDefault, level.ToString());
        }

        private void CollapseEverything()
        {
            foreach (IDiagramObject obj in GetObjects())
            {
                LineageNodeControl node = obj as LineageNodeControl;
                if (node != null)
                {
                    ((LineageNodeData)node.Data).CollapseChildren();
                    ((LineageNodeData)node.Data).CollapseParents();
                }
            }
        }

        /// <summary>
        /// Depth-first: destinations are expanded with one level less before this node expands its
        /// own children. With level 2, the root's children and their children are shown. Level 1
        /// expands only this node's children.
        /// </summary>
        private void ExpandChildren(LineageNodeData node, int level)
        {
            if (level <= 0)
                return;

            if (level > 1)
            {
                foreach (LineageNodeData child in node.Destinations)
                {
                    ExpandChildren(child, level - 1);
                }
            }

            node.ExpandChildren();
        }

        /// <summary>
        /// Same scheme as ExpandChildren, applied to incoming sources.
        /// </summary>
        private void ExpandParents(LineageNodeData node, int level)
        {
            if (level <= 0)
                return;

            if (level > 1)
            {
                foreach (LineageNodeData parent in node.Sources)
                {
                    ExpandParents(parent, level - 1);
                }
            }

            node.ExpandParents();
        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// Only Document and Action modes are filtered, so Element mode always uses Graph
        /// unchanged. A filtered copy is made only when at least one of the four flags is set.
        /// ConsolidateDataSources triggers it even though the filter object carries only the other
        /// three flags.
        /// </summary>
        private LineageGraph GetGraph()
        {
            switch (Mode)
            {
                case LineageMode.Document:
                case LineageMode.Action:
                    if (HideAllTransformations || HideContextAndSingleton || HideSetTransformations || ConsolidateDataSources)
                    {
                        return Graph.FilterGraph(new LineageFilter
                        {
                            HideAllTransformations = HideAllTransformations,
                            HideContext = HideContextAndSingleton,
                            HideSetTransformations = HideSetTransformations
                        });
                    }
                    break;
            }

            return Graph;
        }

        /// <summary>
        /// Picks the lookup for the most specific part the path contains: element first, then
        /// action, then document. A path with none of these throws InvalidOperationException.
        /// </summary>
        private LineageItem GetItem(string path)
        {
            var lineageElementPath = new LineagePath(path, false, false);
            if (lineageElementPath.HasElement)
                return GetElement(path);

            if (lineageElementPath.HasAction)
                return GetAction(path);

            if (lineageElementPath.HasDocument)
                return GetDocument(path);

            throw new InvalidOperationException(string.Format(Localizable.Messages.P0DidWasNotAnExpectedLineagePath.Text, path));
        }

        /// <summary>
        /// All item lookups read FilteredGraph, so recursive nodes come from the filtered graph,
        /// while the fallback lookups in ShowActionLineage and ShowElementLineage read the
        /// unfiltered Graph.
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

        private LineageItem GetSharedAction(string path)
        {
            return FilteredGraph.SharedActions[path];
        }
        #endregion
    }
}
