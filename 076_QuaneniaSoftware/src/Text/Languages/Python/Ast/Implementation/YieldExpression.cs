namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;

using QuaneniaSoftware.Text.Parsing;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

/// <summary>Represents a yield expression.</summary>
[GeneratedCode("LanguageDesigner", "14.2.610.0")]
public class YieldExpression : Expression
{

	/// <summary>
	/// Gets the ID of the node.
	/// </summary>
	/// <value>The ID of the node.</value>
	public override Int32 Id
	{
		get {
			return 14060;
		}
	}

	/// <summary>
	/// Gets or sets the child expression.
	/// </summary>
	/// <value>The child expression.</value>
	public Expression ChildExpression
	{
		get {
			return this.childExpression;
		}
		set {
			this.childExpression = value;
		}
	}

	/// <summary>
	/// Gets or sets whether to use a subiterator.
	/// </summary>
	/// <value>Whether to use a subiterator.</value>
	public Boolean UseSubiterator
	{
		get {
			return this.useSubiterator;
		}
		set {
			if (this.useSubiterator != value)
			{
				this.useSubiterator = value;
			}
		}
	}

	private Expression? childExpression;
	private Boolean useSubiterator;

	/// <summary>
	/// Gets an enumerator that returns the direct AST node descendants belonging to this node.
	/// </summary>
	/// <returns>An enumerator that returns the direct AST node descendants belonging to this node.</returns>
	protected override IEnumerator<IAstNode> GetChildrenEnumerator()
	{
		IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
		if (baseEnumerator != null)
		{
			while (baseEnumerator.MoveNext())
				yield return baseEnumerator.Current;
		}

		if (this.ChildExpression != null)
			yield return this.ChildExpression;
	}
}
