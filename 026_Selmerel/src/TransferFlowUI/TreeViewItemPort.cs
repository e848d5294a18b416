/*
 * Renders one row of a tree inside a GoXam diagram node as a WPF control with an incoming (left)
 * and an outgoing (right) port taken from its template. Most row data comes from a TreeItem
 * DataContext, and the two ports are registered in that item's node dictionary under path-based
 * keys. A right-click selects the row, builds a command list that depends on the row's kind and
 * item data, and shows it as a popup menu. Renaming runs through a template text box: Enter or
 * focus loss raises a text-changed event on the flow model, and Escape restores the old text.
 * Drag-over highlighting picks the left or right port from port visibility and mouse position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server.DiagramWPF;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using ICommand = Selmerel.Core.ICommand;
using Diagram = Northwoods.GoXam.Diagram;
using Node = Northwoods.GoXam.Node;

namespace Selmerel.TransferFlowUI;

public class TreeViewItemPort : Control, IFlowDiagramTreeNode, IDiagramTreeNodeWithPorts
{
    /// <summary>
    /// A single tooltip shared by every instance; HideBubbleToolTip collapses it whichever view is
    /// passed.
    /// </summary>
    private static readonly ToolTip _BubbleToolTip = new ToolTip();
    
    public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register(
        nameof(Direction), typeof(PortDirection), typeof(TreeViewItemPort),
        new PropertyMetadata(PortDirection.None));

    public static readonly DependencyProperty ImageTypeProperty = DependencyProperty.Register(
        nameof(ImageType), typeof(ImageType), typeof(TreeViewItemPort),
        new PropertyMetadata(ImageType.Root));

    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        nameof(Text), typeof(string), typeof(TreeViewItemPort), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty LeftMarginProperty = DependencyProperty.Register(
        nameof(LeftMargin), typeof(int), typeof(TreeViewItemPort), new PropertyMetadata(default(int)));
    
    public static readonly DependencyProperty IsBoldProperty =
        DependencyProperty.Register(nameof(IsBold), typeof(bool), typeof(TreeViewItemPort), new PropertyMetadata(default(bool)));

    public static readonly DependencyProperty FocusBgProperty = DependencyProperty.Register(
        nameof(FocusBg), typeof(Brush), typeof(TreeViewItemPort),
        new PropertyMetadata(Brushes.Transparent));
    
    public static readonly DependencyProperty FocusBorderProperty = DependencyProperty.Register(
        nameof(FocusBorder), typeof(Brush), typeof(TreeViewItemPort),
        new PropertyMetadata(Brushes.Transparent));
    
    /// <summary>
    /// The field is named LinkingPort but registers the property "LinkingPortBG", so bindings and
    /// the LinkingPortBG wrapper use that registered name.
    /// </summary>
    public static readonly DependencyProperty LinkingPort = DependencyProperty.Register(
        "LinkingPortBG", typeof(string), typeof(TreeViewItemPort),
        new PropertyMetadata("White"));

    /// <summary>
    /// The change callback rewrites LinkingPortBG to the active or inactive linking colour.
    /// </summary>
    public static readonly DependencyProperty IsLinkPortFocusedProperty = DependencyProperty.Register(
        nameof(IsLinkPortFocused), typeof(bool), typeof(TreeViewItemPort),
        new PropertyMetadata(false, OnIsLinkPortFocusedChanged));

    /// <summary>
    /// The change callback recomputes the focus brushes and the TreeItem selection, and it fires
    /// only when the value actually changes.
    /// </summary>
    public static readonly DependencyProperty IsTreeViewItemFocusedProperty = DependencyProperty.Register(
        nameof(IsTreeViewItemFocused), typeof(bool), typeof(TreeViewItemPort),
        new PropertyMetadata(false, OnIsTreeViewItemFocusedChanged));

    public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(
    nameof(IsEditing), typeof(bool), typeof(TreeViewItemPort), new PropertyMetadata(false));

    public PortDirection Direction
    {
        get { return (PortDirection)GetValue(DirectionProperty); }
        set { SetValue(DirectionProperty, value); }
    }

    public ImageType ImageType
    {
        get { return (ImageType)GetValue(ImageTypeProperty); }
        set { SetValue(ImageTypeProperty, value); }
    }

    public string Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public int LeftMargin
    {
        get { return (int)GetValue(LeftMarginProperty); }
        set { SetValue(LeftMarginProperty, value); }
    }

    public bool IsBold
    {
        get { return (bool)GetValue(IsBoldProperty); }
        set { SetValue(IsBoldProperty, value); }
    }

    public Brush FocusBg
    {
        get { return (Brush)GetValue(FocusBgProperty); }
        set { SetValue(FocusBgProperty, value); }
    }

    public Brush FocusBorder
    {
        get { return (Brush)GetValue(FocusBorderProperty); }
        set { SetValue(FocusBorderProperty, value); }
    }

    public string LinkingPortBG
    {
        get { return (string)GetValue(LinkingPort); }
        set { SetValue(LinkingPort, value); }
    }

    public bool IsLinkPortFocused
    {
        get { return (bool)GetValue(IsLinkPortFocusedProperty); }
        set { SetValue(IsLinkPortFocusedProperty, value); }
    }

    /// <summary>
    /// The parameter hides the property of the same name; the callback passes the new value, so the
    /// colour follows the argument and not a second property read.
    /// </summary>
    private void UpdatePortState(bool IsLinkPortFocused)
    {
        if (IsLinkPortFocused)
        {
            LinkingPortBG = DiagramConstants.ActiveLinkingPortBG;
        }
        else
        {
            LinkingPortBG = DiagramConstants.InactiveLinkingPortBG;
        }
    }

    public static void OnIsLinkPortFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (TreeViewItemPort)d;
        control.UpdatePortState((bool)e.NewValue);
    }
    
    public bool IsTreeViewItemFocused
    {
        get => (bool)GetValue(IsTreeViewItemFocusedProperty);
        set => SetValue(IsTreeViewItemFocusedProperty, value);
    }

    /// <summary>
    /// Rebuilt from the diagram's current links on every access, with nothing cached.
    /// </summary>
    public IEnumerable<IDiagramLink> Links => GetLinks();

    public IDiagramPort RightPort { get; set; }

    public IDiagramPort LeftPort { get; set; }

    /// <summary>
    /// The top-level object must be a GoXam Node, or the dereference throws; the result is null
    /// when the node's diagram model is not a DiagramDocumentFlowModel.
    /// </summary>
    public IDiagramDocument Document => (((IDiagramObject)this).TopLevelObject as Node).Diagram.Model as DiagramDocumentFlowModel;

    /// <summary>
    /// Filled lazily on first access and not reset afterwards. If the lookup returns null (no
    /// parent found), it is tried again on the next access.
    /// </summary>
    private IDiagramObject _DiagramObjectParent;

    IDiagramObject IDiagramObject.DiagramObjectParent =>
        _DiagramObjectParent ?? (_DiagramObjectParent = GetDiagramObjectParent());

    /// <summary>
    /// Walks up from the visual parent of this control's TreeViewItem and stops at the first
    /// TreeViewItem (the parent tree row) or IDiagramObject. For a TreeViewItem, it returns that
    /// item's own TreeViewItemPort child. It returns null when the top of the visual tree is
    /// reached first.
    /// </summary>
    IDiagramObject GetDiagramObjectParent()
    {
        var parent = VisualTreeHelper.GetParent(CustomPartManager.GetTreeViewItem(this));

        while (!(parent is TreeViewItem) && !(parent is IDiagramObject))
        {
            if (parent == null) return null;

            parent = VisualTreeHelper.GetParent(parent);
        }

        if (parent is TreeViewItem)
            return CustomPartManager.FindVisualChild<TreeViewItemPort>(parent);

        return parent as IDiagramObject;
    }

    /// <summary>
    /// Both accessors need DataContext to be a TreeItem, or they throw. The getter reads the item's
    /// PortDirection and the setter writes its Direction.
    /// </summary>
    public PortDirection PortDirection
    {
        get { return (DataContext as TreeItem).PortDirection; }
        set { (DataContext as TreeItem).Direction = value; }
    }

    public bool SuspendsUpdates { get; set; }

    /// <summary>
    /// Looks for the GoXam Diagram at the visual parent or, failing that, the grandparent only. If
    /// neither level is a Diagram, the row reports no links.
    /// </summary>
    private IEnumerable<IDiagramLink> GetLinks()
    {
        var parent = VisualTreeHelper.GetParent(this);

        if (parent != null && !(parent is Northwoods.GoXam.Diagram))
            parent = VisualTreeHelper.GetParent(parent);

        if (!(parent is Northwoods.GoXam.Diagram diagram))
            return Enumerable.Empty<IDiagramLink>();
        
        // A link counts when either of this row's ports is an end of it. Each match is wrapped anew
        // on every enumeration.
        var ports = new[] { LeftPort, RightPort }.OfType<FrameworkElement>().ToList();
        return diagram.Links
            .Where(link => ports.Contains(link.FromPort) || ports.Contains(link.ToPort))
            .Select(link => BaseLinkControl.CreateDiagramLink(link));
    }

    /// <summary>
    /// Ignores objects of other types, so the callback cannot throw on a wrong sender.
    /// </summary>
    private static void OnIsTreeViewItemFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TreeViewItemPort control) return;

        var isFocused = IsControlFocused(control, e);
        control.UpdateVisualState(isFocused);
    }

    /// <summary>
    /// A row counts as focused when it is in the selection of the active diagram document's view,
    /// or when the new property value is true. A selected row therefore stays highlighted even when
    /// the property is set to false.
    /// </summary>
    private static bool IsControlFocused(TreeViewItemPort control, DependencyPropertyChangedEventArgs e)
    {
        return ((IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.DiagramView?.Selection
                   ?.Contains(control)
               ?? false)
               || (bool)e.NewValue;
    }

    /// <summary>
    /// Creates new brushes from fixed colours on every call and mirrors the state into
    /// TreeItem.IsSelected, which throws if DataContext is not a TreeItem.
    /// </summary>
    private void UpdateVisualState(bool isFocused)
    {
        FocusBg = isFocused
            ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CEECFA"))
            : Brushes.Transparent;
        FocusBorder = isFocused
            ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D5DADF"))
            : Brushes.Transparent;

        (DataContext as TreeItem).IsSelected = isFocused;
    }
    #region Variables

    /// <summary>
    /// Both sizes are 8 by 8; the legacy-colour branches of MarkPortDroppable and
    /// UnMarkPortDroppable apply them to the port.
    /// </summary>
    readonly Size _NormalPortSize = new Size(8, 8);

    readonly Size _DropPortSize = new Size(8, 8);

    #endregion Variables

    #region Constructors

    /// <summary>
    /// Handlers are hooked for the object's lifetime, and nothing shown detaches them.
    /// </summary>
    public TreeViewItemPort()
    {
        this.DataContextChanged += TreeViewItemPort_DataContextChanged;
        MouseRightButtonUp += StackPanel_MouseRightButtonUp;
    }

    /// <summary>
    /// Registers the ports under prefix + PathString + "InMap"/"OutMap". For example, path
    /// "Root/Id" gives "Root/IdInMap", or "overviewRoot/IdInMap" inside an Overview diagram. If the
    /// template is not applied yet, the ports are still null here, and OnApplyTemplate repeats the
    /// registration once they exist.
    /// </summary>
    void TreeViewItemPort_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        var meta = DataContext as TreeItem;
        if (meta != null)
        {
            //Hardcode to make clear that this node is belongs to Overview.
            string prefix = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;
            meta.Node.AddToDictionary(prefix+meta.PathString + "InMap", LeftPort as FrameworkElement);
            meta.Node.AddToDictionary(prefix+meta.PathString + "OutMap", RightPort as FrameworkElement);
        }
    }

    #endregion Constructors

    #region Events

    public delegate void LinkingPortClicked(object sender, EventArgs e);
    
    public event LinkingPortClicked LinkingPortClick;
    
    /// <summary>
    /// Raises LinkingPortClick with this control as sender and empty event arguments; it does
    /// nothing when there are no subscribers.
    /// </summary>
    public void OnLinkingPortClick()
    {
        LinkingPortClick?.Invoke(this, new EventArgs());
    }
    
    void LinkingPort_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        OnLinkingPortClick();
    }
    
    #endregion

    #region IDiagramObject

    /// <summary>
    /// Null when DataContext is not a TreeItem.
    /// </summary>
    public string ObjectPath => (DataContext as TreeItem)?.PathString;

    /// <summary>
    /// A row without a meta element counts as a header (object) row; this throws if DataContext is
    /// not a TreeItem.
    /// </summary>
    public bool IsHeader => (DataContext as TreeItem).MetaElement == null;

    public IFlowTreeNode ParentNode => (this as IFlowTreeNode).Parent;
    
    public IMetaObject Meta => (DataContext as TreeItem)?.Meta;

    /// <summary>
    /// Recomputed on every access by walking the whole parent chain.
    /// </summary>
    public int Depth => GetDepth();
    
    /// <summary>
    /// Counts from 1 for a row without a tree parent, so its child row has depth 2. Each step casts
    /// the parent to TreeViewItemPort, so any other IFlowTreeNode in the chain throws.
    /// </summary>
    private int GetDepth()
    {
        int depth = 1;
        var currentNode = this;

        while (currentNode.ParentNode != null)
        {
            depth++;
            currentNode = (TreeViewItemPort)currentNode.ParentNode;
        }

        return depth;
    }
    
    public MemberType MemberType => (DataContext as TreeItem).MemberType;

    public IFlowItemData Action => (DataContext as TreeItem)?.ItemData;

    public IMetaElement MetaElement => (DataContext as TreeItem)?.MetaElement;

    public IDiagramTextNode HeaderNode => null;

    /// <summary>
    /// Null when the cached diagram-object parent is not an IFlowTreeNode.
    /// </summary>
    IFlowTreeNode IFlowTreeNode.Parent => ((IDiagramObject)this).DiagramObjectParent as IFlowTreeNode;

    /// <summary>
    /// Header rows (null meta element) get object commands and element rows get action commands;
    /// both then get meta-transform commands. Null entries are inserted between groups, and the
    /// list goes unchanged to the popup builder.
    /// </summary>
    protected List<ICommand> GetContextSpecificCommands()
    {
        var commands = new List<ICommand>();

        if (MetaElement == null)
        {
            AddObjectNodeCommands(commands);
        }
        else
        {
            AddActionNodeCommand(commands);
        }

        AddMetaTransformCommands(commands);

        return commands;
    }

    /// <summary>
    /// Sets the menu order: remove commands, optional add-action commands, node removal, then
    /// layout copy and paste, then locate, collection and single-instance commands.
    /// </summary>
    private void AddObjectNodeCommands(List<ICommand> commands)
    {
        commands.Add(new FlowCommandTreeNodeRemoveAllElements(this));
        commands.Add(new FlowCommandTreeNodeRemoveAllMaps(this));
        AddAddActionCommands(commands);
        commands.Add(new FlowCommandTreeNodeRemoveObjectNode(this));
        commands.Add(null);

        //adding other commands
        commands.Add(new FlowCommandTreeNodeCopyLayout(this));
        commands.Add(new FlowCommandTreeNodePasteLayout(this));
        commands.Add(new FlowCommandTreeNodePasteLayoutReplace(this));
        commands.Add(new FlowCommandTreeNodePasteLayoutAddElements(this));
        commands.Add(null);

        commands.Add(new FlowCommandTreeNodeLocateParent(this));
        commands.Add(new FlowCommandTreeNodeMakeCollection(this));
        commands.Add(new FlowCommandTreeNodeMakeSingleInstance(this));
    }
    
    /// <summary>
    /// Analytics or visualization item data may veto the add-action commands based on the row text.
    /// A veto skips both the transform and the write command groups.
    /// </summary>
    private void AddAddActionCommands(List<ICommand> commands)
    {
        if (Action is DataflowItemDataAnalytics analyticsDataflow
            && !analyticsDataflow.CanAddAddActionCommands(Text))
            return;
        
        if (Action is DataflowItemDataVisualization visualizationDataflow &&
            !visualizationDataflow.CanAddAddActionCommands(Text))
            return;
        
        var builder = new DataflowToolbarBuilder();
        builder.AddAddActionTransformCommands(commands, this);
        builder.AddActionWriteCommands(commands, this);
    }

    /// <summary>
    /// Data-model entity rows get only entity commands. The element-action, remove, locator and
    /// normalize/denormalize groups are skipped for them.
    /// </summary>
    private void AddActionNodeCommand(List<ICommand> commands)
    {
        if (Action is DataModelItemDataEntityBase)
        {
            AddDataModelEntityCommands(commands);
            return;
        }

        AddAddElementActionCommands(commands);
        AddElementRemoveCommands(commands);
        AddMapLocatorCommands(commands);
        AddNormalizeTransformationCommands(commands);
        AddDenormalizeTransformationCommands(commands);
    }

    /// <summary>
    /// Adds commands only for table entities whose row element is a DbLayoutField; any other
    /// combination adds nothing.
    /// </summary>
    private void AddDataModelEntityCommands(List<ICommand> commands)
    {
        if (Action is not DataModelItemDataEntityTable entityItem)
            return;

        var popup = new DataModelGeneralElementPopupMenuFlow();
        if (MetaElement is DbLayoutField element)
        {
            commands.AddRange(popup.GetElementPopupCommands(entityItem, element, this));
        }
    }

    private void AddAddElementActionCommands(List<ICommand> commands)
    {
        var builder = new DataflowToolbarBuilder();
        builder.AddActionsForElementCommands(commands, this);
    }

    /// <summary>
    /// Action must be non-null here, since the call is made on it directly. The separator and both
    /// remove commands are added together or not at all.
    /// </summary>
    private void AddElementRemoveCommands(List<ICommand> commands)
    {
        if (Action.CanAddRemoveElement(ObjectPath))
        {
            commands.Add(null);
            commands.Add(new FlowCommandTreeNodeRemoveElement(this));
            commands.Add(new FlowCommandTreeNodeRemoveElementCascade(this));
        }
    }

    /// <summary>
    /// Locate-parent is always added. Both adds the source and destination locators, while None
    /// adds neither.
    /// </summary>
    private void AddMapLocatorCommands(List<ICommand> commands)
    {
        commands.Add(new FlowCommandTreeNodeLocateParent(this));

        if (PortDirection is PortDirection.Incoming or PortDirection.Both)
            commands.Add(new FlowCommandTreeNodeLocateMappedSource(this));
        if (PortDirection is PortDirection.Outgoing or PortDirection.Both)
            commands.Add(new FlowCommandTreeNodeLocateMappedDestinations(this));
    }

    private void AddDenormalizeTransformationCommands(List<ICommand> commands)
    {
        if (Action is DataflowItemDataDenormalize)
        {
            commands.Add(null);
            commands.Add(new FlowCommandTreeNodeDenormalizeApplyToAllGroupsWithSimilarNames(this));
        }
    }

    private void AddNormalizeTransformationCommands(List<ICommand> commands)
    {
        if (Action is DataflowItemDataNormalize)
        {
            commands.Add(null);
            commands.Add(new FlowCommandTreeNodeApplyToAllGroups(this));
            commands.Add(new FlowCommandTreeNodeNormalizeApplyToAllGroupsWithSimilarNames(this));
        }
    }

    /// <summary>
    /// A null action also returns early, because the negated type pattern matches null. Only header
    /// rows get the collapse-subnodes command.
    /// </summary>
    private void AddMetaTransformCommands(List<ICommand> commands)
    {
        var action = Action;

        if (action is not ISupportsInboundMetaTransform and not ISupportsOutboundMetaTransform)
            return;

        commands.Add(null);

        commands.Add(new FlowCommandTreeNodeMetaTransfomLayout(this));

        if (IsHeader)
        {
            commands.Add(new FlowCommandTreeNodeMetaTransformCollapseSubnodes(this));
        }

        commands.Add(new FlowCommandTreeNodeMetaTransformHide(this));
    }
    #endregion

    #region Interface Members

    #region Rename

    /// <summary>
    /// The casts throw if a named template part has another type, and a missing RenameTextBox makes
    /// the handler hookup throw. The port registration repeats here because the ports are only
    /// known after the template is applied.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        LeftPort = (Port)Template.FindName("IncomingPort", this);
        RightPort = (Port)Template.FindName("OutgoingPort", this);
        ContainerBorder = (Border)Template.FindName("ContainerBorder", this);
        RenameTextBox = (TextBox)Template.FindName("RenameTextBox", this);

        RenameTextBox.LostFocus += OnRenameTextBoxLostFocus;
        RenameTextBox.KeyUp += OnRenameTextBoxKeyUp;

        var meta = DataContext as TreeItem;
        if (meta != null)
        {
            //Hardcode to make clear that this node is belongs to Overview.
            string prefix = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;
            meta.Node.AddToDictionary(prefix+ meta.PathString + "InMap", LeftPort as FrameworkElement);
            meta.Node.AddToDictionary(prefix+ meta.PathString + "OutMap", RightPort as FrameworkElement);
        }
    }

    /// <summary>
    /// Switches to editing mode, then focuses the box and selects all its text so typing replaces
    /// the current name.
    /// </summary>
    public void Rename(DiagramViewFlowBaseWpf diagramView)
    {
        IsEditing = true;

        RenameTextBox.Focus();
        RenameTextBox.SelectAll();
    }

    public bool IsEditing
    {
        get => (bool)GetValue(IsEditingProperty);
        set => SetValue(IsEditingProperty, value);
    }

    /// <summary>
    /// Losing focus commits. After an Enter commit, IsEditing is already false, so this later call
    /// returns without raising a second change.
    /// </summary>
    private void OnRenameTextBoxLostFocus(object sender, RoutedEventArgs e)
    {
      CommitRename();
    }
    
    /// <summary>
    /// Only Enter and Escape act; other keys just edit the text.
    /// </summary>
    private void OnRenameTextBoxKeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            CommitRename();  
        }
        else if (e.Key == Key.Escape)
        {
            CancelRename(); 
        }
    }

    /// <summary>
    /// IsEditing is cleared even when the model update fails, because UpdateMetaName catches its
    /// own exceptions.
    /// </summary>
    private void CommitRename()
    {
        if(!IsEditing) return;
        
        UpdateMetaName();
      
        IsEditing = false;
    }
    
    /// <summary>
    /// Only element rows are renamed; header rows do nothing. The new text goes to the flow model
    /// together with the enclosing BaseNodeControl, and Text itself is not changed here. Any
    /// exception is shown in an error box instead of being propagated.
    /// </summary>
    private void UpdateMetaName()
    {
        try
        {
            var metaObj = DataContext as TreeItem;
            if (metaObj != null && metaObj.MetaElement != null)
            {
                var parentNode = FrameworkElementExtensionMethods.FindVisualParent<BaseNodeControl>(this);
                var nodeParentElement = parentNode.FindVisualParent<Northwoods.GoXam.Diagram>();

                if (nodeParentElement?.Model is not DiagramDocumentFlowModel diagram) return;

                diagram.RaiseNodeElementTextChanged(parentNode, metaObj, RenameTextBox.Text);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// Leaves editing mode first, so the focus loss that may follow finds IsEditing false and
    /// commits nothing.
    /// </summary>
    private void CancelRename()
    {
        IsEditing = false;
        RenameTextBox.Text = Text;
    }

    #endregion Rename

    #region DrawsInsertionLine

    [NonSerialized]
    bool myDrawsInsertionLine;

    /// <summary>
    /// Redraws only on a real change, so setting the same value repeatedly costs nothing.
    /// </summary>
    public bool DrawsInsertionLine
    {
        get
        {
            return this.myDrawsInsertionLine;
        }
        set
        {
            if (this.myDrawsInsertionLine != value)
            {
                this.myDrawsInsertionLine = value;
                this.InvalidateVisual();
            }
        }
    }

    internal TextBox RenameTextBox;
    internal Border ContainerBorder;

    #endregion DrawsInsertionLine

    #region Port Highlight/Unhighlight

    /// <summary>
    /// ContainerBorder comes from the template, so this throws before OnApplyTemplate has run.
    /// </summary>
    public void UnhighlightPorts()
    {
        this.DrawsInsertionLine = false;

        ContainerBorder.BorderBrush = null;
    }

    /// <summary>
    /// The insertion-line flag is set even when no drop is possible. For example, with both ports
    /// hidden the drop action is None, the border stays cleared, and DrawsInsertionLine stays true.
    /// </summary>
    public void HighlightPort(IDiagramViewComponent viewComponent)
    {
        this.DrawsInsertionLine = true;

        ContainerBorder.BorderBrush = null;

        if (this.GetDroppablePort(viewComponent) == null) return;

        ContainerBorder.BorderBrush = Brushes.SeaGreen;
    }

    /// <summary>
    /// Objects that are not Ports are ignored. The new-colour branch widens the port to 2 and
    /// leaves its height alone; the legacy branch sets 8 by 8 in red.
    /// </summary>
    void MarkPortDroppable(IDiagramPort port)
    {
        var customPort = port as Port;

        if (customPort == null)
            return;

        if (FlowColors.USE_NEW_COLORS)
        {
            var portBorderColor = FlowColors.Instance.DroppablePortBorderColor;
            var brush = new SolidColorBrush(Color.FromArgb(portBorderColor.A, portBorderColor.R, portBorderColor.G, portBorderColor.B));

            customPort.Foreground = brush;
            customPort.Width = 2.0;
        }
        else
        {
            customPort.Width = _DropPortSize.Width;
            customPort.Height = _DropPortSize.Height;
            customPort.Foreground = Brushes.Red;
        }
    }

    /// <summary>
    /// Maps the drop action to a port: None gives no port, InsertBefore the left port, and
    /// InsertAfter the right port.
    /// </summary>
    private IDiagramPort GetDroppablePort(IDiagramViewComponent viewComponent)
    {
        var dropAction = GetDropAction(viewComponent);
        if (dropAction == DropAction.None)
        {
            return null;
        }
        else if (dropAction == DropAction.InsertBefore)
        {
            return LeftPort;
        }
        else
        {
            return RightPort;
        }
    }
    
    /// <summary>
    /// Only the left port visible gives InsertBefore, and only the right gives InsertAfter. With
    /// both visible, the port nearer the last mouse point wins when a DiagramControl is passed,
    /// otherwise InsertBefore. With neither visible, the result is None. A port that is not a Port
    /// counts as hidden.
    /// </summary>
    public DropAction GetDropAction(IDiagramViewComponent viewComponent = null)
    {
        DropAction dropAction = DropAction.None;

        bool incomingPortVisible = (LeftPort as Port)?.IsVisible ?? false;
        bool outgoingPortVisible = (RightPort as Port)?.IsVisible ?? false;
        
        if (incomingPortVisible && !outgoingPortVisible)
        {
            dropAction = DropAction.InsertBefore;
        }
        else if (!incomingPortVisible && outgoingPortVisible)
        {
            dropAction = DropAction.InsertAfter;
        }
        else if (incomingPortVisible && outgoingPortVisible)
        {
            var diagram = (viewComponent as DiagramControl)?.myDiagram;
            if (diagram != null)
            {
                var point = diagram.LastMousePointInModel;

                if (PickNearstPort(point, diagram) == LeftPort)
                    dropAction = DropAction.InsertBefore;
                else
                    dropAction = DropAction.InsertAfter;
            }
            else
            {
                dropAction = DropAction.InsertBefore;
            }
        }

        return dropAction;
    }
    
    public void HideBubbleToolTip(IDiagramViewComponent view)
    {
        _BubbleToolTip.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Compares horizontal distance only, measured from each port's top-left corner transformed
    /// into model coordinates. For example, mouse X 105 with ports at 100 and 300 gives 5 against
    /// 195, so the left port wins, and ties also go left. Both ports must be Port instances.
    /// </summary>
    private IDiagramPort PickNearstPort(Point point, Northwoods.GoXam.Diagram diagram)
    {
        var incomingPortPositionAtView = (LeftPort as Port).TransformToAncestor(diagram).Transform(new Point(0, 0));
        var outgoingPortPositionAtView = (RightPort as Port).TransformToAncestor(diagram).Transform(new Point(0, 0));

        var incomingPortPositionAtModel = diagram.Panel.TransformViewToModel(incomingPortPositionAtView);
        var outgoingPortPositionAtModel = diagram.Panel.TransformViewToModel(outgoingPortPositionAtView);

        var leftDistance = Math.Abs(point.X - incomingPortPositionAtModel.X);
        var rightDistance = Math.Abs(point.X - outgoingPortPositionAtModel.X);

        if (leftDistance <= rightDistance)
            return LeftPort;
        else
            return RightPort;
    }
    
    /// <summary>
    /// Reverses MarkPortDroppable, with width 1 in the new-colour branch and 8 by 8 in black in the
    /// legacy branch.
    /// </summary>
    void UnMarkPortDroppable(IDiagramPort port)
    {
        var customPort = port as Port;
        if (customPort != null)
        {
            if (FlowColors.USE_NEW_COLORS)
            {
                var portBorderColor = FlowColors.Instance.DefaultPortBorderColor;
                var brush = new SolidColorBrush(Color.FromArgb(portBorderColor.A, portBorderColor.R, portBorderColor.G, portBorderColor.B));

                customPort.Foreground = brush;
                customPort.Width = 1.0;
            }
            else
            {
                customPort.Width = _NormalPortSize.Width;
                customPort.Height = _NormalPortSize.Height;
                customPort.Foreground = Brushes.Black;
            }
        }
    }

    #endregion Port Highlight/Unhighlight

    #region Context Menu Items

    /// <summary>
    /// Replaced by a newly built menu on every right-click.
    /// </summary>
    PopupMenuBase PopupMenu;

    void BuildPopupMenu(List<ICommand> contextSpecificCommands)
    {
        var builder = new DiagramToolbarBuilder();
        PopupMenu = builder.BuildNodePopupMenu(contextSpecificCommands);
    }

    /// <summary>
    /// Selects this row in the active diagram view before building commands, so the command list
    /// and the focus state see the row as selected.
    /// </summary>
    void StackPanel_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.DiagramView?.Selection?.Select(this);
        var contextSpecificCommands = GetContextSpecificCommands();
        BuildPopupMenu(contextSpecificCommands);

        Focus();

        PopupMenu.Show(null);
    }

    #endregion

    /// <summary>
    /// Returns the same object as Action, which is null when DataContext is not a TreeItem.
    /// </summary>
    public IFlowItemData GetItemData()
    {
        return Action;
    }

    public bool IsItemDataDataModel() => Action is DataModelItemDataEntityBase;
    #endregion Interface Members
}
