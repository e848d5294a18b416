/*
 * Maps flow link types to the concrete link data classes and serves link endpoints through
 * IFlowLink. CreateLink picks a class per link type. The item and port overloads both route
 * through it. RealLink creates link data for the factory's own LinkType on the first read of
 * FromNode, FromPort or ToNode, then reuses it.
 */
using System;
using Selmerel.Core;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowLinkFactory : IFlowLink
{
    public FlowDocumentLinkType LinkType { get; private set; }

    private BaseLinkData _RealLink;
    /// <summary>
    /// Created on first access from LinkType and then cached, so changing nothing else, every later
    /// read returns the same object.
    /// </summary>
    private BaseLinkData RealLink
    {
        get
        {
            {
                _RealLink ??= CreateLink(LinkType);
                return _RealLink;
            }
        }
    }

    /// <summary>
    /// Only the class is chosen here. No endpoint or type value is set on the new link data.
    /// </summary>
    public BaseLinkData CreateLink(FlowDocumentLinkType linkType)
    {
        switch (linkType)
        {
            // Loop is the only type that gets LoopLinkData.
            case FlowDocumentLinkType.Loop:
                return new LoopLinkData();

            case FlowDocumentLinkType.ConditionalTrue:
            // ConditionalTrue and ConditionalFalse share one conditional link class; the branch is kept only in the
            // type value.
            case FlowDocumentLinkType.ConditionalFalse:
                return new ConditionalLinkData();

            // Normal and any type not listed above fall back to a normal flow link.
            default:
                return new NormalFlowLinkData();
        }
    }

    /// <summary>
    /// The item's own LinkType decides the class, for example Loop gives LoopLinkData and
    /// ConditionalFalse gives ConditionalLinkData.
    /// </summary>
    internal BaseLinkData CreateLink(FlowDocumentItemLink item)
    {
        return CreateLink(item.LinkType);
    }

    /// <summary>
    /// A link built from ports is always created as a normal link, since Normal hits the default
    /// case.
    /// </summary>
    internal BaseLinkData CreateLink(IDiagramPort from, IDiagramPort to)
    {
        return CreateLink(FlowDocumentLinkType.Normal);
    }


    public void Refresh()
    {

    }

    public FlowDocumentItemLink Connector { get; set; }

    public void Decorate()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Reading this first triggers creation of RealLink if it does not exist yet.
    /// </summary>
    public string FromNode
    {
        get { return this.RealLink.From; }

    }

    public string FromPort
    {
        get { return this.RealLink.FromPort; }
    }

    public string ToNode
    {
        get { return this.RealLink.To; }
    }

    public void Unlink()
    {

    }

    IDiagramDocument IDiagramLink.Document
    {
        get { throw new NotImplementedException(); }
    }

    IDiagramNode IDiagramLink.FromNode
    {
        get { throw new NotImplementedException(); }
    }

    IDiagramNode IDiagramLink.ToNode
    {
        get { throw new NotImplementedException(); }
    }

    IDiagramPort IDiagramLink.FromPort
    {
        get { throw new NotImplementedException(); }
    }

    IDiagramObject IDiagramObject.TopLevelObject
    {
        get { throw new NotImplementedException(); }
    }

    IDiagramObject IDiagramObject.DiagramObjectParent
    {
        get { throw new NotImplementedException(); }
    }

    public bool SuspendsUpdates
    {
        get
        {
            throw new NotImplementedException();
        }
        set
        {
            throw new NotImplementedException();
        }
    }
}
