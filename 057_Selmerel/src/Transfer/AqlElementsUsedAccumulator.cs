/*
 * Visits an expression and hands the object path of every member access and identifier to the
 * supplied callback. Nodes without a path are skipped, and the callback runs once per visited
 * node, even when paths repeat.
 */
using System;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

internal class AqlElementsUsedAccumulator : AeVisitorBase
{
	private readonly Action<ObjectPath> Adder;

	public AqlElementsUsedAccumulator(Action<ObjectPath> adder)
	{
		Adder = adder;
	}

	protected override void RunVisitor(AlBase expr)
	{
		expr.Accept(this);
	}
		
	public override void MemberAccess(AeMemberAccess node)
	{
		if (node.Path != null)
		{
			Adder.Invoke(node.Path);
		}
	}

	public override void Identifier(AeIdentifier node)
	{
		if (node.Path != null)
		{
			Adder.Invoke(node.Path);
		}
	}
}
