/*
 * Translates OData $select items into AQL expressions; each of its five overrides defers to the
 * base SelectItemTranslator, so no item kind gets a translation of its own here.
 */
using Selmerel.RulesEngine;
using Microsoft.OData.UriParser;

namespace Selmerel.OData.Ado;

internal class ODataSelectItemToAql : SelectItemTranslator<AeExpression>
{
	private readonly ODataUriBuilderContext Context;

	public ODataSelectItemToAql(ODataUriBuilderContext context)
	{
		Context = context;
	}

	public override AeExpression Translate(WildcardSelectItem item)
	{
		return base.Translate(item);
	}

	public override AeExpression Translate(PathSelectItem item)
	{
		return base.Translate(item);
	}

	public override AeExpression Translate(NamespaceQualifiedWildcardSelectItem item)
	{
		return base.Translate(item);
	}

	public override AeExpression Translate(ExpandedNavigationSelectItem item)
	{
		return base.Translate(item);
	}

	public override AeExpression Translate(ExpandedReferenceSelectItem item)
	{
		return base.Translate(item);
	}
}
