/*
 * Holds the text, style and position of a SQL comment node; style defaults to two dashes.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlComment : SqlBase
{
	public SqlCommentStyle CommentStyle;

	public string Text;

	public SqlCommentPosition Position;

	public SqlComment()
	{
	}

	public SqlComment(string text, SqlCommentStyle style = SqlCommentStyle.TwoDashes)
	{
		Text         = text;
		CommentStyle = style;
	}

	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Comment(this);
	}
}
