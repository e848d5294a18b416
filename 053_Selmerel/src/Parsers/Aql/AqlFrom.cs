/*
 * Holds the FROM clause's source identifier and reports itself to the visitor's From.
 */
using System;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlFrom : AqlBase
{
	public AeIdentifier FromObject;

	public override void Accept(AqlVisitorBase visitor)
	{
		visitor.From(this);
	}
}
