/*
 * Carries raw SQL text as tree nodes: SqlSnippetExpression fits wherever an expression is
 * required, SqlSnippet wherever any node fits, and each dispatches to its own visitor method.
 */
using System.ComponentModel.DataAnnotations;
using Selmerel.Localization;

namespace Selmerel.Core;

/// <summary>
/// Represents any free-form text. 
/// </summary>
[Serializable]
public class SqlSnippetExpression : SqlExpression
{
	public string Text;

	public SqlSnippetExpression()
	{
	}

	public SqlSnippetExpression(string text)
	{
		this.Text = text;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.SnippetExpression(this);
	}
}

/// <summary>
/// Represents any free-form text.
/// </summary>
[Serializable]
public class SqlSnippet : SqlBase
{
	public string Text;

	public SqlSnippet()
	{
	}

	public SqlSnippet(string text)
	{
		this.Text = text;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Snippet(this);
	}
}
