/*
 * Provides the shared WPF behaviour for a node in a GoXam flow diagram. It walks up the visual
 * tree to reach its GoXam Node and the enclosing DiagramControl, and pulls the header, selection
 * border, tree view and scroll viewer out of its template, caching some of them. Expand, collapse
 * and size-to-fit change height fields on the bound BaseNodeData inside a diagram transaction, and
 * loads, scrolls and data changes all lead to RedrawLinks so connected link routes follow the
 * node's rows. A right-click or the context-menu key selects the node, GetContextSpecificCommands
 * builds a command list from the item data type, document type and license checks, and
 * BuildPopupMenu turns that list into PopupMenu. Tree item ports inside the node join diagram
 * selection on focus and mouse down, can start the linking tool, and IsNodeTopOrBottom reports
 * whether a row lies outside the visible scroll area.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Sdk;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Factory;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.TransferFlowUI
{
    public abstract class BaseNodeControl : Control, IFlowNode, IActionNode
    {
        public TreeViewItemPort HiddenTreeViewItemPortTop;
        public TreeViewItemPort HiddenTreeViewItemPortBottom;
        private IDiagramObject _DiagramObjectParent;
        /// <summary>
        /// Cached by GetDiagramControl on the first successful lookup; it stays null while the
        /// control is outside a DiagramControl, so the tree walk is repeated.
        /// </summary>
        private DiagramControl _diagramControl;
        private double ActualExpandedHeight;
        /// <summary>
        /// Assigned in OnApplyTemplate from the template part named "nodeHeader"; it stays null
        /// until the template has been applied.
        /// </summary>
        internal BaseNodeHeader nodeHeader;
        protected PopupMenuBase PopupMenu;
        /// <summary>
        /// Set from the template in OnApplyTemplate, or found later by IsNodeTopOrBottom as the
        /// first ScrollViewer inside the tree view when the template held none.
        /// </summary>
        internal ScrollViewer TreeScrollViewer;

        public abstract BaseNodeControl GetSelectedNodeControl();

        /// <summary>
        /// True only when an enclosing Node exists, its data is non-null and IsNodeExpanded is
        /// exactly true; a missing node or missing data reads as collapsed.
        /// </summary>
        public bool IsExpanded => ((BaseNodeData)Node?.Data)?.IsNodeExpanded == true;

        /// <summary>
        /// The direct cast throws if DataContext is not a GoXam PartBinding, and the result is null
        /// when the bound data is not a BaseNodeData.
        /// </summary>
        public BaseNodeData Data => ((Northwoods.GoXam.PartManager.PartBinding)DataContext).Data as BaseNodeData;

        public FrameworkElement SelectionBorderControl { get; set; }

        public TreeViewControl TreeView => ScrollViewerContainer as TreeViewControl;

        public Control ScrollViewerContainer { get; set; }

        public bool IsRenaming => SelectedNodeHeaderControl?.IsRenaming == true;

        protected BaseNodeControl()
        {
            Loaded += BaseNodeControl_Loaded;

            // AddHandler catches routed events that bubble up from elements inside the template,
            // such as tree view items and the inner scroll viewer, and not just events raised on
            // this control.
            AddHandler(MouseDoubleClickEvent, new RoutedEventHandler(NodeHeader_MouseDoubleClick));
            // A scroll inside the node moves its rows, so every scroll change redraws the links
            // attached to them.
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(ScrollViewer_ScrollChanged));
            AddHandler(LoadedEvent, new RoutedEventHandler(ScrollViewer_Loaded));
            AddHandler(GotFocusEvent, new RoutedEventHandler(TreeViewItem_GotFocus));
            AddHandler(LostFocusEvent, new RoutedEventHandler(TreeViewItem_LostFocus));
            // Expanded and Collapsed bubble from every TreeViewItem in the node's tree and share
            // one handler.
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TreeViewItem_ExpandCollapse));
            AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(TreeViewItem_ExpandCollapse));
            MouseRightButtonUp += OnMouseRightButtonUp;
            ContextMenuOpening += OnContextMenuOpening;
            // Enter and Space pressed anywhere inside the node reach Node_KeyUpPressed through
            // KeyDown.
            KeyDown += Node_KeyUpPressed;
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs eventArgs)
        {
            var eargs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
            eargs.RoutedEvent = Mouse.MouseDownEvent;
            eargs.Source = eventArgs.Source;
            // Opening the menu this way runs the same selection and build steps as a right-click;
            // marking the event handled keeps WPF from opening any ContextMenu of its own.
            ShowContextMenu();
            eventArgs.Handled = true;
        }

        private void Node_KeyUpPressed(object sender, KeyEventArgs e)
        {
            // Only Enter and Space are acted on; every other key is left unhandled for the rest of
            // the element tree.
            if (!ShortCutIsPressed(e)) return;

            // The header is searched for under the element that raised the key event, so a key
            // press from inside an element with no BaseNodeHeader below it is ignored.
            if ((e.OriginalSource as DependencyObject)
                ?.FindFirstVisualChild<BaseNodeHeader>() is BaseNodeHeader header)
            {
                HandleKeyPress(e.Key, header, sender, e);
            }
        }

        private void HandleKeyPress(Key key, BaseNodeHeader header, object sender, KeyEventArgs e)
        {
            switch (key)
            {
                // Enter raises the same NodeHeaderDoubleClick event that a double-click on the
                // header raises, so keyboard and mouse share one action.
                case Key.Enter:
                    NodeHeaderDoubleClick?.Invoke(sender, e);
                    break;

                case Key.Space:
                    header.ToogleNodeExpandCollapse();
                    break;
            }
        }

        private static bool ShortCutIsPressed(KeyEventArgs e)
        {
            return e.Key is (Key.Enter or Key.Space);
        }

        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right-click is treated as a click on the node only when the sender has no
            // TreeViewItem ancestor.
            var parent = (sender as DependencyObject)?.FindVisualParent<TreeViewItem>();
            if (parent == null)
            {
                Node_RightClick(sender, e);
            }
        }

        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is not ScrollViewer scrollViewer)
            {
                return;
            }
        }

        private void BaseNodeControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing is set up while the control sits outside a DiagramControl, for example
            // before the diagram has placed it.
            var diagramControl = GetDiagramControl();
            if (diagramControl == null)
            {
                return;
            }

            if (TreeView != null)
            {
                TreeView.DiagramViewComponent = diagramControl;
            }

            if (Data != null)
            {
                // Removing before adding keeps a single subscription when Loaded fires more than
                // once, as it does each time the control re-enters the visual tree.
                Data.PropertyChanged -= Data_PropertyChanged;
                Data.PropertyChanged += Data_PropertyChanged;
            }
            // Routes are recomputed after loading because the node's rows have only just been laid
            // out.
            RedrawLinks();
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the action name or to the item list alter the node's size or rows,
            // so every other property change is ignored.
            if (e.PropertyName == nameof(Data.ActionName) || e.PropertyName == nameof(Data.Items))
            {
                // defer always for safety since this function is called from a drag drop operation
                this.Dispatcher.BeginInvoke(this.UpdateLayout);
                // Both calls are queued on the dispatcher, so the layout update runs first and the
                // link redraw sees the new layout.
                this.Dispatcher.BeginInvoke(RedrawLinks);
            }
        }

        public IList<IFlowNode> Nodes
        {
            // The list is rebuilt from Links on every read; the setter ignores assignments.
            get => GetNodes();
            set {}
        }

        private IList<IFlowNode> GetNodes()
        {
            // A HashSet gives each neighbour once even when several links join this node to the
            // same node.
            var flowNodes = new HashSet<IFlowNode>();

            // For each link the node on the far end is collected: the target when this node is the
            // source, otherwise the source when this node is the target.
            foreach (var link in Links)
            {
                var goxamLink = ((BaseLinkControl)link).Link;
                if (CreateDiagramNode(goxamLink.FromNode) == this)
                {
                    flowNodes.Add(CreateDiagramNode(goxamLink.ToNode));
                }
                else if (CreateDiagramNode(goxamLink.ToNode) == this)
                {
                    flowNodes.Add(CreateDiagramNode(goxamLink.FromNode));
                }
            }

            return flowNodes.ToList();
        }

        /// <summary>
        /// When the element is itself a BaseNodeControl, its GoXam Node is given the selection and
        /// resize adornment templates from the control's resources before it is returned, so every
        /// lookup through this method also sets those templates; any other element is searched for
        /// a BaseNodeControl among its visual children.
        /// </summary>
        internal static IFlowNode CreateDiagramNode(FrameworkElement node)
        {
            if (node is BaseNodeControl downloadable)
            {
                downloadable.GetNode().SelectionAdorned = true;
                downloadable.GetNode().SelectionAdornmentTemplate = (DataTemplate)downloadable.Resources["SelectionHandleTemplate"];
                downloadable.GetNode().ResizeAdornmentTemplate = (DataTemplate)downloadable.Resources["ResizeAdornedTemplate"];
                return downloadable;
            }

            return CustomPartManager.FindVisualChild<BaseNodeControl>(node);
        }

        public Northwoods.GoXam.Node Node
        {
            get => GetNode();
            set {}
        }

#region Action
        /// <summary>
        /// Walks up the visual parents until it meets a GoXam Node; null when none is an ancestor.
        /// </summary>
        private Northwoods.GoXam.Node GetNode()
        {
            DependencyObject parent = VisualTreeHelper.GetParent(this);
            for (; parent != null && !(parent is Northwoods.GoXam.Node); parent = VisualTreeHelper.GetParent(parent))
                ;
            return parent as Northwoods.GoXam.Node;
        }

        public FlowDocumentItemAction Item
        {
            get => ((BaseNodeData)Node.Data)?.Item;
            // Item is stored on the BaseNodeData of the enclosing Node, so reading or writing it
            // needs the control to be inside a Node.
            set => ((BaseNodeData)Node.Data).Item = value;
        }

        public IFlowActionTemplate TaskTemplate
        {
            get => Item.ActionTemplate;
            set {}
        }
#endregion

#region Size

        /// <summary>
        /// X, Y and Width come from the GoXam node's bounds, but Height comes from Data.InitHeight,
        /// the height the node is set to, rather than the measured bounds height; the setter
        /// ignores assignments.
        /// </summary>
        public Rect ContainerBounds
        {
            get
            {
                var p = Node.Bounds;
                return new Rect((float)p.X, (float)p.Y, (float)p.Width, (float)Data.InitHeight);
            }
            set{}
        }
#endregion

        public bool IsSorted
        {
            get { return Data.IsSorted; }
            set { Data.IsSorted = value; }
        }

        public IDiagramFlowDocument Document
        {
            // Null when the node has no diagram or the diagram's model is not a
            // DiagramDocumentFlowModel.
            get => Node.Diagram?.Model as DiagramDocumentFlowModel;
        }

        /// <summary>
        /// Computed on first access and cached; a null result is not cached, so the visual tree is
        /// walked again on the next access.
        /// </summary>
        IDiagramObject IDiagramObject.DiagramObjectParent => _DiagramObjectParent ?? (_DiagramObjectParent = GetDiagramObjectParent());
        private IDiagramObject GetDiagramObjectParent()
        {
            var parent = VisualTreeHelper.GetParent(this);
            while(!(parent is IDiagramObject)){
                if(parent == null){
                    return null;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as IDiagramObject;
        }
        IDiagramDocument IDiagramNode.Document => Document;

        #region Links
        public IEnumerable<IDiagramLink> Links => GetLinks();

        private IEnumerable<IDiagramLink> GetLinks()
        {
            // Links are matched by the Key of the node data at each end, so a link counts when
            // either its source or its target carries this node's key.
            return Node.Diagram.Links
                .Where(link => ((BaseNodeData)link.FromNode.Data).Key == ((BaseNodeData)Node.Data).Key || ((BaseNodeData)link.ToNode.Data).Key == ((BaseNodeData)Node.Data).Key)
                .Select(link => BaseLinkControl.CreateDiagramLink(link));
        }
        #endregion

        public bool SuspendsUpdates { get; set; }

        /// <summary>
        /// Cached after the first successful lookup, so later calls skip the tree walk; with no
        /// DiagramControl ancestor the result is null and nothing is cached.
        /// </summary>
        protected DiagramControl GetDiagramControl()
        {
            if (_diagramControl != null)
            {
                return _diagramControl;
            }

            DependencyObject parent = VisualTreeHelper.GetParent(this);
            for (; parent != null && !(parent is DiagramControl); parent = VisualTreeHelper.GetParent(parent))
                ;

            _diagramControl = parent as DiagramControl;

            return (DiagramControl)parent;
        }

        /// <summary>
        /// Clearing the diagram selection before raising the expand logic leaves no previously
        /// selected parts around the resized node.
        /// </summary>
        public void Expand()
        {
            var dc = GetDiagramControl();
            Data.IsNodeExpanded = true;
            dc?.Selection?.Clear();
            OnExpandNode(this, new EventArgs());
        }

        public void Collapse()
        {
            var dc = GetDiagramControl();
            Data.IsNodeExpanded = false;
            dc?.Selection?.Clear();
            OnCollapseNode(this, new EventArgs());
        }

        public delegate void NodeExpanded(object sender, EventArgs e);

        public event NodeExpanded NodeExpand;

        public delegate void NodeCollapsed(object sender, EventArgs e);

        public event NodeCollapsed NodeCollapse;

        /// <summary>
        /// A transaction is started only when the diagram is not already in one; when a caller has
        /// already opened one, the height change joins it and the matching commit below is skipped
        /// as well.
        /// </summary>
        protected void OnExpandNode(object sender, EventArgs e)
        {
            var dc = GetDiagramControl();
            var doNotWant = dc?.myDiagram?.IsInTransaction == false;
            if (doNotWant && dc != null)
            {
                dc.myDiagram?.StartTransaction("Expand");
            }

            Data.IsNodeExpanded = true;
            // The node's current height becomes its stored expanded height, and the selection
            // border is sized to match so the outline follows the node.
            Data.InitHeight = Data.ExpandedHeight;

            if (SelectionBorderControl != null)
            {
                SelectionBorderControl.Height = Data.InitHeight;
            }

            // NodeExpand subscribers run inside the same transaction as the height change.
            NodeExpand?.Invoke(this, EventArgs.Empty);

            if (doNotWant && dc != null)
            {
                dc.myDiagram?.CommitTransaction("Expand");
            }
        }

        protected void OnCollapseNode(object sender, EventArgs e)
        {
            var dc = GetDiagramControl();
            var doNotWant = dc?.myDiagram?.IsInTransaction == false;
            if (doNotWant && dc != null)
            {
                dc.myDiagram?.StartTransaction("Collapse");
            }

            // The height the node had before collapsing is recorded before the data is changed.
            ActualExpandedHeight = Data.InitHeight;
            // NodeCollapse is raised before IsNodeExpanded is cleared, so subscribers still see
            // the data as expanded.
            NodeCollapse?.Invoke(this, EventArgs.Empty);
            Data.IsNodeExpanded = false;
            Data.InitHeight = Data.ExpandedHeight;
            if (SelectionBorderControl != null)
            {
                SelectionBorderControl.Height = Data.InitHeight;
            }

            if (doNotWant && dc != null)
            {
                dc.myDiagram?.CommitTransaction("Collapse");
            }
        }

        public IDiagramPort GetIncomingPort()
        {
            throw new NotSupportedException();
        }

        public IDiagramPort GetOutGoingPort(FlowDocumentLinkType type)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The search starts at the first TreeViewControl under this node and compares each port's
        /// PathString with the given path.
        /// </summary>
        public IDiagramTreeNodeWithPorts GetTreeNode(string path, bool isSource)
        {
            var treeView = CustomPartManager.FindVisualChild<TreeViewControl>(this);
            return FindItem(treeView, path);
        }

        private TreeViewItemPort FindItem(FrameworkElement treeView, string path)
        {
            var parts = path.Split('.').Count();

            return FindTopItem(treeView, path);
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first TreeViewItemPort whose
        /// TreeItem PathString equals the path; returns null for a null container or when nothing
        /// matches.
        /// </summary>
        private TreeViewItemPort FindTopItem(FrameworkElement containerItem, string path)
        {
            if (containerItem == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(containerItem); i++)
            {
                var child = VisualTreeHelper.GetChild(containerItem, i);
                // When a child is a port whose path differs, its own visual children are not
                // searched; the search only descends through elements that are not ports.
                if (child is TreeViewItemPort port)
                {
                    // The port's DataContext must be a TreeItem, as the direct cast throws
                    // otherwise.
                    if (((TreeItem)port.DataContext).PathString == path)
                    {
                        return port;
                    }
                }
                else
                {
                    var result = FindTopItem((FrameworkElement)child, path);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }
#region Edit

        /// <summary>
        /// The header is refreshed first so the name it shows is regenerated before the bound data
        /// refreshes.
        /// </summary>
        public virtual void Refresh()
        {
            // header needs to update the generated TaskName with the UniqueName
            (Template.FindName("nodeHeader", this) as BaseNodeHeader)?.UpdateActionName();

            Data.Refresh();
        }

        public virtual void Rename(IDiagramView view)
        {
            // Does nothing when the template has not produced a header yet.
            SelectedNodeHeaderControl?.InvokeRename();
        }

#endregion
        public IDiagramSelection Selection
        {
            get { return GetDiagramControl()?.Selection; }
        }

        public BaseNodeHeader GetSelectedNodeHeaderControl()
        {
            return nodeHeader;
        }

        public BaseNodeHeader SelectedNodeHeaderControl
        {
            get { return GetSelectedNodeHeaderControl(); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Template parts are looked up by name and are null when the template lacks them;
            // every later use of the header, border, tree view and scroll viewer depends on this
            // running first.
            nodeHeader =
                (BaseNodeHeader)Template.FindName("nodeHeader", this);
            if (nodeHeader != null)
            {
                // Expand and collapse requests from the header go through the same transaction
                // logic as Expand and Collapse.
                nodeHeader.NodeExpand += OnExpandNode;
                nodeHeader.NodeCollapse += OnCollapseNode;

                // A node shown inside a GoXam Overview registers its header under a key with the
                // "overview" prefix, so the main diagram and the overview copy of the same node do
                // not overwrite each other; for key n1 the keys are "n1Header" and
                // "overviewn1Header".
                var isOverview = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Northwoods.GoXam.Overview ? "overview" : string.Empty;
                Data.AddToDictionary(isOverview + Data.Key + "Header", nodeHeader);
            }
            SelectionBorderControl = (FrameworkElement)Template.FindName("SelectionBorder", this);
            ScrollViewerContainer = (Control)Template.FindName("treeView", this);
            TreeScrollViewer = (ScrollViewer)Template.FindName("scrollViewer", this);
        }

        /// <summary>
        /// The node's set height becomes the data's AutoFitHeight, inside its own transaction
        /// unless one is already open, and the selection border is resized to match.
        /// </summary>
        public virtual void SizeToFit()
        {
            var dc = GetDiagramControl();
            var doWant = dc?.myDiagram?.IsInTransaction == false;
            if (doWant && dc != null)
            {
                dc.myDiagram?.StartTransaction("SizeToFit");
            }

            var d = Data;
            d.InitHeight = d.AutoFitHeight;
            SelectionBorderControl.Height = Data.InitHeight;
            if (doWant && dc != null)
            {
                dc.myDiagram?.CommitTransaction("SizeToFit");
            }
        }

        private FlowDocumentItemAction Action => Item;

        protected IFlowItemData ItemData => Action.ItemData;

        protected FlowDocument FlowDocument => Document.FlowDocument;

        /// <summary>
        /// The node is selected before the commands are gathered, so they act on this node.
        /// </summary>
        protected void BuildContextMenu()
        {
            Node.IsSelected = true;

            var contextSpecificCommands = GetContextSpecificCommands();

            BuildPopupMenu(contextSpecificCommands);
        }

        /// <summary>
        /// Null entries are skipped when ItemData is passed on but stay in the list handed to the
        /// toolbar builder.
        /// </summary>
        private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
        {
            // set the itemData for commands that need it
            foreach (var command in contextSpecificCommands.Where(command => command != null))
            {
                // Every DataFlowCommandBase, at any depth of the submenus, receives this action's
                // ItemData before the menu is built.
                if (command is DataFlowCommandBase dataflowCommand)
                {
                    dataflowCommand.ItemData = ItemData;
                }

                // The recursion reaches nested submenus; each recursive call also builds a popup
                // from its own sub-list, but the top-level assignment below runs last, so
                // PopupMenu ends up built from the full top-level list.
                BuildPopupMenu(command.SubCommands);
            }

            // build the toolbar popup
            PopupMenu = new DiagramToolbarBuilder() { SelectedAction = Action }.BuildPopupMenu(contextSpecificCommands);
        }

        /// <summary>
        /// Commands are added in menu order; null entries are placed between groups.
        /// AddActionPropertiesCommands runs outside the try, so its exceptions reach the caller,
        /// while an exception in any later step stops the remaining steps and the commands
        /// collected so far are returned.
        /// </summary>
        public virtual List<ICommand> GetContextSpecificCommands()
        {
            var commands = new List<ICommand>();
            AddActionPropertiesCommands(commands);
            try
            {
                AddPreviewAndProfileCommands(commands);
                AddAnalyticsCommands(commands);
                AddVisualPropertiesCommands(commands);
                // Detached items get no Remove Action command.
                if (!Item.IsDetached)
                {
                    // no remove from workflow for Include action
                    commands.Add(new FlowCommandRemoveAction());
                }

                AddSharedActionCommands(commands);
                AddFileCommands(commands);
                AddRestCommands(commands);
                AddDatabaseCommands(commands);
                AddCDCCommands(commands);
                AddTemplateContextCommands(commands);
                AddGenerateXsdCommand(commands);
               AddPushdownCommands(commands);
                AddLLMCommands(commands);
                AddHelpCommands(commands);
                AddWorkflowCommand(commands);
                AddAlignCommands(commands);
            }
            catch { }
            return commands;
        }

        private void AddPushdownCommands(List<ICommand> commands)
        {
            // Nothing is added unless the current license package includes the "Pushdown" item.
            if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown"))
            {
                return;
            }

            // The mark-do-not-pushdown command is offered only in a DataflowDocument and only for
            // item data that does not implement IDonotSupportPushdown.
            if (FlowDocument is DataflowDocument && !(Action.ItemData is IDonotSupportPushdown))
            {
                commands.AddRange([new FlowCommandMarkDoNotPushdown()]);
            }
        }

        private void AddWorkflowCommand(List<ICommand> commands)
        {
            // Run controls are offered only for actions whose template type is Control, and never
            // inside an RDataflowDocument.
            if (TaskTemplate.TemplateType == FlowActionTemplateType.Control && !(FlowDocument is RDataflowDocument))
            {
                commands.AddRange([new FlowCommandMarkSkip(), new WorkflowCommandStartAtAction(),
                                  new WorkflowCommandRunUpto(), new WorkflowCommandRunThisAction()]);
            }
        }

        /// <summary>
        /// The help command always closes the list, after a null entry.
        /// </summary>
        private static void AddHelpCommands(List<ICommand> commands)
        {
            commands.Add(null);
            commands.Add(new FlowCommandHelp());
        }

        private void AddGenerateXsdCommand(List<ICommand> commands)
        {
            // Item data implementing ISupportsEditXsd is left out here because AddFileCommands
            // gives it the Edit Schema command instead.
            if (Action.OutboundMeta != null && !(Action.ItemData is ISupportsEditXsd) &&
                FlowDocument is DataflowDocument)
            {
                commands.Add(null);
                commands.Add(new FlowCommandGenerateXsd());
            }
        }

        private void AddTemplateContextCommands(List<ICommand> commands)
        {
            // Commands supplied by the template are kept when they are not document specific, or
            // when they report themselves applicable to this flow document.
            if (TaskTemplate is IProvidesContextCommand provider)
            {
                var list = provider.ContextCommandTypes;
                var list1 = new List<ICommand>();

                foreach (var cmd in list)
                {
                    if (cmd is ICommandDocumentSpecific commandDocSpecific)
                    {
                        if (commandDocSpecific.IsApplicable(FlowDocument))
                        {
                            list1.Add(cmd);
                        }
                    }
                    else
                    {
                        list1.Add(cmd);
                    }
                }

                // The null entry is added only when at least one template command survived the
                // filter, so an empty filter result adds nothing at all.
                if (list1.Count > 0)
                {
                    commands.Add(null);
                }

                commands.AddRange(list1.ToArray());
            }
        }
#region Actions

        protected void AddActionPropertiesCommands(List<ICommand> commands)
        {
            // Shared item data gets the change-shared-action command in place of Action Properties
            // only when the document allows shared actions and IsSharedActionLicensed() returns
            // true; in every other case Action Properties is added.
            if (FlowDocument.AllowsSharedActions && IsSharedActionLicensed())
            {
                if (ItemData.IsShared)
                {
                    commands.Add(new FlowCommandChangeSharedAction());
                }
                else
                {
                    commands.Add(new FlowCommandActionProperties());
                }
            }
            else
            {
                commands.Add(new FlowCommandActionProperties());
            }

            commands.Add(new FlowCommandRenameNode());
            // REST response items also get the command that renames the node to match the HTTP
            // status.
            if (ItemData is DataflowItemDataRestResponse)
            {
                commands.Add(new FlowCommandRenameToMatchHttpsStatus());
            }

            commands.Add(null);
        }
#endregion

#region Visual

        private void AddVisualPropertiesCommands(List<ICommand> commands)
        {
            commands.Add(null);

            // Collapse All Tree Nodes is offered only where the document supports preview for this
            // action.
            if (FlowDocument.SupportsPreview(Action))
            {
                commands.Add(new FlowCommandCollapseAllTreeNodes());
            }

            AddExpandCommands(commands);

            // Subclasses can turn AllowSorting off to drop the Sort command.
            if (AllowSorting)
            {
                commands.Add(new FlowCommandSort());
            }
        }
#endregion
#region Other
        private void AddFileCommands(List<ICommand> commands)
        {
            // Items backed by an editable file get an edit command bound to the file path read at
            // menu build time.
            if (ItemData is ISupportsEditFile supportsEditFile)
            {
                commands.Add(null);
                commands.Add(new FlowCommandEditFile(supportsEditFile.FilePath));
            }

            if (ItemData is ISupportsEditXsd)
            {
                commands.Add(new FlowCommandEditSchema());
            }
        }

        private void AddPreviewAndProfileCommands(List<ICommand> commands)
        {
            commands.Add(null);

            // Preview and profile commands need an attached action and a document that supports
            // preview for it; otherwise only the leading null entry is added.
            if (!Action.IsDetached && FlowDocument.SupportsPreview(Action))
            {
                // Output preview needs outbound metadata and is not offered for download path
                // generators.
                if (Action.OutboundMeta != null && !(Action.ItemData is DataflowItemDataDownloadPathGenerator))
                {
                    commands.Add(new FlowCommandPreview());
                }

                // CanPreview... is a kludge because InputOnly in ListGenerator will always return null for an InboundMeta
                if (Action.InboundMeta != null && Action.CanPreviewInbound)
                {
                    commands.Add(new FlowCommandPreviewInput());
                }

                // Layout generation preview is left out for generators that publish APIs and for
                // JSON builders.
                if (Action.ItemData is IGeneratesLayout generator && !(generator is ISupportApiPublishing) && !(generator is DataflowItemDataJsonBuilder))
                {
                    commands.Add(new FlowCommandPreviewGenerateLayout());
                }

                if (Action.ItemData is ISupportsPreviewRawData)
                {
                    commands.Add(new FlowCommandPreviewRawData());
                }

                if (Action.ItemData is DataflowItemDataRestOpenApi)
                {
                    commands.Add(new FlowCommandRestOpenApiResponsePreviewRawData());
                }

                if (Action.ItemData is ISupportsEtags)
                {
                    commands.Add(new ActionCommandsClearEtagCache());
                }

                // can't DQ an http/rest response, most likely xml or json
                if (Action.OutboundMeta != null)
                {
                    // Quick Profile needs outbound metadata and is not offered for HttpResponse
                    // actions.
                    if (Action.TemplateType != FlowActionTemplateType.HttpResponse)
                    {
                        commands.Add(new FlowCommandQuickProfile());
                    }
                }
            }
        }

        private static bool IsSharedActionLicensed()
        {
            return !JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleSharedAction");
        }

        private void AddSharedActionCommands(List<ICommand> commands)
        {
            // The shared-action commands are added only when IsSharedActionLicensed() returns
            // false and the document allows shared actions.
            if (IsSharedActionLicensed())
            {
                return;
            }
            if (FlowDocument.AllowsSharedActions)
            {
                commands.Add(null);

                // Shared items can be made local again or have their shared file edited; local
                // items can be saved as shared.
                if (ItemData.IsShared)
                {
                    commands.Add(new FlowCommandChangeActionToLocal());
                    commands.Add(new FlowCommandEditSharedActionFile());
                }
                else
                {
                    commands.Add(new FlowCommandSaveAsSharedAction());
                }
            }
        }

        protected void AddAlignCommands(List<ICommand> commands)
        {
            var align = new FlowCommandAlign();
            commands.Add(align);
            align.SubCommands.Add(new FlowCommandAlignLeft());
            align.SubCommands.Add(new FlowCommandAlignTop());
            align.SubCommands.Add(new FlowCommandAlignRight());
            align.SubCommands.Add(new FlowCommandAlignBottom());
        }
        protected void AddExpandCommands(List<ICommand> commands)
        {
            // AiNodeControl nodes get no auto-expand submenu.
            if (this is AiNodeControl)
            {
                return;
            }
            var expandMenu = new FlowCommandAutoExpandMenu();
            commands.Add(expandMenu);
            expandMenu.SubCommands.Add(new FlowCommandAutoExpandNode());
            expandMenu.SubCommands.Add(new FlowCommandAutoExpandNodeScreen());
        }

        protected void AddAnalyticsCommands(List<ICommand> commands)
        {
        }
        private void AddRestCommands(List<ICommand> commands)
        {
            if (ItemData is DataflowItemDataRestOpenApi)
            {
                commands.Add(new FlowCommandOpenRestApiConnection());
            }
        }

        private void AddLLMCommands(List<ICommand> commands)
        {
        }

        protected void AddDatabaseCommands(List<ICommand> commands)
        {
            // Table-backed items get a table submenu and a rename-to-table-name command, each
            // group preceded by a null entry.
            if (ItemData is ISupportsViewTableDataAndSchema)
            {
                commands.Add(null);
                var table = new FlowCommandDatabaseTable();
                commands.Add(table);
                table.SubCommands.Add(new FlowCommandShowTableInDbBrowser());
                table.SubCommands.Add(new FlowCommandViewTable());
                table.SubCommands.Add(new FlowCommandViewSchema());
                table.SubCommands.Add(new FlowCommandCreateTable());
                table.SubCommands.Add(new FlowCommandTruncateTable());

                commands.Add(null);
                commands.Add(new FlowCommandRenameToMatchTableName());
            }

            // Items with database info that are not REST APIs get a query window command; the
            // show-in-browser command is added here only when the table submenu above did not
            // already include it.
            if (ItemData is IHasDbInfo and not ISupportRestApi)
            {
                commands.Add(new FlowCommandOpenQueryWindow());
                if (!(ItemData is ISupportsViewTableDataAndSchema))
                {
                    commands.Add(new FlowCommandShowTableInDbBrowser());
                }
            }

            if(ItemData is DataflowItemDataQueryVectorDatabase)
            {
                commands.Add(new FlowCommandGenerateIndexforVectorFields());
            }
        }

        protected void AddCDCCommands(List<ICommand> commands)
        {
            if (ItemData is ISupportsCDC)
            {
                // A data-model source is checked before a database source, so item data matching
                // both gets only the data-model CDC submenu; ISupportsCDC items matching neither
                // type get nothing.
                if (ItemData is DataflowItemDataSourceDataModel)
                {
                    commands.Add(null);

                    var changeDataCaptureDataModelQuerySource = new FlowCommandChangeDataCaptureDataModelQuerySource();

                    commands.Add(changeDataCaptureDataModelQuerySource);

                    changeDataCaptureDataModelQuerySource.SubCommands.Add(new FlowCommandEnableTableChangeDataCaptureDataModelQuerySource());

                    changeDataCaptureDataModelQuerySource.SubCommands.Add(new FlowCommandPerformFullLoadDataModelQuerySource());

                    changeDataCaptureDataModelQuerySource.SubCommands.Add(new FlowCommandUndoLastRunChangeDataCaptureDataModelQuerySource());

                    changeDataCaptureDataModelQuerySource.SubCommands.Add(new FlowCommandResetChangeDataCaptureDataModelQuerySource());
                }
                else if (ItemData is DataflowItemDataSourceDatabase)
                {
                    commands.Add(null);

                    var changeDataCaptureDatabaseSource = new FlowCommandChangeDataCaptureDatabaseSource();

                    commands.Add(changeDataCaptureDatabaseSource);

                    changeDataCaptureDatabaseSource.SubCommands.Add(new FlowCommandEnableTableChangeDataCaptureDatabaseSource());

                    changeDataCaptureDatabaseSource.SubCommands.Add(new FlowCommandPerformFullLoadDatabaseSource());

                    changeDataCaptureDatabaseSource.SubCommands.Add(new FlowCommandUndoLastRunChangeDataCaptureDatabaseSource());

                    changeDataCaptureDatabaseSource.SubCommands.Add(new FlowCommandResetChangeDataCaptureDatabaseSource());

                    changeDataCaptureDatabaseSource.SubCommands.Add(new FlowCommandShowTrackedColumnsCDCDataBaseSource());
                }
            }
        }

        protected void AddWriteCommands(List<ICommand> commands)
        {
        }
#endregion
#region Tree Node

        /// <summary>
        /// Does nothing when there is no bound data; otherwise the data collapses its tree items,
        /// starting from a null argument.
        /// </summary>
        public void CollapseTreeSubnodes()
        {
            Data?.CollapseTreeSubnodes(null);
        }

        /// <summary>
        /// Returns the Diagram of the nearest GoXam Node ancestor.
        /// </summary>
        protected Northwoods.GoXam.Diagram GetDiagramTemp()
        {
            DependencyObject parent = VisualTreeHelper.GetParent(this);
            for (; parent != null && !(parent is Northwoods.GoXam.Node); parent = VisualTreeHelper.GetParent(parent))
                ;
            return (parent as Northwoods.GoXam.Node).Diagram;
        }

        public delegate void NodeHeaderDoubleClicked(object sender, EventArgs e);

        public event NodeHeaderDoubleClicked NodeHeaderDoubleClick;

        public bool AllowSorting { get; set; } = true;

        protected virtual void NodeHeader_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Since && binds tighter than ||, the event is taken when the double-click came from
            // inside a BaseNodeHeader, or at any spot for annotation and AI nodes; other
            // double-clicks are left unhandled.
            if (e.OriginalSource is DependencyObject dependencyObject && dependencyObject.FindVisualParent<BaseNodeHeader>() is not null || this is AnnotationNodeControl || this is AiNodeControl)
            {
                e.Handled = true;
                NodeHeaderDoubleClick?.Invoke(sender, e);
            }
        }

        protected virtual void Node_RightClick(object sender, MouseButtonEventArgs e)
        {
            var fe = e.OriginalSource as FrameworkElement;
            // A click whose source carries some other DataContext, such as a tree row, shows no
            // node menu; a source that is not a FrameworkElement still shows it.
            if (fe is { DataContext: not BaseNodeData })
            {
                return;
            }

            ShowContextMenu();
        }

        private void ShowContextMenu()
        {
            // select the item if its not selected
            var dc = GetDiagramControl();
            // With Shift held the node is added to the current selection; without it the selection
            // is replaced, and a node already selected keeps the selection as it is.
            if (dc?.Selection?.Contains(this) == false)
            {
                // clear selection unless shift is being pressed
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                {
                    dc.Selection.Clear();
                }

                dc.Selection.Add(this);
            }

            BuildContextMenu();

            // PopupMenu is assigned by BuildContextMenu just above, so it always holds the menu
            // for this click.
            PopupMenu.Show(this);
        }

        protected virtual void TreeViewItemPort_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Right-button presses and documents that are not a DiagramDocumentFlowModel are left
            // to other handlers.
            if (Document is not DiagramDocumentFlowModel campoDiagramDocument || e.ChangedButton == MouseButton.Right)
            {
                return;
            }

            // select the item if its not selected
            if (sender is IDiagramObject diagramObject)
            {
                var dc = GetDiagramControl();
                if (dc?.Selection?.Contains(diagramObject) == false)
                {
                    // clear selection unless shift is being pressed
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                    {
                        dc.Selection.Clear();
                    }

                    dc.Selection.Add(diagramObject);
                }
            }


            var diagram = GetDiagramTemp();

            // When the view allows linking, GoXam's linking tool is started with this node as its
            // start element, so dragging from a tree item port draws a new link.
            if (campoDiagramDocument.DiagramViewComponent.AllowLink && diagram != null)
            {
                diagram.LinkingTool.StartElement = this;
                diagram.CurrentTool = diagram.LinkingTool;
                diagram.CurrentTool.DoActivate();
            }
        }

        protected virtual void TreeViewItem_OutgoingLinkingPortClicked(object sender, EventArgs e)
        {
            // Not used
        }

        /// <summary>
        /// Draw and recompute all the links that are connected to this node
        /// </summary>
        protected void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            RedrawLinks();
        }

        /// <summary>
        /// Force a redraw of the lines connected to this node
        /// </summary>
        private void RedrawLinks()
        {
            // Route recomputation is queued on the dispatcher so it runs after pending layout
            // work; the port visibility adjustment below runs at once against the current node
            // height.
            Dispatcher.BeginInvoke(() =>
            {
                // this function will recompute points.
                foreach (var link in Node.LinksConnected)
                {
                    link.Route.RecomputePoints();
                }
            });
            ((CustomPartManager)GetDiagramTemp()?.PartManager)?.AdjustItemPortVisibilityBasedOnNodeHeight(this);
        }

        protected void BaseNodeControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on a Port, senders that are not diagram objects and documents of other types
            // are ignored, leaving port clicks to the port handlers.
            if (!(Document is DiagramDocumentFlowModel) ||
                IsPort(e.OriginalSource) ||
                sender is not IDiagramObject diagramObject)
            {
                return;
            }

            // select the item if its not selected
            var dc = GetDiagramControl();
            // Same Shift rule as the context menu: Shift adds to the selection, otherwise the
            // selection is replaced.
            if (dc?.Selection?.Contains(diagramObject) == false)
            {
                // clear selection unless shift is being pressed
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                {
                    dc.Selection.Clear();
                }

                dc.Selection.Add(diagramObject);
            }
        }

        private bool IsPort(object source)
        {
            var sender = (source as UIElement)?.FindVisualParent<Port>();
            if (sender == null)
            {
                return false;
            }

            return true;
        }

        protected void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // OverrideCursor applies to the whole application until it is reset, which is why the
            // leave handler sets it back to null.
            Mouse.OverrideCursor = Cursors.Hand;
        }

        protected void UIElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns false when the item's row lies above the visible area, true when it lies below
        /// it, and null when it is visible, not cached, or there is no laid-out scroll viewer.
        /// </summary>
        public bool? IsNodeTopOrBottom(string itemToCheck)
        {
            TreeScrollViewer ??= TreeView?.FindFirstVisualChild<ScrollViewer>();

            var scrollViewer = TreeScrollViewer;

            // Traverse up the path to find a cached ancestor (e.g. "A" if "A.B.C" isn't cached)
            string searchKey = itemToCheck;
            int index;

            while (true)
            {
                // For "A.B.C" the keys tried are "A.B.C", then "A.B", then "A"; a key with no dot,
                // or with its only dot first, that is not cached ends the search with null.
                if (Data.TreeItemCache.TryGetValue(searchKey, out index))
                {
                    break;
                }
                var lastDot = searchKey.LastIndexOf('.');
                if (lastDot <= 0) return null;
                searchKey = searchKey[..lastDot];
            }

            if (index < 0) return null;

            if (scrollViewer != null && scrollViewer.ViewportHeight > 0)
            {
                // Each row is taken as 16 units high; row index 10 gives 160, which with
                // VerticalOffset 200 returns false, and with offset 0 and ViewportHeight 100
                // returns true.
                var approxTop = (double)index * 16;

                if (approxTop <= scrollViewer.VerticalOffset)
                {
                    return false;
                }

                if (approxTop > scrollViewer.VerticalOffset + scrollViewer.ViewportHeight)
                {
                    return true;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the TreeViewItem corresponding to the selected NodePort by walking the tree
        /// </summary>
        private (TreeItem, int) FindPort(string currentItem)
        {
            int current = 0;
            var nodesStack = new Stack<TreeItem>();

            var item = Data?.Items?.FirstOrDefault();
            if (item == null)
            {
                return (null, current);
            }
            nodesStack.Push(item);

            while (nodesStack.Count > 0)
            {
                // Pop the node
                var node = nodesStack.Pop();

                // Since everything before the selectedNode should be expanded by default, we only need to
                // normalize for those children as we need not compute the entire tree
                if (node.IsExpanded)
                {
                    // Push the children of the node onto the stack in reverse order
                    // to preserve the order when popping
                    foreach (var child in node.Items.Reverse())
                    {
                        nodesStack.Push(child);
                    }
                }

                current++;
                if (node.PathString == currentItem)
                {
                    return (node, current);
                }
            }

            return (null, current);
        }

        private void AddItemToDiagramSelectedParts(TreeViewItemPort treeViewItemPort)
        {
            var diagramControl = GetDiagramControl();
            if (diagramControl != null)
            {
                diagramControl.SelectedTreeViewItemPort = treeViewItemPort;
            }
        }

        private void TreeViewItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus events bubble from any descendant; only those from a TreeViewItem that
            // contains a TreeViewItemPort are handled.
            var treeViewItemPort = CustomPartManager.FindVisualChild<TreeViewItemPort>(e.OriginalSource as TreeViewItem);

            if (treeViewItemPort != null)
            {
                // The focused port becomes the diagram selection and is recorded on the
                // DiagramControl; marking the event handled stops outer tree items from repeating
                // this for their own ports.
                GetDiagramControl()?.Selection?.Select(treeViewItemPort);
                AddItemToDiagramSelectedParts(treeViewItemPort);
                e.Handled = true;
            }
        }

        private void TreeViewItem_LostFocus(object sender, RoutedEventArgs e)
        {
            var treeViewItemPort = CustomPartManager.FindVisualChild<TreeViewItemPort>(e.OriginalSource as TreeViewItem);

            if (treeViewItemPort != null)
            {
                // Losing focus removes the port from the diagram selection only.
                GetDiagramControl()?.Selection?.Remove(treeViewItemPort);
                e.Handled = true;
            }
        }

        private void TreeViewItem_ExpandCollapse(object sender, RoutedEventArgs e)
        {
            // Not in Use
        }
#endregion
    }
}
