/*
 * Common base for select-list entries, holding the optional alias.
 */
namespace Selmerel.Parsers.Aql;

public abstract class AqlSelectItemBase : AqlBase
{
	public string Alias;
}
