/*
 * Meta provider that returns the single meta object it was built with, whatever name is asked for.
 */
using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

public class AtlQueryMetaProvider : IQueryMetaProvider
{
    private IMetaObject Meta { get; }

    public AtlQueryMetaProvider(IMetaObject meta)
    {
        Meta = meta;
    }

    public IMetaObject GetMetaObjectTree(string name)
    {
        return Meta;
    }
}
