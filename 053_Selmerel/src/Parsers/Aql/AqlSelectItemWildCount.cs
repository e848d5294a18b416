/*
 * Select-list entry with no expression to visit; it only calls SelectItemCount.
 */
using System;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlSelectItemWildCount : AqlSelectItemBase
{
	public override void Accept(AqlVisitorBase visitor)
	{
		visitor.SelectItemCount(this);
	}
}
