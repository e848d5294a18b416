/*
 * A serializable list of expression nodes, used for argument lists such as AeArguments.Nodes.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.RulesEngine
{
	[Serializable]
	public class AeExprList : List<AeExpression>
	{
	}
}
