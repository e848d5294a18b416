/*
 * Adapts the flow diagram model to AI flow documents: it colours the canvas, builds nodes and
 * links through AI-specific factories, and marks nodes as running or in error by name. A refresh
 * first recolours the paper and every link, then hands over to the base refresh, which rebuilds
 * the diagram and calls SetupNode for each action. Node lookups go through SearchNodeByKey, and a
 * link's start is cut at the first dot to find the node it leaves from. The running and error
 * lists are kept here and pushed onto the nodes only when a whole new list is assigned.
 */
using Selmerel.BaseControls.IDE.Diagram;
using Selmerel.Core;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI;

internal class AiDiagramDocument : DiagramDocumentFlowModel
{
    /// <summary>
    /// Node keys currently marked as running or in error; only the property setters below apply
    /// them to the nodes.
    /// </summary>
    private List<string> runningNodes = new List<string>();
    private List<string> errorNodes = new List<string>();

    public AiDiagramDocument(Northwoods.GoXam.Diagram diagram)
        : base(diagram)
    {
    }

    public AiDiagramDocument(IDiagramViewComponent diagramViewComponent)
        : base(diagramViewComponent)
    {
    }

    public override void SetDiagramColor()
    {
        // Returns before touching DiagramViewComponent when there is no view, the dispatcher is
        // shutting down, or the control is detached.
        if (base.IsViewUnavailable)
        {
            return;
        }
        // With the old colours the paper gets one fixed colour; with the new colours a per-user
        // colour takes precedence over the skin's Dataflow canvas background.
        if (!FlowColors.USE_NEW_COLORS)
        {
            base.DiagramViewComponent.PaperColor = ColorExtensionMethods.ToBrush(global::System.Drawing.Color.FromArgb(255, 255, 245));
        }
        else
        {
            // The setting key ends with the current colour schema type, so each schema keeps its
            // own user colour, stored as an ARGB int.
            string userColorName = "AI FlowUserBackground" + IdeForm.VisualColorSchemaType;
            object obj = JaldaLinContext.UserContext.RetrieveAndDeserialize(userColorName, typeof(int));
            if (obj != null)
            {
                base.DiagramViewComponent.PaperColor = ColorExtensionMethods.ToBrush(global::System.Drawing.Color.FromArgb((int)obj));
            }
            else
            {
                base.DiagramViewComponent.PaperColor = new SolidColorBrush(FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["Dataflow"].BackgroundColor));
            }
        }
        // The cast requires each branch above to have left a SolidColorBrush on PaperColor. The
        // helper's result then replaces it, and every link is refreshed afterwards so links are
        // redrawn against the new paper.
        base.DiagramViewComponent.PaperColor = new CanvasColorHelper().SetColorsToDocument("AI Flow", ((SolidColorBrush)base.DiagramViewComponent.PaperColor).Color);
        foreach (BaseLinkData item in base.LinksSource.OfType<BaseLinkData>())
        {
            item.Refresh();
        }
    }

    protected override BaseNodeData SetupNode(FlowDocumentItemAction item)
    {
        BaseNodeData baseNodeData = base.SetupNode(item);
        // Nodes whose data can carry several links start out expanded.
        if (item.ItemData is IHasMultipleLinks)
        {
            baseNodeData.IsNodeExpanded = true;
        }
        return baseNodeData;
    }

    public override void RefreshDiagram(bool needsLayoutRefresh = false)
    {
        if (base.IsViewUnavailable)
        {
            return;
        }
        // The colour is set before the base refresh rebuilds the nodes and links.
        SetDiagramColor();
        RefreshBaseDiagram(needsLayoutRefresh);
    }

    /// <summary>
    /// Calls the base refresh directly and skips the recolouring done by the override above.
    /// </summary>
    public void RefreshBaseDiagram(bool needsLayoutRefresh = false)
    {
        base.RefreshDiagram(needsLayoutRefresh);
    }

    public AiFlowDocument FlowDocument
    {
        // Returns null when the underlying document is not an AiFlowDocument.
        get { return base.FlowDocument as AiFlowDocument; }
        set
        {
            base.FlowDocument = value;
        }
    }

    protected virtual void AddTask(FlowDocument flowDocument, IFlowNode node)
    {
        // Gives the node's action the template's description and replaces its ItemData with the
        // object returned by Clone.
        FlowDocumentItemAction item = node.Item;
        item.Description = item.ActionTemplate.Description;
        item.ItemData = (IFlowItemData)item.ItemData.Clone();
    }

    protected override BaseNodeData CreateNode(IFlowActionTemplate template, string nodeName, bool isShared = false)
    {
        // The cast requires DefaultView to be a DiagramViewFlowBaseWpf and throws
        // InvalidCastException otherwise; the same holds for the overload below.
        return new AiFlowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(template, nodeName, isShared);
    }

    public override BaseNodeData CreateNode(FlowDocumentItemAction action, bool isShared = false)
    {
        return new AiFlowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(action, isShared);
    }

    protected virtual BaseLinkData CreateLink(FlowDocumentItemLink item)
    {
        // Only the text before the first dot is used as the node key, so "Reader.Out" looks up
        // "Reader"; a start with no dot is used whole.
        FlowDocumentItemAction flowDocumentItemAction = SearchNodeByKey(item.Start.Split(".")[0])?.Item;
        // A link leaving a source action is always built as a Data link, whatever its own type. If
        // the start node is not found, the link is built from its own type.
        if (flowDocumentItemAction != null && flowDocumentItemAction.IsSource)
        {
            return new AiLinkFactory().CreateLink(Core.FlowDocumentLinkType.Data);
        }
        return new AiLinkFactory().CreateLink(item);
    }

    protected bool DoesLinkAlreadyExist(FlowDocumentItemLink linkInQuestion, BaseNodeData from, BaseNodeData to)
    {
        // Narrows Links to those with the same Start and End, keeps only BaseLinkControls that
        // have a connector, and then checks whether any of those connectors equals the candidate.
        return (from flowLink in (from link in Links
                                  where link.Connector.Start == linkInQuestion.Start
                                  where link.Connector.End == linkInQuestion.End
                                  select link).Select(ToLinkData)
                where flowLink?.Connector != null
                select flowLink).Any((BaseLinkData flowLink) => flowLink.Connector.Equals(linkInQuestion));
    }

    /// <summary>
    /// Resolves each end of the link to its node data, reading the DataContext of a node header or
    /// the Data of a node control, and compares both ends by reference. An end of any other kind
    /// resolves to null.
    /// </summary>
    private static bool IsSameLink(BaseNodeData from, BaseNodeData to, IFlowLink link)
    {
        BaseNodeData baseNodeData = null;
        BaseNodeData baseNodeData2 = null;
        BaseNodeHeader baseNodeHeader = link.FromNode as BaseNodeHeader;
        if (baseNodeHeader != null)
        {
            baseNodeData = (BaseNodeData)baseNodeHeader.DataContext;
        }
        else
        {
            BaseNodeControl baseNodeControl = link.FromNode as BaseNodeControl;
            if (baseNodeControl != null)
            {
                baseNodeData = baseNodeControl.Data;
            }
        }
        BaseNodeHeader baseNodeHeader2 = link.ToNode as BaseNodeHeader;
        if (baseNodeHeader2 != null)
        {
            baseNodeData2 = (BaseNodeData)baseNodeHeader2.DataContext;
        }
        else
        {
            BaseNodeControl baseNodeControl2 = link.ToNode as BaseNodeControl;
            if (baseNodeControl2 != null)
            {
                baseNodeData2 = baseNodeControl2.Data;
            }
        }
        return baseNodeData == from && baseNodeData2 == to;
    }

    protected override BaseLinkData RecreateLink(IFlowDocumentLink itemLink)
    {
        BaseLinkData baseLinkData = CreateLink((FlowDocumentItemLink)itemLink);
        FlowDocumentItemLink link = (FlowDocumentItemLink)itemLink;
        baseLinkData.Connector = link;
        BaseNodeData baseNodeData = SearchNodeByKey(link.Start.Split(".")[0]);
        BaseNodeData baseNodeData2 = SearchNodeByKey(link.End);
        // Start is cut at the first dot, but End is looked up whole. A missing node at either end
        // throws a TransferException that names the missing action and the link.
        if (baseNodeData == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.ActionP0DoesNotExistInTheDiagramForLinkP1ToOccur.Text, link.Start, link), null);
        }
        if (baseNodeData2 == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.ActionP0DoesNotExistInTheDiagramForLinkP1ToOccur.Text, link.End, link), null);
        }
        // Returns null when an equal link is already drawn and exactly one drawn link matches on
        // Start, End, Condition and IncomingLink. With two or more matches, the link is still
        // recreated.
        if (DoesLinkAlreadyExist(link, baseNodeData, baseNodeData2) && (from link1 in Links
                                                                        where link1.Connector.Start == link.Start
                                                                        where link1.Connector.End == link.End
                                                                        where link1.Connector.Condition == link.Condition
                                                                        where link1.Connector.IncomingLink == link.IncomingLink
                                                                        select link1).Count() == 1)
        {
            return null;
        }
        // Ports are derived from the link and its type, and the Connector set above stays
        // attached.
        baseLinkData.FromPort = BaseLinkData.GetOutGoingPortId(link, link.LinkType);
        baseLinkData.ToPort = BaseLinkData.GetIncomingPortId(link);
        return baseLinkData;
    }

    /// <summary>
    /// Only assigning a new list re-highlights the nodes. Adding to or removing from the returned
    /// list changes nothing on screen until the property is set again.
    /// </summary>
    public List<string> RunningNodes
    {
        get
        {
            return runningNodes;
        }
        set
        {
            runningNodes = value;
            HighlightRunningNodes();
        }
    }

    public List<string> ErrorNodes
    {
        get
        {
            return errorNodes;
        }
        set
        {
            errorNodes = value;
            HighlightErrorNodes();
        }
    }

    private void HighlightRunningNodes()
    {
        // Every node is cleared first, so nodes dropped from the list lose their mark, and names
        // with no matching node are skipped. HighlightErrorNodes follows the same pattern with
        // HasError.
        foreach (BaseNodeData item in base.NodesSource.OfType<BaseNodeData>())
        {
            item.IsRunning = false;
        }
        foreach (string runningNode in RunningNodes)
        {
            BaseNodeData baseNodeData = SearchNodeByKey(runningNode);
            if (baseNodeData != null)
            {
                baseNodeData.IsRunning = true;
            }
        }
    }

    private void HighlightErrorNodes()
    {
        foreach (BaseNodeData item in base.NodesSource.OfType<BaseNodeData>())
        {
            item.HasError = false;
        }
        foreach (string errorNode in ErrorNodes)
        {
            BaseNodeData baseNodeData = SearchNodeByKey(errorNode);
            if (baseNodeData != null)
            {
                baseNodeData.HasError = true;
            }
        }
    }

    internal static BaseLinkData ToLinkData(object link)
    {
        // Yields null for anything that is not a BaseLinkControl, and DoesLinkAlreadyExist then
        // filters these out.
        return (link as BaseLinkControl)?.Data;
    }
}
