using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a Python field context tip content provider.
	/// </summary>
	internal class FieldInfoContent : SnippetContentProvider
	{

		// Private fields
		private PythonDocstringDisplayMode docstringDisplayMode;
		private bool isQuickInfo;
		private IFieldResolverResult resolverResult;

		/// <summary>Initializes a new instance of the <see cref="FieldInfoContent"/> class.</summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> to use as a container for resolving highlighting styles to use within the content.</param>
		/// <param name="resolverResult">The <see cref="IFieldResolverResult"/> that describes the field of interest.</param>
		/// <param name="isQuickInfo">A value indicating whether to provide content for a quick info member type.</param>
		/// <param name="docstringDisplayMode">The <see cref="PythonDocstringDisplayMode"/> indicating how to display field documentation.</param>
		public FieldInfoContent(IHighlightingStyleRegistry? highlightingStyleRegistry, IFieldResolverResult? resolverResult, bool isQuickInfo, PythonDocstringDisplayMode docstringDisplayMode)
			: base(highlightingStyleRegistry)
		{
			// Rendering dereferences resolverResult without checks, so null is rejected up front.
			if (resolverResult == null)
				throw new ArgumentNullException("resolverResult");
			this.resolverResult = resolverResult;
			this.isQuickInfo = isQuickInfo;
			this.docstringDisplayMode = docstringDisplayMode;
		}
		
		/// <summary>
		/// Gets a string describing the HTML of the field.
		/// </summary>
		/// <returns>
		/// A string describing the HTML of the field.
		/// </returns>
		public override string GetHtmlSnippet()
		{
			
			var builder = new StringBuilder();
			if (isQuickInfo)
			{
				// The quick info form adds a localized heading line above the field name.
				SnippetContentProvider.AppendEscapedValue(builder, StringTable.I4y(1290));
				builder.Append("<BR/>");
			}

			// The field is shown as "Type.name" only if it has a named declaring type; otherwise
			// only the bare name appears.
			if ((resolverResult.Field.DeclaringType != null) && (!string.IsNullOrEmpty(resolverResult.Field.DeclaringType.Name)))
			{
				builder.Append("<SPAN STYLE=\"color:" + HtmlContentProvider.GetTypeNameForegroundColor(this.GetStyleRegistry()).ToWebColor() + "\">");
				builder.Append(HtmlContentProvider.Escape(resolverResult.Field.DeclaringType.Name));
				builder.Append("</SPAN>.");
			}

			builder.Append(HtmlContentProvider.Escape(resolverResult.Field.Name));
			// The docstring and module path follow the name in a fixed order, and the docstring
			// obeys the provider's display mode.
			this.AppendDocstring(builder, resolverResult.Field.Docstring, docstringDisplayMode);
			this.AppendModulePath(builder, resolverResult.Field.DeclaringModule);

			return builder.ToString();
		}

	}
}
