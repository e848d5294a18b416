/*
 * SELECT list with a DISTINCT flag and an optional TOP. The items are visited first, then Top,
 * then Select.
 */
using System;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlSelect : AqlBase
{
	public AqlItemList<AqlSelectItemBase> Items = new AqlItemList<AqlSelectItemBase>();
	public bool IsDistinct;
	public AqlTop Top;

	public override void Accept(AqlVisitorBase visitor)
	{
		Items.Accept(visitor);
		Top?.Accept(visitor);
		visitor.Select(this);
	}

}
