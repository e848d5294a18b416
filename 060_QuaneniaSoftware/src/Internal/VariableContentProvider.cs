using System.Linq;
using System.Text;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Products.SyntaxEditor.Addons.Python;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using SR = QuaneniaSoftware.Products.SyntaxEditor.Addons.Python.SR;
using SRName = QuaneniaSoftware.Products.SyntaxEditor.Addons.Python.SRName;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides tool tip content for an <see cref="IVariableResolverResult"/>.
	/// </summary>
	internal class VariableContentProvider : SnippetContentProvider {
		
		private bool includeDeclaringModuleReference;
		private IVariableResolverResult variableResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableContentProvider"/> class.
		/// </summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> instance to use when retrieving the neutral and keyword styles.</param>
		/// <param name="variableResult">A <see cref="IVariableResolverResult"/> instance.</param>
		/// <param name="includeDeclaringModuleReference">Whether to include the declaring module reference.</param>
		public VariableContentProvider(IHighlightingStyleRegistry highlightingStyleRegistry, IVariableResolverResult variableResult, bool includeDeclaringModuleReference) : base(highlightingStyleRegistry) {
			if (variableResult == null)
				throw new System.ArgumentNullException("variableResult");
			this.variableResult = variableResult;
			this.includeDeclaringModuleReference = includeDeclaringModuleReference;
		}

		/// <summary>
		/// Returns the HTML snippet from the existing content.
		/// </summary>
		public override string GetHtmlSnippet() {
			StringBuilder builder = new StringBuilder();
			
			// Constants and variables use separate localized prefixes so each can be relabelled on
			// its own.
			string prefix = (variableResult.Variable.IsConstant ? SR.GetString(SRName.IntelliPromptPopupContentConstantPrefix) : SR.GetString(SRName.IntelliPromptPopupContentVariablePrefix));
			if (!string.IsNullOrEmpty(prefix)) {
				builder.Append("<span style=\"color: " + HtmlContentProvider.GetNeutralForegroundColor(this.GetStyleRegistry()).ToWebColor() + ";\">");
				builder.Append(HtmlContentProvider.Escape(prefix));
				builder.Append(" </span>");
			}
			
			if (this.includeDeclaringModuleReference) {
				// The same constant/variable choice as the prefix, but here the words are fixed
				// and not localized.
				AppendEscapedValue(builder, variableResult.Variable.IsConstant ? "constant" : "variable");
				builder.Append("<br/>");
			}
			builder.Append(HtmlContentProvider.Escape(variableResult.Variable.Name));

			// Added whatever includeDeclaringModuleReference is; nothing is appended for a null
			// module or an empty path.
			AppendModulePath(builder, variableResult.Variable.DeclaringModule);
		
			return builder.ToString();
		}
	}
}
