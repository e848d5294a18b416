using System.CodeDom.Compiler;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python literal expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class LiteralExpression : Expression
	{
		private LiteralExpressionKind kind;
		private string stringValue;
		/// <inheritdoc/>
		public override int Id => 14037;

		/// <summary>
		/// Gets or sets the kind of literal.
		/// </summary>
		public LiteralExpressionKind Kind {
			get => this.kind;
			set => this.kind = value;
		}

		/// <summary>
		/// Gets or sets the literal value as a string.
		/// </summary>
		public string StringValue {
			get => this.stringValue;
			set => this.stringValue = value;
		}
	}
}
