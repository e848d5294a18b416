using System.Linq;
using System.Text;
using System.Windows.Media;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Products.SyntaxEditor.Addons.Python;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents the base class for an <see cref="IContentProvider"/> that displays HTML-based content.
	/// </summary>
	internal abstract class SnippetContentProvider : IContentProvider {
		
		/// <summary>
		/// Stays null until SetBackgroundColorHint is called; GetContent passes it through
		/// unchanged, so null means no hint.
		/// </summary>
		private Color? backgroundColor;
		private IHighlightingStyleRegistry highlightingStyleRegistry;

		/// <summary>
		/// Returns the HTML snippet from the existing content.
		/// </summary>
		public abstract string GetHtmlSnippet();

		/// <summary>
		/// Initializes a new instance of the <see cref="SnippetContentProvider"/> class.
		/// </summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> instance to use when retrieving the neutral and keyword styles.</param>
		protected SnippetContentProvider(IHighlightingStyleRegistry highlightingStyleRegistry) {
			// The registry is stored as given with no null check; every colour lookup in the
			// derived builders reads it back through GetStyleRegistry.
			this.SetStyleRegistry(highlightingStyleRegistry);
		}

		/// <summary>
		/// Appends any readble Python docstring to the existing <see cref="StringBuilder"/>.
		/// </summary>
		/// <param name="builder">The <see cref="StringBuilder"/> to append to.</param>
		/// <param name="docstring">The docstring to append.</param>
		/// <param name="docstringDisplayMode">The <see cref="PythonDocstringDisplayMode"/> to use.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.HtmlContentProvider.Escape(System.String)")]
		protected void AppendDocstring(StringBuilder builder, string docstring, PythonDocstringDisplayMode docstringDisplayMode) {
			if (string.IsNullOrEmpty(docstring))
				// Do not show the docstring because it is empty
				return;

			// Process the docstring
			// Python allows either line endings; make sure they're standardized
			docstring = docstring.Trim().Replace("\r\n", "\n").Replace('\r', '\n');
			// Checked again because a docstring of only whitespace or line breaks becomes empty
			// after trimming.
			if (string.IsNullOrEmpty(docstring))
				// Do not show the docstring because it is empty
				return;
			// Line endings are all '\n' by now, so this split sees "\r\n", lone '\r' and '\n'
			// alike; "a\r\n\r\nb" gives "a", "", "b".
			var lines = docstring.Split('\n');
			if ((lines == null) || (lines.Length <= 0))
				// Do not show the docstring because the split method failed
				return;

			// Show as bold comment because it looks like multiple lines of comments (WYSIWYG)
			builder.Append("<b>");
			// The bold span opened here is closed after the loop, including when the summary mode
			// breaks out early, so the markup stays balanced.
			builder.Append("<span style=\"color: " + HtmlContentProvider.GetCommentForegroundColor(GetStyleRegistry()).ToWebColor() + ";\">");
			for (int i = 0; i < lines.Length; i++) {
				// Each line is trimmed so docstring indentation does not show up as leading spaces
				// in the tooltip.
				string line = lines[i].Trim();
				
				// The first blank line ends the summary; "Sum.\n\nDetails" shows only "Sum.". The
				// first line can never be blank here because the whole docstring was trimmed.
				if (docstringDisplayMode == PythonDocstringDisplayMode.SummaryFromFirstBlankLine && string.IsNullOrEmpty(line))
					// No total blank lines should be in the summary; later lines are not displayed
					break;

				// The break goes before every line but the first, so no trailing break follows the
				// last line.
				if (i > 0)
					builder.Append("<br/>");

				builder.Append(HtmlContentProvider.Escape(line));
			}
			builder.Append("</span></b>");

		}

		/// <summary>
		/// Appends the module reference information to the existing <see cref="StringBuilder"/>.
		/// </summary>
		/// <param name="builder">The <see cref="StringBuilder"/> to append to.</param>
		/// <param name="module">The <see cref="IModuleReference"/> instance.</param>
		protected void AppendModulePath(StringBuilder builder, IModuleReference module) {
			if (module == null)
				// No module
				return;
			if (string.IsNullOrEmpty(module.Path))
				// No module path
				return;

			// The path goes in escaped so characters such as '<' or '&' in it cannot be read as
			// markup.
			builder.Append(" <i><span style=\"color: " + HtmlContentProvider.GetNeutralForegroundColor(this.GetStyleRegistry()).ToWebColor() + ";\">" + HtmlContentProvider.Escape(module.Path) + " </span></i>");
		}

		/// <summary>
		/// Appends the escaped value to the existing <see cref="StringBuilder"/>.
		/// </summary>
		/// <param name="builder">The <see cref="StringBuilder"/> to append to.</param>
		/// <param name="content">The content to append.</param>
		protected static void AppendEscapedValue(StringBuilder builder, string content) {
			if (builder == null)
				throw new System.ArgumentNullException("builder");
			// Null or empty content appends nothing, not even the italic tags.
			if (string.IsNullOrEmpty(content))
				return;
			
			builder.Append("<i>");
			builder.Append(HtmlContentProvider.Escape(content));
			builder.Append("</i>");
		}

		/// <summary>
		/// Gets the background color used to variance content from the surrounding area.
		/// </summary>
		/// <returns>The current value.</returns>
		public Color? GetBackgroundColorHint() {
			return this.backgroundColor;
		}

		/// <summary>
		/// Sets the background color used to variance content from the surrounding area.
		/// </summary>
		/// <param name="value">The new value.</param>
		public void SetBackgroundColorHint(Color? value) {
			this.backgroundColor = value;
		}

		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <returns>The content.</returns>
		public object GetContent() {
			var snippet = this.GetHtmlSnippet();
			// An empty snippet yields null, so the caller gets no content at all rather than an
			// empty HTML block.
			if (!string.IsNullOrEmpty(snippet)) {
				// Return the HTML content
				return new HtmlContentProvider(snippet) {
					BackgroundColorHint = this.GetBackgroundColorHint()
				}.GetContent();
			}

			return null;
		}

		/// <summary>
		/// Gets the <see cref="IHighlightingStyleRegistry"/> instance to use when retrieving the neutral foreground style.
		/// </summary>
		/// <returns>The current value.</returns>
		public IHighlightingStyleRegistry GetStyleRegistry() {
			return this.highlightingStyleRegistry;
		}

		/// <summary>
		/// Sets the <see cref="IHighlightingStyleRegistry"/> instance to use when retrieving the neutral foreground style.
		/// </summary>
		/// <param name="value">The new value.</param>
		private void SetStyleRegistry(IHighlightingStyleRegistry value) {
			this.highlightingStyleRegistry = value;
		}
	}
}
