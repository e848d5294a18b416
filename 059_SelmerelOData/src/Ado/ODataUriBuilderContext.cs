/*
 * Holds one translation's metadata and node info. NodeInfo is built with a back reference to this
 * context, and the Query setter mirrors each query into it. BuildMeta caches its first result, so
 * later calls return that same object even after Query changes.
 */
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.OData.Ado;

internal class ODataUriBuilderContext
{
    private IMetaObject _Meta;
    public readonly ODataMetadata Metadata;
    public readonly ODataNodeInfo NodeInfo;

    public ODataUriBuilderContext(ODataMetadata metadata)
    {
        Metadata = metadata;
        NodeInfo = new ODataNodeInfo(this);
    }

    private AqlQuery _query;
    public AqlQuery Query
    {
        get => _query;
        set
        {
            _query = value;
            NodeInfo.Query = value;
        }
    }

    public void DistributeFilter(AeExpression filter, string baseObject)
    {
        NodeInfo.DistributeFilter(Metadata.QueryMetaProvider, NodeInfo, filter, baseObject);
    }

    public IMetaObject BuildMeta()
    {
        return _Meta ??= NodeInfo.BuildMeta();
    }
}
