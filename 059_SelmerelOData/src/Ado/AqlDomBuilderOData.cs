/*
 * Specializes the AQL DOM builder for OData. From records the queried table's entity set as the
 * root OData path in the shared node info. Select items are accepted only when they name an
 * element path, and the expression visitor it hands out builds OData nodes.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Microsoft.OData.UriParser;

namespace Selmerel.OData.Ado;

internal class AqlDomBuilderOData : AqlDomBuilder
{
    private readonly ODataUriBuilderContext Context;

    public AqlDomBuilderOData(ODataUriBuilderContext context)
        : base(context.Metadata.QueryMetaProvider, context.NodeInfo)
    {
        Context = context;
    }

    private ODataEntityInfo FromEntityInfo;

    /// <summary>
    /// A new visitor is created on every access, so no node stack is shared between uses.
    /// </summary>
    public override AeVisitorBase ExpressionVisitor => new ODataUriBuilderAe();

    public override void From(AqlFrom from)
    {
        base.From(from);

        FromEntityInfo = (ODataEntityInfo)Context.Metadata.Tables[from.FromObject.Token].Tag;
        Context.NodeInfo.ODataPath = new ODataPath(new EntitySetSegment(FromEntityInfo.EntitySet));
    }

    protected override void AddSelectPath(AqlSelectItem item)
    {
        // Only identifiers and member accesses carry a path; any other expression, such as a
        // constant or function call, leaves path null and is rejected.
        ObjectPath? path = (item.Expression as AeMemberAccess)?.Path ?? (item.Expression as AeIdentifier)?.Path;

        if (path == null || !path.IsElement)
        {
            throw new DbProviderException(string.Format(Localizable.Messages.ASELECTItemMustReferToAnElement_P0IsNotPermitted.Text,
                item.Expression?.Expression));
        }

        base.AddSelectPath(item);
    }
}
