/*
 * ORDER BY clause. Each order item is visited before OrderBy receives the whole clause.
 */
using System;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlOrderBy : AqlBase
{
	public AqlItemList<AqlOrderItem> Items = new AqlItemList<AqlOrderItem>();

	public override void Accept(AqlVisitorBase visitor)
	{
		Items.Accept(visitor);
		visitor.OrderBy(this);
	}
}
