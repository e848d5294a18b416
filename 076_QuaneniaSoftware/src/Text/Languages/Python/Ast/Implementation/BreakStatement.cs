/*
 * Models a Python break statement as an AST node with no child data; it only overrides Id, so it
 * inherits its child enumeration from Statement.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a break statement.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class BreakStatement : Statement
	{
		#region PROPERTIES

		/// <inheritdoc/>
		public override int Id
		{
			// Each node type returns its own constant Id; this one sits between BlockStatement's
			// 14007 and ClassDeclaration's 14010.
			get { return 14009; }
		}
		
		#endregion
	}
}
