using System;
using System.Text;

using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a Python package context tip content provider.
	/// </summary>
	internal class PackageContent : SnippetContentProvider
	{
		
		// Private fields
		private bool isQuickInfo;
		private IPackageResolverResult resolverResult;

		/// <summary>Initializes a new instance of the <see cref="PackageContent"/> class.</summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> to use as a container for resolving highlighting styles to use within the content.</param>
		/// <param name="resolverResult">The <see cref="IPackageResolverResult"/> that describes the package of interest.</param>
		/// <param name="isQuickInfo">A value indicating whether to provide content for a quick info member type.</param>
		public PackageContent(IHighlightingStyleRegistry? highlightingStyleRegistry, IPackageResolverResult? resolverResult, bool isQuickInfo)
			: base(highlightingStyleRegistry)
		{
			// Rendering dereferences resolverResult without checks, so null is rejected up front.
			if (resolverResult == null)
				throw new ArgumentNullException("resolverResult");
			this.resolverResult = resolverResult;
			this.isQuickInfo = isQuickInfo;
		}

		/// <summary>
		/// Gets a string describing the HTML of the package.
		/// </summary>
		/// <returns>
		/// A string describing the HTML of the package.
		/// </returns>
		public override string GetHtmlSnippet()
		{
			var builder = new StringBuilder();
			if (isQuickInfo)
			{
				// The quick info form adds a localized heading line above the package name.
				SnippetContentProvider.AppendEscapedValue(builder, StringTable.I4y(1634));
				builder.Append("<BR/>");
			}

			builder.Append(HtmlContentProvider.Escape(resolverResult.Package.Name));
			// The path is shown in brackets in the neutral color, and is omitted when null or
			// empty.
			if (!string.IsNullOrEmpty(resolverResult.Package.Path))
				builder.Append(" <SPAN STYLE=\"color:" + HtmlContentProvider.GetNeutralForegroundColor(this.GetStyleRegistry()).ToWebColor() + "\">[" + HtmlContentProvider.Escape(resolverResult.Package.Path) + "]</SPAN>");

			return builder.ToString();
		}

	}
}
