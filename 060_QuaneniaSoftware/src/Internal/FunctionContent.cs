using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a Python function context tip content provider.
	/// </summary>
	internal class FunctionContent : SnippetContentProvider, QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.IParameterizedContentProvider
	{

		// Private fields
		private PythonDocstringDisplayMode docstringDisplayMode;
		private bool isQuickInfo;
		private IFunctionResolverResult resolverResult;
		private int? parameterIndex;

		/// <summary>Initializes a new instance of the <see cref="FunctionContent"/> class.</summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> to use as a container for resolving highlighting styles to use within the content.</param>
		/// <param name="resolverResult">The <see cref="IFunctionResolverResult"/> that describes the function of interest.</param>
		/// <param name="isQuickInfo">A value indicating whether to provide content for a quick info member type.</param>
		/// <param name="docstringDisplayMode">The <see cref="PythonDocstringDisplayMode"/> indicating how to display function documentation.</param>
		public FunctionContent(IHighlightingStyleRegistry? highlightingStyleRegistry, IFunctionResolverResult? resolverResult, bool isQuickInfo, PythonDocstringDisplayMode docstringDisplayMode)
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
		/// Gets a string describing the HTML of the specified insight.
		/// </summary>
		/// <returns>
		/// A string describing the HTML of the specified insight.
		/// </returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public override string GetHtmlSnippet()
		{

			var builder = new StringBuilder();
			// Decorators are shown only for methods; classmethod takes precedence if both flags
			// are set.
			if ((resolverResult.Function.IsMethod) && (resolverResult.Function.IsClassMethod))
				builder.Append("@classmethod");
			else if ((resolverResult.Function.IsMethod) && (resolverResult.Function.IsStaticMethod))
				builder.Append("@staticmethod");

			if (isQuickInfo)
			{
				// "+ " marks a public function and "- " any other.
				var isPublic = (resolverResult.Function != null && resolverResult.Function.IsPublic);
				SnippetContentProvider.AppendEscapedValue(builder, (isPublic ? "+ " : "- "));
				builder.Append("<BR/>");
			}

			builder.Append("def <SPAN STYLE=\"color:");
			builder.Append(HtmlContentProvider.GetKeywordForegroundColor(this.GetStyleRegistry()).ToWebColor());
			builder.Append("\">");
			
			if ((resolverResult.Function.DeclaringType != null) && (!string.IsNullOrEmpty(resolverResult.Function.DeclaringType.Name)))
			{
				builder.Append("<SPAN STYLE=\"color:");
				builder.Append(HtmlContentProvider.GetTypeNameForegroundColor(this.GetStyleRegistry()).ToWebColor());
				builder.Append("\">");
				builder.Append(HtmlContentProvider.Escape(resolverResult.Function.DeclaringType.Name));
				builder.Append("</SPAN>.");
			}

			builder.Append(HtmlContentProvider.Escape(resolverResult.Function.Name));
			builder.Append('(');
			
			// Compute parameter index
			int currentParameterIndex = (ParameterIndex != null ? ParameterIndex.Value : -1);
			int bracketCount = 0;

			// Add parameters
			for (int index = 0; index < resolverResult.Function.Parameters.Count; index++)
			{
				// The separator is added even when the parameter at this index is null, so
				// positions stay aligned with the Parameters list.
				if (index > 0)
					builder.Append(", ");
				var parameter = resolverResult.Function.Parameters[index];
				if (parameter != null)
				{
					bool isUnboundTypeMethod = resolverResult.ReferenceKind == FunctionReferenceKind.DynamicMethod;
					// Once an optional parameter appears, every later one is nested too. For
					// example, a, b=1, c gives "a, [, b, [, c" plus "]]" at the end.
					if ((bracketCount > 0) || (parameter.IsOptional))
					{
						bracketCount++;
						builder.Append("[, ");
					}
					
					// Add the "self" parameter if this is an unbound method
					if ((index == 0) && (isUnboundTypeMethod))
					{
						builder.Append("<B><SPAN STYLE=\"color:");
						builder.Append(HtmlContentProvider.GetNeutralForegroundColor(this.GetStyleRegistry()).ToWebColor());
						builder.Append("\">");
					}

					// Highlight the current parameter
					else if (currentParameterIndex == index - (isUnboundTypeMethod ? 1 : 0))
					{
						builder.Append("<B>");
					}
					
					// Add leading marker characters if needed
					if (parameter.IsDictionary)
						builder.Append("**");
					else if (parameter.IsTuple)
						builder.Append("*");

					// Add the name if it exists
					if (!string.IsNullOrEmpty(parameter.Name))
						builder.Append(HtmlContentProvider.Escape(parameter.Name));

					// Close the "self" parameter
					if ((index == 0) && (isUnboundTypeMethod))
					{
						builder.Append("</SPAN></B>");
					}

					// Unbold the current parameter
					else if (currentParameterIndex == index - (isUnboundTypeMethod ? 1 : 0))
					{
						builder.Append("</B>");
					}
				}
			}

			// Add close brackets for any parameters that followed an optional one
			while (bracketCount-- > 0)
				builder.Append("]");

			builder.Append(")");
			// This closes the keyword-colored span opened before the declaring type and name.
			builder.Append("</SPAN><BR/>");
			this.AppendDocstring(builder, resolverResult.Function.Docstring, docstringDisplayMode);
			this.AppendModulePath(builder, resolverResult.Function.DeclaringModule);
			return builder.ToString();
		}

		/// <summary>
		/// Gets or sets the parameter index to emphasize.
		/// </summary>
		/// <value>The parameter index to emphasize.</value>
		public int? ParameterIndex
		{
			get
			{
				return parameterIndex;
			}
			set
			{
				parameterIndex = value;
			}
		}

	}
}
