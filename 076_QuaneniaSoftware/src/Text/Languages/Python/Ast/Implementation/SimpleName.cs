using System.CodeDom.Compiler;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python simple name.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class SimpleName : Expression
	{
		private string text;
		/// <inheritdoc/>
		public override int Id => 14046;

		/// <summary>
		/// Gets or sets the name text.
		/// </summary>
		public string Text {
			get => this.text;
			set => this.text = value;
		}
	}
}
