/*
 * Supplies link data for AI flow diagrams behind the IFlowLink interface. Every CreateLink
 * overload ends in the same call, so the link type and ports passed in do not change the result:
 * it is always an AiLinkData. FromNode, FromPort and ToNode read through RealLink, which creates
 * that link data on first use and keeps it.
 */
using System;
using Selmerel.Core;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class AiLinkFactory : IFlowLink
{
    public FlowDocumentLinkType LinkType { get; private set; }

    private BaseLinkData _RealLink;
    /// <summary>
    /// Lazily built on the first read of FromNode, FromPort or ToNode. The ??= keeps that one
    /// instance for the factory's lifetime, so all three properties read the same link data.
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
    /// The linkType argument is ignored. Normal, loop and conditional requests all produce a new
    /// AiLinkData.
    /// </summary>
    public BaseLinkData CreateLink(FlowDocumentLinkType linkType)
    {
        return new AiLinkData();
    }

    /// <summary>
    /// Forwards the stored link's type, which the overload above ignores.
    /// </summary>
    internal BaseLinkData CreateLink(FlowDocumentItemLink item)
    {
        return CreateLink(item.LinkType);
    }

    /// <summary>
    /// The ports are not used. The call goes through the type-based overload with Normal.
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

    public string FromNode
    {
        get { return RealLink.From; }

    }

    public string FromPort
    {
        get { return RealLink.FromPort; }
    }

    public string ToNode
    {
        get { return RealLink.To; }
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
