/*
 * Type-checks a filter expression and records two flags: whether any Or operator appears, and
 * whether any identifier or member access has a path with HasChild set. The flags never reset, so
 * they cover every expression this instance has visited.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

internal class AqlFilterValidator : AeTypeCheckVisitor
{
	public AqlFilterValidator(NetInterpreter interpreter) : base(interpreter, false)
	{
	}
	
	public bool HasOrOperator { get; private set; }
	
	public bool HasChild { get; private set; }
	
	public override void BinaryOP(AeBinaryOp node)
	{
		if(node.Operator == AeBinaryOpType.Or)
		{
			HasOrOperator = true;
		}
		
		base.BinaryOP(node);
	}
	
	protected override void RunVisitor(AlBase expr)
	{
		expr.Accept(this);
	}
	
	public override void Identifier(AeIdentifier node)
	{
		if (node.Path?.HasChild ?? false)
		{
			HasChild = true;
		}

		base.Identifier(node);
	}

	public override void MemberAccess(AeMemberAccess node)
	{
		if (node.Path?.HasChild ?? false)
		{
			HasChild = true;
		}

		base.MemberAccess(node);
	}
}
