using System;
using System.Text;

using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a Python module context tip content provider.
	/// </summary>
	internal class ModuleContent : SnippetContentProvider
	{
		
		// Private fields
		private bool isQuickInfo;
		private IModuleResolverResult resolverResult;

		/// <summary>Initializes a new instance of the <see cref="ModuleContent"/> class.</summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> to use as a container for resolving highlighting styles to use within the content.</param>
		/// <param name="resolverResult">The <see cref="IModuleResolverResult"/> that describes the module of interest.</param>
		/// <param name="isQuickInfo">A value indicating whether to provide content for a quick info member type.</param>
		public ModuleContent(IHighlightingStyleRegistry? highlightingStyleRegistry, IModuleResolverResult? resolverResult, bool isQuickInfo)
			: base(highlightingStyleRegistry)
		{
			// Rendering dereferences resolverResult without checks, so null is rejected up front.
			if (resolverResult == null)
				throw new ArgumentNullException("resolverResult");
			this.resolverResult = resolverResult;
			this.isQuickInfo = isQuickInfo;
		}

		/// <summary>
		/// Gets a string describing the HTML of the module.
		/// </summary>
		/// <returns>
		/// A string describing the HTML of the module.
		/// </returns>
		public override string GetHtmlSnippet()
		{

			var builder = new StringBuilder();
			if (isQuickInfo)
			{
				// The quick info form adds a localized heading line above the module name.
				SnippetContentProvider.AppendEscapedValue(builder, StringTable.I4y(1590));
				builder.Append("<BR/>");
			}

			builder.Append(HtmlContentProvider.Escape(resolverResult.Module.Name));
			// The module itself supplies the path shown beneath its name.
			this.AppendModulePath(builder, resolverResult.Module);

			return builder.ToString();
		}

	}
}
