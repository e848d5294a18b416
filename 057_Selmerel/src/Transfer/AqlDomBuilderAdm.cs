/*
 * Specializes the AQL DOM builder for an ADM runtime context. Its expression visitor only
 * dispatches each expression back to itself, and a new visitor is created on each access.
 */
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

public class AqlDomBuilderAdm : AqlDomBuilder
{
	private readonly AdmRuntimeContext Context;

	public AqlDomBuilderAdm(AdmRuntimeContext context) : base(context.ModelInfo, context.AqlNodeInfo)
	{
		Context = context;
	}

	public override AeVisitorBase ExpressionVisitor => new AeDomBuilderAdm();
}

internal class AeDomBuilderAdm : AeVisitorBase
{
	protected override void RunVisitor(AlBase expr)
	{
		expr.Accept(this);
	}
}
