using System;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;


namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation {
	/// <summary>
	/// Represents a <c>PythonAstItemType.Statement</c> Python AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class Statement : AstNodeBase {

		/// <summary>
		/// Gets the ID of the item type represented by the node, which is a <c>PythonAstItemType</c> enumeration value.
		/// </summary>
		/// <value>An <c>Int32</c> value.</value>
		public override int Id { 
			get { return (int)PythonAstItemType.Statement; }
		}

	}

}
