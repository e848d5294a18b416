/*
 * Shared handler for GoXam diagram events, reached through one lazily created instance. A
 * selection change mirrors added and removed links and nodes into the view component's own
 * selection, wrapped as BaseLinkControl or BaseNodeControl, and then sets IsSelected on the link
 * data of those links. A selection move puts every selected part on the foreground layer.
 */
using System;
using System.Windows.Controls;
using Selmerel.Transfer.Server.DiagramWPF;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Link = Northwoods.GoXam.Link;
using Diagram = Northwoods.GoXam.Diagram;
using Node = Northwoods.GoXam.Node;

namespace Selmerel.TransferFlowUI;

public class DiagramEventHandler
{
    private static DiagramEventHandler? _DiagramEventHandlerInstance;
    /// <summary>
    /// Created on first access; the private constructor keeps this the only instance.
    /// </summary>
    public static DiagramEventHandler DiagramEventHandlerInstance => 
        _DiagramEventHandlerInstance ??= new();

    private DiagramEventHandler()
    {
    }

    public void OnDiagramSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Expects the sender to be an IDiagramViewComponent; any other sender is passed on as
        // null.
        HighlightOrUnHighlightLink(sender as IDiagramViewComponent, e);
    }

    public void OnSelectionMoved(object sender, EventArgs e)
    {
        if (sender is Northwoods.GoXam.Diagram diagram)
        {
            SetSelectedPartsLayer(diagram);
        }
    }

    private void SetSelectedPartsLayer(Northwoods.GoXam.Diagram diagram)
    {
        foreach (var part in diagram.SelectedParts)
        {
            part.LayerName = DiagramConstants.Foreground;
        }
    }

    private void HighlightOrUnHighlightLink(IDiagramViewComponent diagramViewComponent, SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count == 0 && e.RemovedItems.Count == 0)
        {
            return;
        }

        // The view selection is updated for all items before any link data is flagged, so it is
        // complete by the time IsSelected changes.
        foreach (var addedItem in e.AddedItems)
        {
            if (addedItem is Link diagramLink)
            {
                // CreateDiagramLink returns null for a link without a BaseLinkControl, and that
                // null is added as is.
                diagramViewComponent.Selection.Add(BaseLinkControl.CreateDiagramLink(diagramLink));
            }

            if (addedItem is Node diagramNode)
            {
                diagramViewComponent.Selection.Add(BaseNodeControl.CreateDiagramNode(diagramNode));
            }
        }

        foreach (var removedItem in e.RemovedItems)
        {
            if (removedItem is Link diagramLink)
            {
                // Removal works because CreateDiagramLink finds the existing control in the link's
                // visual tree, giving the same object that was added.
                diagramViewComponent.Selection.Remove(BaseLinkControl.CreateDiagramLink(diagramLink));
            }

            if (removedItem is Node diagramNode)
            {
                diagramViewComponent.Selection.Remove(BaseNodeControl.CreateDiagramNode(diagramNode));
            }
        }

        foreach (var addedItem in e.AddedItems)
        {
            if (addedItem is Link diagramLink)
            {
                HighlightLink(diagramLink, true);
            }
        }

        foreach (var removedItem in e.RemovedItems)
        {
            if (removedItem is Link diagramLink)
            {
                HighlightLink(diagramLink, false);
            }
        }
    }

    /// <summary>
    /// The cast throws if the link's data is not a BaseLinkData.
    /// </summary>
    private void HighlightLink(Link selectedLink, bool added)
    {
        ((BaseLinkData)selectedLink.Data).IsSelected = added;
    }

    private double GetStrokeThickness(bool added)
    {
        if (!added)
        {
            return DiagramConstants.DefaultStrokeThickness;
        }

        return DiagramConstants.HighlightedStrokeThickness;
    }

    private System.Windows.Media.SolidColorBrush GetLinkColor(bool added)
    {
        if (!added)
        {
            return DiagramConstants.DefaultLinkColor;
        }

        return DiagramConstants.HighlightedLinkColor;
    }
}
