using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

internal class ExpressionToSqlConverterAdm : ExpressionToSqlConverter
{
	private readonly Func<ObjectPath, SqlExpression> ConvertFunction;

    public ExpressionToSqlConverterAdm(DatabaseInfo dbInfo, Func<ObjectPath, SqlExpression> convertFunction) : base(dbInfo, true)
    {
	    ConvertFunction = convertFunction;
    }

	public override void Identifier(AeIdentifier node)
	{
		if (node.Path != null)
		{
			// Identifiers with a resolved path go through the mapping; others keep the base
			// conversion.
			Stack.Push(ConvertFunction(node.Path));
		}
		else
		{
			base.Identifier(node);
		}
	}

	public override void MemberAccess(AeMemberAccess node)
	{
		// if node has path. it means it's a member access where root is a dataset name
		if (node.Path != null)
		{
			Stack.Push(ConvertFunction(node.Path));
		}
		else
		{
			base.MemberAccess(node);
		}
	}
}
