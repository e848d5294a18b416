/*
 * Diagram link panel that ties a GoXam link to its BaseLinkData and exposes it through the flow
 * and diagram link interfaces. When loaded it subscribes to the data's property changes and
 * registers itself on the data, then applies or clears orthogonal routing whenever the data's
 * Orthogonal flag changes. The Link, the parent diagram object and the end nodes are found by
 * walking up the visual tree, with Link and the parent object cached once found. A right mouse
 * button release selects the link and shows a popup built from the context commands, and double
 * clicks are raised as MouseDoubleClick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.TransferFlowUI;

public abstract class BaseLinkControl : LinkPanel, IFlowLink, IDiagramLink
{
    public BaseLinkControl()
    {
        // Setup waits for Loaded because it needs the data context and the visual parents that
        // lead to the Link.
        Loaded += BaseLinkControl_Loaded;
        MouseDown += BaseLinkControl_MouseDown;
    }

    private Port IncomingPort
    {
        get;
        set;
    }

    private Port OutgoingPort
    {
        get;
        set;
    }

    private void BaseLinkControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Skips setup when the part binding carries no data.
        if (Data == null)
        {
            return;
        }

        Data.PropertyChanged += DataOnPropertyChanged;
        Data.LinkControl = this;

        // Orthogonal links become reshapable with Bezier-rounded corners of radius 10; other links
        // only become non-reshapable and keep the route settings they already have.
        if (Data.Orthogonal)
        {
            Link.Reshapable = true;
            // Set initial orthogonal settings
            Link.Route.Curve = LinkCurve.Bezier;
            Link.Route.Routing = LinkRouting.Orthogonal;
            Link.Route.Corner = 10;
        }
        else
        {
            Link.Reshapable = false;
        }
    }
    
    /// <summary>
    /// Only Orthogonal changes are handled; turning it off resets curve, routing and corner to
    /// plain values so the link drops its rounded right-angle path.
    /// </summary>
    private void DataOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BaseLinkData.Orthogonal))
        {
            if (Data.Orthogonal)
            {
                Link.Reshapable = true;
                Link.Route.Curve = LinkCurve.Bezier;
                Link.Route.Routing = LinkRouting.Orthogonal;
                Link.Route.Corner = 10;
            }
            else
            {
                Link.Route.Curve = LinkCurve.None;
                Link.Route.Routing = LinkRouting.Normal;
                Link.Route.Corner = 0;
                Link.Reshapable = false;
            }
        }
    }

    public BaseLinkData Data
    {
        get
        {
            // The cast throws if DataContext holds anything other than a GoXam part binding.
            return (BaseLinkData)((PartManager.PartBinding)DataContext).Data;
        }
    }

    public FlowDocumentItemLink Connector
    {
        get { return Data.Connector; }
        set { Data.Connector = value; }
    }

    public IDiagramDocument Document => Link?.Diagram?.Model as DiagramDocumentFlowModel;

    /// <summary>
    /// Returns null until both ports exist. A from port ID ending in In or InMap is treated as the
    /// input end, so the ends are swapped: with a from port ID of DataIn, FromNode is the node
    /// around ToPort.
    /// </summary>
    public IDiagramNode FromNode
    {
        get
        {
            if (Link?.FromPort == null || Link?.ToPort == null)
            {
                return null;
            }

            if (!Link.FromPortId.EndsWith("In") && !Link.FromPortId.EndsWith("InMap"))
            {
                return GetDiagramNodeParent(Link.FromPort);
            }

            return GetDiagramNodeParent(Link.ToPort);
        }
    }

    public IDiagramNode ToNode
    {
        // Uses the same In and InMap test as FromNode, so the two always return opposite ends.
        get
        {
            if (Link?.FromPort == null || Link?.ToPort == null)
            {
                return null;
            }

            if (!Link.FromPortId.EndsWith("In") && !Link.FromPortId.EndsWith("InMap"))
            {
                return GetDiagramNodeParent(Link.ToPort);
            }

            return GetDiagramNodeParent(Link.FromPort);
        }
    }

    public IDiagramPort FromPort => Link.ToPort as IDiagramPort;

    private IDiagramObject _DiagramObjectParent;
    /// <summary>
    /// The walk result is cached only when it is not null, so a failed lookup is retried on the
    /// next read.
    /// </summary>
    IDiagramObject IDiagramObject.DiagramObjectParent => _DiagramObjectParent ??= GetDiagramObjectParent();
    private IDiagramObject GetDiagramObjectParent()
    {
        var parent = VisualTreeHelper.GetParent(this);
        while (parent is not IDiagramObject)
        {
            if (parent is null)
            {
                return null;
            }

            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as IDiagramObject;
    }

    /// <summary>
    /// Starts at the port element itself and climbs until it meets an IDiagramNode, returning null
    /// if it passes the root first.
    /// </summary>
    private IDiagramNode GetDiagramNodeParent(FrameworkElement element)
    {
        var parent = (DependencyObject)element;

        while (parent is not IDiagramNode)
        {
            if (parent is null)
            {
                return null;
            }

            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as IDiagramNode;
    }

    private Link _Link;
    public Link Link
    {
        // The walked result is cached; CreateDiagramLink sets the link directly, so controls found
        // from a Link skip the walk.
        get => _Link ??= GetLink();
        set => _Link = value;
    }

    private Link GetLink()
    {
        var parent = VisualTreeHelper.GetParent(this);
        while (parent is not null && parent is not Northwoods.GoXam.Link)
        {
            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as Link;
    }

    public bool SuspendsUpdates { get; set; }

    public bool Orthogonal { get; internal set; }

    public void Decorate()
    {
    }

    public void Refresh()
    {
    }

    public void Unlink()
    {
        // Does nothing when the link has no diagram or the model is not a
        // DiagramDocumentFlowModel.
        Document?.Remove(this);
    }

    public void SelectLink()
    {
        // With Ctrl held the link is added to the current selection; otherwise it is assigned as
        // the diagram's SelectedLink.
        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
        {
            Link.IsSelected = true;
        }
        else
        {
            Link.Diagram.SelectedLink = Link;
        }
    }

    protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
    {
        // The link is selected before the commands are gathered, so the menu opens for a selected
        // link.
        SelectLink();
        var contextSpecificCommands = GetContextSpecificCommands();
        var popupMenu = BuildPopupMenu(contextSpecificCommands);
        popupMenu.Show();
    }

    private PopupMenuBase BuildPopupMenu(List<ICommand> contextSpecificCommands)
    {
        return GetToolbarBuilder().BuildPopupMenu(contextSpecificCommands);
    }

    protected virtual DiagramToolbarBuilder GetToolbarBuilder()
    {
        return new DiagramToolbarBuilder();
    }

    public virtual List<ICommand> GetContextSpecificCommands()
    {
        return new List<ICommand>();
    }

    public string FromPortId { get; set; }

    public event EventHandler MouseDoubleClick;
    
    /// <summary>
    /// Finds the BaseLinkControl inside a GoXam link's visual tree and binds it to that link, or
    /// returns null for a null link or one without such a control.
    /// </summary>
    public static BaseLinkControl CreateDiagramLink(Link link)
    {
        if (link == null)
        {
            return null;
        }

        var diagramLink = CustomPartManager.FindVisualChild<BaseLinkControl>(link);

        if (diagramLink == null)
        {
            return null;
        }

        diagramLink.Link = link;
        
        if(link.FromPortId != null && link.ToPortId != null)
        {
            // FromPortId takes the output end: a from port ID of DataIn with a to port ID of
            // ResultOut gives ResultOut. Unlike FromNode, an ID ending in InMap is not swapped,
            // and if either ID is null FromPortId keeps its earlier value.
            diagramLink.FromPortId = link.FromPortId.EndsWith("In") ? link.ToPortId : link.FromPortId;
        }
        return diagramLink;
    }

    protected void BaseLinkControl_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Single presses are ignored; the event fires only when DiagramPanel reports a double
        // click.
        if (DiagramPanel.IsDoubleClick(e))
        {
            MouseDoubleClick?.Invoke(this, e);
        }
    }
}
