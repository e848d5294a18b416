/*
 * Holds the TOP value and reports itself to the visitor's Top.
 */
using System;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlTop : AqlBase
{
	public int Value;

	public override void Accept(AqlVisitorBase visitor)
	{
		visitor.Top(this);
	}
}
