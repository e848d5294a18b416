using System;
using System.Diagnostics.CodeAnalysis;

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Products.Addons.Python;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation
{
	/// <summary>
	/// Represents a Python language quick info provider.
	/// </summary>
	public class PythonQuickInfoProvider : QuickInfoProviderBase
	{
		
		// Private fields
		private PythonDocstringDisplayMode docstringDisplayMode;

		/// <summary>
		/// Gets the types to use when generating a context.
		/// </summary>
		/// <value>The types to use when generating a context.</value>
		/// <remarks>
		/// A derived class is encouraged to override this member to indicate which context types
		/// it is prepared to consume.  An empty enumeration should be returned when no context is applicable.
		/// </remarks>
		protected override System.Collections.Generic.IEnumerable<Type> ContextTypes
		{
			get
			{
				// Only IPythonContext is requested, so RequestSession receives either a Python
				// context or something it ignores and declines.
				return new Type[] { 
					typeof(IPythonContext)
				};
			}
		}

		/// <summary>
		/// Gets or sets the display behavior to use when displaying docstrings.
		/// </summary>
		/// <value>The display behavior to use when displaying docstrings.</value>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Docstring")]
		public PythonDocstringDisplayMode DocstringDisplayMode {
			get
			{
				return docstringDisplayMode;
			}
			set
			{
				docstringDisplayMode = value;
			}
		}

		/// <summary>
		/// Gets a <see cref="IProviderContext"/> for the current state within the specified <see cref="IDocument"/> and offset.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView"/> requesting the provider context.</param>
		/// <param name="offset">The source code offset for which to get an <see cref="IProviderContext"/>.</param>
		/// <returns>
		/// A <see cref="IProviderContext"/> for the specified <see cref="IDocument"/> and offset.
		/// </returns>
		public override object GetContext(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView? view, int offset)
		{
			// With no view there is no snapshot to anchor the offset to, so no context is produced
			// and no session can follow.
			if (view != null)
				return new PythonContextFactory().CreateContext(new TextSnapshotOffset(view.CurrentSnapshot, offset));
			return null;
		}
		
		/// <summary>
		/// Called when a new session is opening.
		/// </summary>
		/// <param name="session">The quick info session.</param>
		/// <returns>
		/// <see langword="true"/> if the session is allowed to be opened; otherwise, <see langword="false"/>.
		/// </returns>
		protected virtual bool OnSessionOpening(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.IQuickInfoSession? session)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			return true;
		}

		/// <summary>
		/// Requests a provider session.
		/// </summary>
		/// <param name="view">The <see cref="QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView"/> requesting the provider session.</param>
		/// <param name="context">The associated <see cref="IProviderContext"/>.</param>
		/// <returns>
		/// <see langword="true"/> if a quick info session was successfully opened; otherwise, <see langword="false"/>.
		/// </returns>
		protected override bool RequestSession(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView? view, object? context)
		{
			// A null view is a caller error here, unlike GetContext, because the view is needed
			// for styles, background color, scrolling and opening.
			if (view == null)
				throw new ArgumentNullException("view");
			if (context is IPythonContext pythonContext)
			{
				// Without an initialization range there is no span to attach the tip to, so the
				// request is declined before resolving.
				if (pythonContext.InitializationSnapshotRange != null)
				{
					var session = new QuickInfoSession();
					session.Context = context;

					var results = pythonContext.Resolve();
					
					SnippetContentProvider? contentProvider = null;
					// Only the first resolver result is shown; further matches are ignored. Null,
					// missing or empty results leave no content, and the request is declined.
					if ((results != null) && (results.Results != null) && (results.Results.Count > 0))
					{
						// Use the first result for now
						var resolverResult = results.Results[0];

						// The order matters only if one result implements more than one of these
						// interfaces; the first match wins. A result of any other kind gets no
						// content.
						if (resolverResult is IPackageResolverResult packageResolverResult)
							contentProvider = new PackageContent(view.HighlightingStyleRegistry, packageResolverResult, true);
						else if (resolverResult is IModuleResolverResult moduleResolverResult)
							contentProvider = new ModuleContent(view.HighlightingStyleRegistry, moduleResolverResult, true);
						else if (resolverResult is ITypeResolverResult typeResolverResult)
							contentProvider = new TypeContentProvider(view.HighlightingStyleRegistry, typeResolverResult, true, DocstringDisplayMode);
						else if (resolverResult is IFieldResolverResult fieldResolverResult)
							contentProvider = new FieldInfoContent(view.HighlightingStyleRegistry, fieldResolverResult, true, DocstringDisplayMode);
						else if (resolverResult is IFunctionResolverResult functionResolverResult)
							contentProvider = new FunctionContent(view.HighlightingStyleRegistry, functionResolverResult, true, DocstringDisplayMode);
						else if (resolverResult is IParameterResolverResult parameterResolverResult)
							contentProvider = new ParameterContentProvider(view.HighlightingStyleRegistry, parameterResolverResult, true);
						else if (resolverResult is IVariableResolverResult variableResolverResult)
							contentProvider = new VariableContentProvider(view.HighlightingStyleRegistry, variableResolverResult, true);
					}
		
					if (contentProvider != null)
					{
						// The hint is set before GetContent so that generated colors can take the
						// view's background into account.
						contentProvider.SetBackgroundColorHint(view.DefaultBackgroundColor);
						session.Content = contentProvider.GetContent();
					}

					// A derived OnSessionOpening can veto the session; content that is still null
					// also declines, so an empty tip never opens.
					if (OnSessionOpening(session) && (session.Content != null))
					{
						// When the pointer is not tracked, the request came from the keyboard, so
						// the caret is scrolled into view before the tip opens beside it.
						if (!CanTrackPointerInput)
							view.Scroller.ScrollToCaret();
						
						// Value is safe to read because InitializationSnapshotRange was checked
						// for null above.
						session.Open(view, pythonContext.InitializationSnapshotRange.Value.TextRange);
						return true;
					}
				}
			}
			return false;
		}
		
	}
}
