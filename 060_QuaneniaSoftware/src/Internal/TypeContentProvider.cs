using System.Text;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Products.SyntaxEditor.Addons.Python;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides content for a <see cref="ITypeResolverResult"/>.
	/// </summary>
	internal class TypeContentProvider : SnippetContentProvider {
		
		private PythonDocstringDisplayMode docstringDisplayMode;
		private bool includeDeclaringModuleReference;
		private ITypeResolverResult typeResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="TypeContentProvider"/> class.
		/// </summary>
		/// <param name="highlightingStyleRegistry">The highlighting style registry.</param>
		/// <param name="typeResult">A <see cref="ITypeResolverResult"/> instance.</param>
		/// <param name="includeDeclaringModuleReference">Whether to include the declaring module reference.</param>
		/// <param name="docstringDisplayMode">The <see cref="PythonDocstringDisplayMode"/> to use.</param>
		public TypeContentProvider(IHighlightingStyleRegistry highlightingStyleRegistry, ITypeResolverResult typeResult, bool includeDeclaringModuleReference, PythonDocstringDisplayMode docstringDisplayMode) : base(highlightingStyleRegistry) {
			// Only the result itself is checked; its Type is read later in GetHtmlSnippet.
			if (typeResult == null)
				throw new System.ArgumentNullException("typeResult");
			this.typeResult = typeResult;
			this.includeDeclaringModuleReference = includeDeclaringModuleReference;
			this.docstringDisplayMode = docstringDisplayMode;
		}

		/// <summary>
		/// Returns the HTML snippet.
		/// </summary>
		public override string GetHtmlSnippet() {
			StringBuilder builder = new StringBuilder();
			
			if (this.includeDeclaringModuleReference) {
				// A null Type gives "private" here, and the class name below is then left
				// empty.
				AppendEscapedValue(builder, (this.typeResult.Type != null ? this.typeResult.Type.IsPublic : false) ? "public" : "private");
				builder.Append("<br/>");
			}

			// The "class" keyword takes the keyword colour and the name the type-name colour, so
			// the tooltip reads like highlighted source.
			builder.Append("<span style=\"color: " + HtmlContentProvider.GetKeywordForegroundColor(GetStyleRegistry()).ToWebColor() + ";\">class</span> ");
			builder.Append("<span style=\"color: " + HtmlContentProvider.GetTypeNameForegroundColor(GetStyleRegistry()).ToWebColor() + ";\">");
			builder.Append(HtmlContentProvider.Escape(typeResult.Type != null ? typeResult.Type.Name : string.Empty));
			builder.Append("</span>");

			// The docstring follows the name directly with no separator; AppendDocstring adds
			// nothing when it is null or empty, as for an unknown type.
			AppendDocstring(builder, typeResult.Type?.Docstring, this.docstringDisplayMode);

			// The module path is added at the end when the type is known, not controlled by
			// includeDeclaringModuleReference.
			AppendModulePath(builder, typeResult.Type?.DeclaringModule);
		
			return builder.ToString();
		}
	}
}
