using System;
using System.Collections.Generic;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlGroupBy : AqlBase
{
	/// <summary>
	/// Items are given the statement visitor directly, so GroupByItem callbacks fire from
	/// here.
	/// </summary>
	public List<AqlGroupByItem> Items = new List<AqlGroupByItem>();

	public override void Accept(AqlVisitorBase visitor)
	{
		foreach (var item in Items)
			item.Accept(visitor);

		visitor.GroupBy(this);
	}
}
