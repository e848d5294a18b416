/*
 * Holds the SKIP value and reports itself to the visitor's Skip.
 */
using System;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlSkip : AqlBase
{
	public int Value;

	public override void Accept(AqlVisitorBase visitor)
	{
		visitor.Skip(this);
	}
}
