/*
 * Holds the view-model for one node of a flow diagram. It wraps a FlowDocumentItemAction, builds a
 * tree of TreeItem ports from the item's display meta, numbers the visible rows, and re-creates
 * the diagram connectors whose ports still exist. It also derives the error status and the header
 * colours and icons, and exposes bindable properties that raise change notifications through
 * RaisePropertyChanged. Refresh runs its steps in a fixed order inside a model transaction:
 * AssignMeta, RefreshTree, Init, ResetLinks. It suspends the model's observing flag and the Items
 * notification while doing so. Theme changes re-run the decoration until Dispose removes the
 * handler.
 */
using QuaneniaSoftware.Windows.Themes;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Server.DiagramWPF;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Newtonsoft.Json;
using Northwoods.GoXam.Model;
using Telerik.Licensing;
using Selmerel.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using IdeForm = Selmerel.IDE.WPF.IdeForm;


namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Base class for all node data types
    /// </summary>
    [Serializable]
	public class BaseNodeData : GraphLinksModelNodeData<string>
    {
        private bool _IsInError;
        private string _ToolTipText;
        private string _ActionName;
        private string _HeaderTooltip;
        private bool _ShowCollapseButton = true;
        private bool _ShowTree = true;

        private ImageSource _Source;
        private ImageSource _TopIconSource;
        private ImageSource _NodeIsDynamicImage;

        /// <summary>
        /// When true, the InitHeight setter stores the requested value as given instead of applying
        /// the expanded or collapsed minimum heights.
        /// </summary>
        public bool IsUserSetControlHeight = false;

        private bool _ShowOutgoingPorts = true;
        private bool _ShowIncomingPorts = true;

        private bool _IsNodeExpanded = false;
        private ObservableCollection<TreeItem> _Items = new ObservableCollection<TreeItem>();
        private bool _isItalicHeader;
        private bool _IsRenaming;
        /// <summary>
        /// Cleared during Refresh and the IsSorted rebuild, so that swapping Items raises no
        /// notification midway and a single Items change is raised once the rebuild ends.
        /// </summary>
        private bool _notifyChangeInItems = true;

        /// <summary>
        /// Port elements keyed by port id, filled through AddToDictionary and emptied whenever
        /// ActionName is set.
        /// </summary>
        public Dictionary<string, FrameworkElement> PortCache { get; } = new Dictionary<string, FrameworkElement>();

        /// <summary>
        /// Maps each TreeItem PathString to a 1-based visible row number, rebuilt by
        /// ResetTreeItemIndexes; direct children of a collapsed item reuse their parent's row.
        /// </summary>
        public Dictionary<string, int> TreeItemCache = new Dictionary<string, int>();

        private Brush _HeaderColor = Brushes.White;

		private Color _HeaderGradientColor = Colors.White;

		private FlowDocumentItemAction _Action;
        private bool _IsRunning = false;
        private bool _HasError = false;
        private DiagramViewFlowBaseWpf _View;
        private bool _HideMappingPorts = false;
        private bool _IsAnchorModeOn = false;
        private bool _IsDecisionNode = false;

        /// <summary>
        /// Constructor that builds a new Action Node
        /// </summary>
        /// <param name="taskTemplate"></param>
        /// <param name="name"></param>
        public BaseNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps)
        {
            // View is assigned before Item because the Item setter runs Refresh, which queues the
            // layout on View's dispatcher when no transaction is already open.
            View = view;
            TaskTemplate = taskTemplate;
            Item = new FlowDocumentItemAction(taskTemplate, name);
            // Key and ActionName both follow the action's name; the ActionName setter also clears
            // PortCache and rebuilds the tree.
            Key = Item.Name;
            ActionName = Key;
            // The handler stays registered on the theme event until Dispose removes it.
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        /// <summary>
        /// Constructor that uses preexisting Action
        /// </summary>
        /// <param name="action"></param>
        /// <param name="view"></param>
        /// <param name="workflowMaps"></param>
        public BaseNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps)
        {
            View = view;
            Item = action;
            Key = action.Name;
            ActionName = Key;
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        public virtual void Dispose()
        {
            // Detaches the theme handler added by every constructor, so DecorateMode no longer
            // runs for this node on theme changes.
            ThemeManager.CurrentThemeChanged -= ThemeManager_CurrentThemeChanged;
        }

        /// <summary>
        /// Sets the Node back-reference on the top-level tree items and on their direct children
        /// only; deeper levels are not visited.
        /// </summary>
        private static void SetNodePointerInTreeItems(BaseNodeData node)
        {
            foreach (var treeItem in node.Items)
            {
                treeItem.Node = node;
                if (treeItem.Items != null)
                {
                    foreach (var subItem in treeItem.Items)
                    {
                        subItem.Node = node;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts or replaces, so registering the same port id again keeps the latest element
        /// instead of throwing.
        /// </summary>
        public void AddToDictionary(string portId, FrameworkElement port)
        {
            if (PortCache.ContainsKey(portId))
            {
                PortCache[portId] = port;
            }
            else
            {
                PortCache.Add(portId, port);
            }
        }

        /// <summary>
        /// Adds fixed header space to the tree rows. Example: one expanded top item with three leaf
        /// children plus one collapsed top item gives 16 + 3×16 + 16 = 80, and the result is 80 +
        /// UnExpandedNodeMinHeight + 25.
        /// </summary>
        public double AutoFitHeight => GetAutoFitHeight() + DiagramConstants.UnExpandedNodeMinHeight + 25;

        /// <summary>
        /// Called with null, it sums the top-level items without counting a row for itself; each
        /// real item counts one 16-unit row.
        /// </summary>
        private double GetAutoFitHeight(TreeItem treeItem = null)
        {
            double height = treeItem == null ? 0 : 16;

            // The root always descends, but an item contributes its children only when it is
            // expanded, so hidden rows add no height.
            if (treeItem == null || (treeItem is { IsExpanded: true }))
            {
                foreach (var childItem in treeItem == null ? Items : treeItem.Items)
                {
                    height += GetAutoFitHeight(childItem);
                }
            }

            return height;
        }

        public void Refresh()
        {
            Refresh(false);
        }

        public IDiagramFlowDocument Document { get; set; }

        /// <summary>
        /// Rebuilds everything derived from Item: header flags, the tree, the header flattening,
        /// and the diagram links. Error status and highlight are then set in the finally block, so
        /// they are updated even if a step throws.
        /// </summary>
        public virtual void Refresh(bool clearViewState)
        {
            // Document is hard-cast to DiagramDocumentFlowModel here. Observing is switched off
            // during the rebuild and the saved value is restored in finally.
            var observing = false;
            if (Document != null)
            {
                observing = ((DiagramDocumentFlowModel)Document).IsObserving;
                ((DiagramDocumentFlowModel)Document).IsObserving = false;
            }

            // The old collection is kept so that the single notification raised at the end carries
            // the correct old value.
            var lastItems = Items;

            try
            {
                _notifyChangeInItems = false;

                base.Text = Item.Name;

                // When a caller already holds a transaction, this refresh joins it and neither
                // commits nor triggers layout; only the outermost refresh does that.
                bool inTransaction = (Document as DiagramDocumentFlowModel)?.IsInTransaction == true;
                if (!inTransaction)
                {
                    (Document as DiagramDocumentFlowModel)?.StartTransaction("RefreshBrowser");
                }

                AssignMeta();
                RefreshTree(clearViewState);
                Init();
                ResetLinks();

                if (!inTransaction)
                {
                    (Document as DiagramDocumentFlowModel)?.CommitTransaction("RefreshBrowser");

                    // BeginInvoke queues the layout on the dispatcher instead of running it
                    // inline, so it happens after the commit and the rest of this method have
                    // finished.
                    View.Dispatcher.BeginInvoke(() =>
                    {
                        (Document as DiagramDocumentFlowModel)?.Diagram?.LayoutDiagram();
                    });
                }
            }
            finally
            {
                // Re-enabled before raising, so later Items assignments notify again; the final
                // Items notification fires even when the rebuild failed.
                _notifyChangeInItems = true;

                RaisePropertyChanged("Items", lastItems, Items);
                SetAnyErrors();
                SetStatus();

                if (Document != null)
                {
                    ((DiagramDocumentFlowModel)Document).IsObserving = observing;
                }
            }
        }

        /// <summary>
        /// Replaces Items with a single root TreeItem describing the action's display meta and then
        /// renumbers the rows. It returns without changes when there is no item, no renderer or no
        /// meta.
        /// </summary>
        public virtual void RefreshTree(bool resetViewState = false, bool requiresExpanding = false)
        {
            if (Item == null || TreeRenderer == null)
            {
                return;
            }

            var newItems = new ObservableCollection<TreeItem>();
            // Decoration runs first because it sets ShowNewElement and HideMappingPorts, which are
            // copied into the new root item below.
            View.Dispatcher.Invoke(DecorateMode);

			var meta = Item.ItemData.GetDisplayMeta();
			if (meta == null)
            {
                return;
            }

            // Resets the static counter on TreeItem before the new items are created.
            TreeItem.Count = 0;

            // TreeItem construction and the Items swap run synchronously on the UI thread, because
            // the items hold view references and are bound to the node control.
            View.Dispatcher.Invoke(() => 
            { 
                // Copies the node's display switches into the root. The renderer falls back to a
                // new TreeRenderer, although the early return above already guarantees that one is
                // set.
                var item = new TreeItem(meta, View, null, Item, PortDirection.Both)
                {
                    Node = this,
                    ShowKeysOnly = ShowKeysOnly,
                    ShowNewElement = ShowNewElement,
                    IsSorted = IsSorted,
                    HideMappingPorts = HideMappingPorts,
                    TreeRenderer = TreeRenderer ?? new TreeRenderer()
                };

                TreeItemUtility.SetPortdirection(
                    Item.ItemData,
                    item,
                    item.ObjectPath,
                    PortDirection.Both,
                    meta);

                // The root's caption and icon come from the renderer's entity display text for the
                // meta.
                var text = TreeRenderer.GetDisplayText(meta, MemberType.Entity);

                item.Text = text.Text;
                item.Source = text.Image as ImageSource;
                newItems.Add(item);
                // Items is replaced before SetItems runs on the root. The setter clears the
                // control's hidden-port markers and notifies only when _notifyChangeInItems is
                // true.
                Items = newItems;
                item.SetItems();
            });

            // Row numbers must be recomputed whenever the tree is replaced, since TreeItemCache
            // keys refer to the new items' paths.
            ResetTreeItemIndexes();
        }

        /// <summary>
        /// Numbers the visible rows in pre-order. Example: root R, expanded, holds collapsed A
        /// (with child A1) and B. This gives R=1, A=2, A1=2 (shared with A), and B=3. Grandchildren
        /// under a collapsed item get no entry.
        /// </summary>
        public void ResetTreeItemIndexes()
        {
	        TreeItemCache.Clear();

	        var currentIndex = 0;

	        // Temporary stack for DFS
	        var stack = new Stack<TreeItem>();
	        // Items are pushed in reverse so that popping from the stack visits them in their
	        // original order; null top-level entries are skipped.
	        foreach (var item in Items.Reverse())
	        {
		        if (item != null)
		        {
			        stack.Push(item);
		        }
	        }

	        // DFS to index all items
	        while (stack.Count > 0)
	        {
		        var currentItem = stack.Pop();
		        TreeItemCache[currentItem.PathString] = ++currentIndex;

		        if (currentItem.IsExpanded)
		        {
					foreach (var child in currentItem.Items.Reverse())
					{
						stack.Push(child);
					}
				}
				else
				{
					foreach (var child in currentItem.Items.Reverse())
					{
						// The parent is the item just numbered, so its entry exists; this maps
						// hidden rows onto their parent's visible row.
						TreeItemCache[child.PathString] = TreeItemCache[child.Parent.PathString];
					}
				}
	        }
        }

		/// <summary>
		/// Removes every diagram link attached to this node. It then re-adds the document's maps,
		/// links and relationships that touch this action, keeping only those whose ports exist in
		/// the current tree. Documents of another type and DataModelNodeData nodes are left
		/// untouched.
		/// </summary>
		private void ResetLinks()
        {
			if (Document is not DiagramDocumentFlowModel)
			{
				return;
			}

			if (this is DataModelNodeData)
			{
				return;
			}

            // Map and link endpoints are dotted paths whose first segment is the action name, so
            // "Orders.Customer.Id" belongs to action Orders. All three sets are materialised
            // before any link is removed.
            var maps = ((DiagramDocumentFlowModel)Document).FlowDocument.Maps.Where(currentLink => currentLink.Start.Split(".")[0] == Item.Name || currentLink.End.Split(".")[0] == Item.Name).ToArray();
            var links = ((DiagramDocumentFlowModel)Document).FlowDocument.Links.Where(currentLink => currentLink.Start.Split(".")[0] == Item.Name || currentLink.End.Split(".")[0] == Item.Name).ToArray();
			var relationships = ((DiagramDocumentFlowModel)Document).FlowDocument.Relationships.Where(currentLink => currentLink.ParentActionName == Item.Name || currentLink.ChildActionName == Item.Name).ToArray();

			// The node's links are copied with ToArray before removal, so RemoveLink does not
			// alter the sequence being enumerated. Each link's port colours are reset to white
			// before it goes.
			foreach (var link in ((DiagramDocumentFlowModel)Document).GetLinksForNode(this).ToArray())
			{
				((DiagramDocumentFlowModel)Document).SetPortColors(link, Brushes.White);

				((DiagramDocumentFlowModel)Document).RemoveLink(link);
			}

			// Maps, then links, then relationships are re-added, each only when both end nodes
			// resolve and both ports are available.
			foreach (var map in maps)
			{
				if (AreMappingPortsAvailable(map))
				{
					((DiagramDocumentFlowModel)Document).AddToDiagram(map);
				}
			}

			foreach (var link in links)
			{
				if (AreMappingPortsAvailable(link))
				{
					((DiagramDocumentFlowModel)Document).AddToDiagram(link);
				}
			}

			foreach (var relationship in relationships)
			{
				if (AreMappingPortsAvailable(relationship))
				{
					((DiagramDocumentFlowModel)Document).AddToDiagram(relationship);
				}
			}
		}

		/// <summary>
		/// Resolves the two nodes a connector joins, treating this node as one end. If this node's
		/// name differs from the start name, it is taken as the end node; otherwise it is the start
		/// node and the end is looked up by name. SearchNodeByKey may yield null for either.
		/// </summary>
		private (BaseNodeData startNode, BaseNodeData endNode) GetStartAndEndNodes(FlowDocumentItemConnector map)
		{
			var start = string.Empty;
			var end = string.Empty;

			if (map is FlowDocumentItemMap mappingMap)
			{
				start = mappingMap.Start.Split(".")[0];
				end = mappingMap.End.Split(".")[0];
			}
			else if (map is FlowDocumentItemLink link)
			{
				start = link.Start.Split(".")[0];
				end = link.End.Split(".")[0];
			}
			else if (map is FlowDocumentItemRelationship relationship)
			{
				start = relationship.ParentActionName;
				end = relationship.ChildActionName;
			}

			if (ActionName != start)
			{
				return (((DiagramDocumentFlowModel)Document).SearchNodeByKey(start), ((DiagramDocumentFlowModel)Document).SearchNodeByKey(Item.Name));
			}

			return (((DiagramDocumentFlowModel)Document).SearchNodeByKey(Item.Name), ((DiagramDocumentFlowModel)Document).SearchNodeByKey(end));
		}

		/// <summary>
		/// Reports false when either end node cannot be found; otherwise both the start port and
		/// the end port must accept the connector.
		/// </summary>
		protected virtual bool AreMappingPortsAvailable(FlowDocumentItemConnector map)
		{
			var (startNode, endNode) = GetStartAndEndNodes(map);

			if (startNode == null || endNode == null)
			{
				return false;
			}

			return IsStartPortAvailable(map, startNode) && IsEndPortAvailable(map, endNode);
		}

		/// <summary>
		/// The start port is the full start path, or the parent action name for relationships. It
		/// matches when it equals the node's action name, or when a tree item with that path allows
		/// outgoing connections. A null node yields false.
		/// </summary>
		public static bool IsStartPortAvailable(FlowDocumentItemConnector map, BaseNodeData startNode)
		{
			var startPort = string.Empty;

			if (map is FlowDocumentItemMap link)
			{
				startPort = link.Start;
			}
			else if (map is FlowDocumentItemLink link1)
			{
				startPort = link1.Start;
			}
			else if (map is FlowDocumentItemRelationship relationship)
			{
				startPort = relationship.ParentActionName;
			}

            return startNode != null && (startNode.ActionName == startPort || IsPortAvailable(startNode.Items, startPort, true));
		}

		/// <summary>
		/// Mirrors IsStartPortAvailable for the end side, using the end path or the child action
		/// name, and requires an incoming or two-way port.
		/// </summary>
		public static bool IsEndPortAvailable(FlowDocumentItemConnector map, BaseNodeData endNode)
		{
			var endPort = string.Empty;

			if (map is FlowDocumentItemMap link)
			{
				endPort = link.End;
			}
			else if (map is FlowDocumentItemLink link1)
			{
				endPort = link1.End;
			}
			else if (map is FlowDocumentItemRelationship relationship)
			{
				endPort = relationship.ChildActionName;
			}

            return endNode != null && (endNode.ActionName == endPort || IsPortAvailable(endNode.Items, endPort, false));
		}

		/// <summary>
		/// Walks the tree toward itemPath. On an exact PathString match, a Both port is always
		/// available, and otherwise the direction must be Outgoing for a start and Incoming for an
		/// end. Example: for "A.B.C", an item "A.B" is a segment prefix, so the search continues in
		/// its children, while "A.X" or "AB" do not match.
		/// </summary>
		public static bool IsPortAvailable(ObservableCollection<TreeItem> items, string itemPath, bool start)
		{
			foreach (var item in items)
			{
				if (item.PathString == itemPath)
				{
					if (item.Direction is PortDirection.Both)
					{
						return true;
					}

					if (start)
					{
						return item.Direction is PortDirection.Outgoing;
					}
					
					return item.Direction is PortDirection.Incoming;
				}

				// Segments are compared one by one, so "A" is a prefix of "A.B" but not of "AB.C",
				// and an item path longer than itemPath never matches.
				var itemPaths = itemPath.Split(".");
				var objectPaths = item.PathString.Split(".");

				var equals = true;
				for (var i = 0; i < objectPaths.Length; i++)
				{
					if (itemPaths.Length <= i || objectPaths[i] != itemPaths[i])
					{
						equals = false;
						break;
					}
				}

				if (equals)
				{
					// The first prefix-matching item decides the result; later siblings are not
					// examined.
					return IsPortAvailable(item.Items, itemPath, start);
				}
			}

			return false;
		}

		public string ErrorMessage { get; set; }

		public bool IsInError
        {
            get { return _IsInError; }
            set
            {
                bool bOld = _IsInError;
                _IsInError = value;
                RaisePropertyChanged("IsInError", bOld, value);
            }
        }

        public Brush HighlightColor { get; set; }

        public string ToolTipText
        {
            get { return _ToolTipText; }
            set
            {
                string bOld = _ToolTipText;
                _ToolTipText = value;
                RaisePropertyChanged("ToolTipText", bOld, value);
            }
        }

        /// <summary>
        /// ErrorMessage is cleared first, so it ends up null whenever the item, its data or its
        /// ErrorInfo is missing.
        /// </summary>
        private void SetAnyErrors()
        {
            ErrorMessage = null;
        
            if (Item == null || Item.ItemData == null || Item.ItemData.ErrorInfo == null)
            {
                return;
            }

            ErrorMessage = Item.ItemData.ErrorInfo.Message;
        }

        private string GetErrorMessage()
        {
            return ErrorMessage;
        }

        /// <summary>
        /// A non-empty error message marks the node in error, puts the message in the tooltip and
        /// highlights it red; otherwise the tooltip is cleared and the highlight made transparent.
        /// HighlightColor itself raises no change notification.
        /// </summary>
        private void SetStatus()
        {
            var message = GetErrorMessage();

            IsInError = !string.IsNullOrEmpty(message);
            if (IsInError)
            {
                ToolTipText = message;
                Highlight(Brushes.Red);
            }
            else
            {                
                ToolTipText = null;
                Highlight(Brushes.Transparent);
            }
        }

        public void Highlight(Brush color)
        {
            HighlightColor = color;
        }

        /// <summary>
        /// The getter always reads Item.Name. The setter updates Key and the backing field, drops
        /// the cached port elements and rebuilds the tree, then notifies with the item's name as
        /// the old value.
        /// </summary>
        public string ActionName
        {
            get
            {
                return Item.Name;
            }
            set
            {
                var oldname = Item.Name;
                _ActionName = value;
                Key = value;

                PortCache.Clear();
                RefreshTree();

                RaisePropertyChanged("ActionName", oldname, value);
            }
        }

        public string HeaderTooltip
        {
            get { return _HeaderTooltip; }
            set
            {
                string bOld = _HeaderTooltip;
                _HeaderTooltip = value;
                RaisePropertyChanged("HeaderTooltip", bOld, value);
            }
        }

        public Brush HeaderColor
        {
            get { return _HeaderColor; }
            set
            {
                // A reference comparison, so assigning a new brush of the same colour still raises
                // a notification.
                if (!ReferenceEquals(_HeaderColor, value))
                {
                    Brush bOld = _HeaderColor;
                    _HeaderColor = value;
                    RaisePropertyChanged("HeaderColor", bOld, value);
                }
            }
        }

        public Color HeaderGradientColor
        {
            get { return _HeaderGradientColor; }
            set
            {
                if (_HeaderGradientColor != value)
                {
                    Color bOld = _HeaderGradientColor;
                    _HeaderGradientColor = value;
                    RaisePropertyChanged("HeaderGradientColor", bOld, value);
                }
            }
        }

        public ImageSource Source
        {
            get { return _Source; }
            set
            {
                if (!ReferenceEquals(_Source, value))
                {
                    ImageSource bOld = _Source;
                    _Source = value;
                    RaisePropertyChanged("Source", bOld, value);

                }
            }
        }

        public ImageSource TopIconSource
        {
            get { return _TopIconSource; }
            set
            {
                if (!ReferenceEquals(_TopIconSource, value))
                {
                    ImageSource bOld = _TopIconSource;
                    _TopIconSource = value;
                    RaisePropertyChanged("TopIconSource", bOld, value);
                }
            }
        }

        public ImageSource NodeIsDynamicImage
        {
            get { return _NodeIsDynamicImage; }
            set
            {
                if (!ReferenceEquals(_NodeIsDynamicImage, value))
                {
                    ImageSource bOld = _NodeIsDynamicImage;
                    _NodeIsDynamicImage = value;
                    RaisePropertyChanged("NodeIsDynamicImage", bOld, value);
                }
            }
        }

        public ImageSource IsInErrorImage
        {
            get { return IconManager.GetImage(Localizable.Images.ErrorInfo); }
        }

        public ImageSource IsRunningImage
        {
            get { return IconManager.GetImage(Localizable.Images.Run16); }
        }

        /// <summary>
        /// The stored value is the requested value AND ShowTree, so a node with its tree hidden
        /// stays collapsed. The change is announced only once the item has normal bounds.
        /// </summary>
        public virtual bool IsNodeExpanded
        {
            get
            {
                return _IsNodeExpanded;
            }
            set
            {
                if (_IsNodeExpanded != value)
                {
                    bool bOld = _IsNodeExpanded;
                    _IsNodeExpanded = value && ShowTree;

                    if (Item?.NodeBounds?.NormalBounds != null)
                    {
                        RaisePropertyChanged("IsNodeExpanded", bOld, _IsNodeExpanded);
                    }
                }
            }
        }

        public bool IsItalicHeader
        {
            get
            {
                return _isItalicHeader;
            }
            set
            {
                if (_isItalicHeader != value)
                {
                    var bOld = _isItalicHeader;
                    _isItalicHeader = value;
                    RaisePropertyChanged("IsItalicHeader", bOld, value);
                }
            }
        }

        public bool IsRenaming
        {
            get
            {
                return _IsRenaming;
            }
            set
            {
                if (_IsRenaming != value)
                {
                    var bOld = _IsRenaming;
                    _IsRenaming = value;
                    RaisePropertyChanged("IsRenaming", bOld, _IsRenaming);
                }
            }
        }

        /// <summary>
        /// Replacing the collection clears the hidden-port markers on the matching node control;
        /// the notification is skipped while a rebuild has suppressed it.
        /// </summary>
        public ObservableCollection<TreeItem> Items
        {
            get
            {
                return _Items;
            }
            set
            {
                if (!ReferenceEquals(_Items, value))
                {
                    ObservableCollection<TreeItem> bOld = _Items;
                    _Items = value;
                    ResetInvisibleItemsInNodeControl();

                    if (_notifyChangeInItems)
                    {
                        RaisePropertyChanged("Items", bOld, value);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the control by action name and clears both hidden tree-item port markers. It
        /// does nothing when there is no document or no control, and the control is hard-cast to
        /// BaseNodeControl.
        /// </summary>
        private void ResetInvisibleItemsInNodeControl()
        {
			var viewNode = ((DiagramDocumentFlowModel)Document)?.FindFlowNode(ActionName);
			if (viewNode == null)
			{
				return;
			}

			var node = (BaseNodeControl)viewNode;
			node.HiddenTreeViewItemPortTop = node.HiddenTreeViewItemPortBottom = null;
		}

		/// <summary>
		/// Every assignment, even of the same instance, runs a full Refresh.
		/// </summary>
		public FlowDocumentItemAction Item
        {
			get { return _Action; }
			set
			{
				_Action = value;
				Refresh();
			}
        }

        public bool IsRunning
        {
            get { return _IsRunning; }
            set
            {
                if (_IsRunning != value)
                {
                    bool bOld = _IsRunning;
                    _IsRunning = value;
                    RaisePropertyChanged("IsRunning", bOld, value);
                }
            }
        }
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                if (_HasError != value)
                {
                    bool bOld = _HasError;
                    _HasError = value;
                    RaisePropertyChanged("HasError", bOld, value);
                }
            }
        }

        public DiagramViewFlowBaseWpf View 
        {
            get { return _View; }
            set 
            {
                if (!ReferenceEquals(_View, value))
                {
                    var bOld = _View;
                    _View = value;
                    RaisePropertyChanged("View", bOld, value);
                }
            }
        }

        public bool HideMappingPorts 
        {
            get => _HideMappingPorts;
            set
            {
                if (_HideMappingPorts != value)
                {
                    var bOld = _HideMappingPorts;
                    _HideMappingPorts = value;
                    RaisePropertyChanged(nameof(HideMappingPorts), bOld, value);
                }
            }
        }
        
        public bool ShowCollapseButton
        {
            get { return _ShowCollapseButton; }
            set
            {
                if (_ShowCollapseButton != value)
                {
                    var bOld = _ShowCollapseButton;
                    _ShowCollapseButton = value;
                    RaisePropertyChanged("ShowCollapseButton", bOld, value);
                }
            }
        }

        public bool ShowTree
        {
            get { return _ShowTree; }
            set
            {
                if (_ShowTree != value)
                {
                    var bOld = _ShowTree;
                    _ShowTree = value;
                    RaisePropertyChanged("ShowTree", bOld, value);
                }
            }
        }

        public bool ShowOutgoingPorts
        {
            get => _ShowOutgoingPorts;
            set
            {
                if (_ShowOutgoingPorts != value)
                {
                    var bOld = _ShowOutgoingPorts;
                    _ShowOutgoingPorts = value;
                    RaisePropertyChanged("ShowOutgoingPorts", bOld, value);
                }
            }
        }

        public bool ShowIncomingPorts
        {
            get => _ShowIncomingPorts;
            set
            {
                if (_ShowIncomingPorts != value)
                {
                    var bOld = _ShowIncomingPorts;
                    _ShowIncomingPorts = value;
                    RaisePropertyChanged("ShowIncomingPorts", bOld, value);
                }
            }
        }

        public bool IsAnchorModeOn
        {
            get => _IsAnchorModeOn;
            set
            {
                if (_IsAnchorModeOn != value)
                {
                    var bOld = _IsAnchorModeOn;
                    _IsAnchorModeOn = value;
                    RaisePropertyChanged("IsAnchorModeOn", bOld, value);
                }
            }
        }

        public bool IsDecisionNode
        {
            get => _IsDecisionNode;
            set
            {
                if (_IsDecisionNode != value)
                {
                    var bOld = _IsDecisionNode;
                    _IsDecisionNode = value;
                    RaisePropertyChanged("IsDecisionNode", bOld, value);
                }
            }
        }

        /// <summary>
        /// With the header hidden and a single root, the root's children become the top-level
        /// items. Example: root "Customer" with "Id" and "Name" gives Items = Id, Name. This relies
        /// on AssignMeta having set ShowHeader, as Refresh does.
        /// </summary>
        public virtual void Init()
        {
            if (!ShowHeader && Items.Count == 1)
            {
                Items = Items[0].Items;
            }
        }

		/// <summary>
		/// Records the shape type and recomputes the double-tree and header flags from the current
		/// Item.
		/// </summary>
		public void Decorate(IFlowActionTemplate taskTemplate, FlowActionTemplateType templateType)
		{
			ShapeType = templateType;

            AssignMeta();
		}

        public double ExpandedHeight { get; set; }

        private double _initHeight;

        /// <summary>
        /// Height
        /// </summary>
        public double InitHeight
        {
            get { return _initHeight; }
            set
            {
                double height;
				var previousInitHeight = _initHeight;

				if (IsUserSetControlHeight)
				{
					height = value;
				}
				else if (IsNodeExpanded)
				{
					height = Math.Max(DiagramConstants.ExpandedNodeMinHeight, value);
				}
				else
				{
					height = DiagramConstants.UnExpandedNodeMinHeight;
				}

				if (_initHeight != height)
				{
					_initHeight = height;
					// ExpandedHeight only changes together with the stored height and keeps the
					// larger of the stored and requested values.
					ExpandedHeight = Math.Max(_initHeight, value);

					RaisePropertyChanged("InitHeight", previousInitHeight, _initHeight);
				}
			}
        }

        /// <summary>
        /// Width of the diagram node
        /// </summary>
		public double InitWidth { get; set; }

		public bool IsApiNode { get; set; }

        public bool AllowExpand { get; internal set; }

        public bool ShowKeysOnly { get; internal set; }

        public bool ShowNewElement { get; internal set; }

        private bool isSorted;

        /// <summary>
        /// The value is stored first so RefreshTree copies it into the new root. The tree, the
        /// flattening and the links are then rebuilt inside this setter's own transaction, with a
        /// single Items notification. Unlike Refresh, it does not suspend observing, update error
        /// status or lay out the diagram.
        /// </summary>
        public bool IsSorted
        {
            get => isSorted;
            internal set
            {
                isSorted = value;
                (Document as DiagramDocumentFlowModel)?.StartTransaction("RefreshBrowser");
                var lastItems = Items;
                _notifyChangeInItems = false;
                RefreshTree();
                Init();
                ResetLinks();
                _notifyChangeInItems = true;
                RaisePropertyChanged("Items", lastItems, Items);
                (Document as DiagramDocumentFlowModel)?.CommitTransaction("RefreshBrowser");
            }
        }

        public Size ExpandedContainerSize { get; internal set; }

        public Size CollapsedContainerSize { get; internal set; }

        public Rect ContainerBounds { get; internal set; }

        public bool ShowsOutputTreeInParameterMode { get; private set; }

        private ImageSource _image;

        /// <summary>
        /// Null values are ignored; non-null values go to Source, which raises the change
        /// notification.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                return _image;
            }
            set
            {
                if (_image == value || value == null)
                {
                    return;
                }

				Source = value;
            }
        }

        /// <summary>
        /// Subclasses using this constructor get the same theme subscription and must also call
        /// Dispose to remove it.
        /// </summary>
        protected BaseNodeData()
        {
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        /// <summary>
        /// A theme switch re-runs the decoration so header colours and icons follow the new theme.
        /// </summary>
        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            DecorateMode();
        }

        private Color _HeaderColorWin = Colors.White;
        /// <summary>
        /// The setter wraps the colour in a new SolidColorBrush for HeaderColor; because the brush
        /// is a new instance, HeaderColor always notifies.
        /// </summary>
        public Color HeaderColorWin 
        {
            get => _HeaderColorWin;
            set
            {
                if (_HeaderColorWin == value)
                {
                    return;
                }

                var color = value;
                HeaderColor = new SolidColorBrush{ Color = color};
            } 
        }
        public IFlowActionTemplate TaskTemplate { get; private set; }

        /// <summary>
        /// RefreshTree does nothing while this is null, so the tree is only built once a renderer
        /// has been assigned.
        /// </summary>
        public ITreeRenderer TreeRenderer { get; internal set; }

        public FlowActionTemplateType ShapeType { get; private set; }

        public bool IsDoubleTree { get; private set; }

        /// <summary>
        /// Read by Init to decide whether the single root row is flattened away.
        /// </summary>
        public bool ShowHeader { get; set; }




		/// <summary>
		/// A node is double-tree when its template or its item data says so. A double-tree node
		/// always hides the header; otherwise the item data decides.
		/// </summary>
		protected virtual void AssignMeta()
		{
			IsDoubleTree = Item.ActionTemplate.IsDoubleTree || Item.ItemData.IsDoubleTree();

			if (IsDoubleTree)
			{
				ShowHeader = false;

				return;
			}

			ShowHeader = Item.ItemData.ShowHeaders();
		}
        /// <summary>
        /// Both top icons are cleared first so that an icon from an earlier decoration does not
        /// survive a change of item kind; then one colour scheme is applied.
        /// </summary>
        protected virtual void DecorateMode()
        {
            TopIconSource = null;
            NodeIsDynamicImage = null;

            if (FlowColors.USE_NEW_COLORS)
            {
                DecorateNewColors();
            }
            else
            {
                DecorateOldColors();
            }
        }
        
        private void ApplyHeadersColors()
        {
            // The "Dark" suffix is passed only when the IDE is in dark mode, so the helper can
            // pick the dark variant of the node's colours.
            var darkSuffix = IdeForm.VisualColorSchemaType == VisualThemes.DarkMode ? "Dark" : string.Empty;

		    (HeaderColorWin, HeaderGradientColor) = DocumentNodeColorHelper.GetColors(Item, darkSuffix);
	    }

        /// <summary>
        /// Base header colours come first and skipped items override them. Within the later
        /// if/else-if chain, only the first matching branch applies, so the top icon and flags
        /// depend on that order.
        /// </summary>
        private void DecorateNewColors()
        {
            ApplyHeadersColors();
            if (Item.IsSkip)
            {
                (HeaderColorWin, HeaderGradientColor) = DocumentNodeColorHelper.GetSkipColor();
            }

            // Reset here because only the detached branch turns mapping ports off and new elements
            // off; without the reset a node would keep them after leaving that state.
            HideMappingPorts = false;
            ShowNewElement = true;

			if (Item.ItemData is DataflowItemDataRestRequest)
			{
				SetNodeTopIcon(Localizable.Images.Singleton16);
			}

			if (Item.ItemData is DataflowItemDataRestOpenApi openApiMeta)
			{
                SetNodeTopSecondIcon(openApiMeta.GetMethodIcon());
			}

			// A REST request gets its HTTP-method icon as the second icon, which a dynamic layout
			// further down replaces with the dynamic icon.
			if (Item.ItemData is DataflowItemDataRestRequest restRequestMeta)
			{
				SetNodeTopSecondIcon(restRequestMeta.GetMethodIcon());
				FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyDefault"].BackgroundColor);
			}

            // Context-parameter or singleton items show their output tree in parameter mode,
            // unless the final else branch below resets the flag.
            if (Item.IsContextParameterOrSingleton)
			{
                SetNodeTopIcon(Localizable.Images.Singleton16);
				FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyContextOrSingleton"].BackgroundColor);
                ShowsOutputTreeInParameterMode = true;
            }

            if (Item.ItemData is ISupportsDynamicLayout { IsDynamicLayout: true })
            {
                SetNodeTopSecondIcon(Localizable.Images.Dynamic16);
				FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyDefault"].BackgroundColor);
			}
			else if (Item.IsLoop)
            {
                SetNodeTopIcon(Localizable.Images.Loop16);
				FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyLoop"].BackgroundColor);
                ShowsOutputTreeInParameterMode = true;
            }
			else if (Item.IsDetached)
			{
                SetNodeTopIcon(Localizable.Images.Detached16);
				FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyDetached"].BackgroundColor);
                ShowNewElement = false;
                HideMappingPorts = true;
            }
			else if (Item.IsSource && Item.IsSubflowInputAction)
            {
                SetNodeTopIcon(Localizable.Images.SubflowInput16);
				FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodySource"].BackgroundColor);
            }
            else if (Item.IsSingleProcessor)
            {
				FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodySingleProcessor"].BackgroundColor);
            }
            else if (Item.IsSetProcessor)
            {
                FlowColors.GetColor(BaseColorSchemeFactory.VisualTheme != VisualThemes.DarkMode ? FlowColors.DiagramSkin.Bodies["BodySetProcessor"].BackgroundColor : FlowColors.DiagramSkin.Bodies["BodySetProcessorDark"].BackgroundColor);
			}
            else if (Item.IsWorkflowTask)
            {
	            FlowColors.GetColor(FlowColors.DiagramSkin.Bodies["BodyWorkflowTask"].BackgroundColor);
			}
			else
            {
                FlowColors.GetColor(BaseColorSchemeFactory.VisualTheme != VisualThemes.DarkMode ? FlowColors.DiagramSkin.Bodies["BodyDefault"].BackgroundColor : FlowColors.DiagramSkin.Bodies["BodyDefaultDark"].BackgroundColor);
                ShowsOutputTreeInParameterMode = false;
            }

			// Shared items show the template image with a shortcut overlay at the bottom right, an
			// italic header and "Shared" in the header tooltip; other items show the plain
			// template image.
			if (Item.IsSharedItem)
			{
                var imageManager = new ImageManipulator((ImageSource)TaskTemplate.Image);
                
				Image = imageManager.SuperImposeImage(IconManager.GetImage(Localizable.Images.Shortcut10), ImagePosition.BottomRight);
				IsItalicHeader = true;

				HeaderTooltip = $"{ActionName} (Shared {TaskTemplate.Description})";
			}
			else
            {
                Image = (ImageSource)TaskTemplate.Image;
				IsItalicHeader = false;

                HeaderTooltip = $"{ActionName} ({TaskTemplate.Description})";
			}
		}

        private void SetNodeTopIcon(string imageKey)
        {
            var image = IconManager.GetImage(imageKey);

            TopIconSource = image;
        }

        private void SetNodeTopSecondIcon(string icon)
        {
            NodeIsDynamicImage = IconManager.GetImage(icon);
        }

        /// <summary>
        /// The older scheme changes no header colours or icons; it only sets the port and tree
        /// flags and the image. A single-processor item leaves ShowsOutputTreeInParameterMode as it
        /// was.
        /// </summary>
        private void DecorateOldColors()
        {
            HideMappingPorts = false;

            if (Item.IsContextParameterOrSingleton)
			{
                ShowsOutputTreeInParameterMode = true;
            }
			else if (Item.IsLoop)
			{
                ShowsOutputTreeInParameterMode = true;
            }
			else if (Item.IsSource && Item.IsSubflowInputAction)
            {
            }
			else if (Item.IsDetached)
			{
                ShowNewElement = false;
                HideMappingPorts = true;
            }
            else if (!Item.IsSingleProcessor)
            {
                ShowsOutputTreeInParameterMode = false;
            }

			if (Item.IsSharedItem)
			{
                // The shortcut overlay is laid over the image currently held by Image rather than
                // over the template image.
                var imageManager = new ImageManipulator(Image);
                
                Image = imageManager.SuperImposeImage(IconManager.GetImage(Localizable.Images.Shortcut10), ImagePosition.BottomRight);
			}
			else
            {
                Image = (ImageSource)Item.ActionTemplate.Image;
			}
		}


        /// <summary>
        /// Recursively collapses every descendant while leaving the top-level items' own expanded
        /// state unchanged. Null children are skipped.
        /// </summary>
        public void CollapseTreeSubnodes(TreeItem treeItem = null)
        {
            var children = treeItem == null ? Items : treeItem.Items;

            foreach (var childItem in children)
            {
                if (childItem == null)
                {
                    continue;
                }

                if (treeItem != null)
                {
                    childItem.IsExpanded = false;
                }

                CollapseTreeSubnodes(childItem);
            }
        }
    }
}
