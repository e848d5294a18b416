/*
 * A list of AQL nodes that passes a visitor to each item in list order.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlItemList<T> : List<T>
	where T : AqlBase
{
	public void Accept(AqlVisitorBase visitor)
	{
		foreach (var item in this)
			item.Accept(visitor);
	}

}
