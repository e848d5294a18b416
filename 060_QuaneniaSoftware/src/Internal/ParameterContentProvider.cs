using System.Text;
using QuaneniaSoftware.Products.SyntaxEditor.Addons.Python;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides tool tip content for an <see cref="IParameterResolverResult"/>.
	/// </summary>
	internal class ParameterContentProvider : SnippetContentProvider {
		
		private bool includeDeclaringModuleReference;
		private IParameterResolverResult parameterResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterContentProvider"/> class.
		/// </summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> instance to use when retrieving the neutral and keyword styles.</param>
		/// <param name="parameterResult">A <see cref="IParameterResolverResult"/> instance.</param>
		/// <param name="includeDeclaringModuleReference">Whether to include the declaring module reference.</param>
		public ParameterContentProvider(IHighlightingStyleRegistry highlightingStyleRegistry, IParameterResolverResult parameterResult, bool includeDeclaringModuleReference) : base(highlightingStyleRegistry) {
			if (parameterResult == null)
				throw new System.ArgumentNullException("parameterResult");
			this.parameterResult = parameterResult;
			this.includeDeclaringModuleReference = includeDeclaringModuleReference;
		}

		/// <summary>
		/// Returns the HTML snippet from the existing content.
		/// </summary>
		public override string GetHtmlSnippet() {
			StringBuilder builder = new StringBuilder();

			// The prefix is a localized string and may be replaced or cleared through SR custom
			// strings; an empty one is skipped entirely.
			string prefix = SR.GetString(SRName.IntelliPromptPopupContentParameterPrefix);
			if (!string.IsNullOrEmpty(prefix)) {
				builder.Append("<span style=\"color: " + HtmlContentProvider.GetNeutralForegroundColor(this.GetStyleRegistry()).ToWebColor() + ";\">");
				builder.Append(HtmlContentProvider.Escape(prefix));
				// The trailing space inside the span keeps the prefix apart from whatever follows.
				builder.Append(" </span>");
			}
			
			if (this.includeDeclaringModuleReference) {
				// This literal is not localized, unlike the prefix above.
				AppendEscapedValue(builder, "parameter");
				builder.Append("<br/>");
			}
			// The parameter name is escaped but given no colour span, so it renders in the default
			// foreground.
			builder.Append(HtmlContentProvider.Escape(parameterResult.Parameter.Name));
		
			return builder.ToString();
		}
	}
}
