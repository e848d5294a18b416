using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Products.SyntaxEditor.Addons.Python;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	using SyntaxEditor = global::QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor;

	/// <summary>
	/// Represents a <see cref="Python"/> <see cref="ICompletionProvider">completion provider</see>.
	/// </summary>
	public class PythonCompletionProvider : CompletionProviderBase, IEditorDocumentTextChangeEventSink {

		private PythonDocstringDisplayMode docstringDisplayMode;

		/// <summary>
		/// Gets or sets the format of the documentation (docstring) displayed in quick info and tooltips.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Docstring")]
		public PythonDocstringDisplayMode DocstringDisplayMode {
			get { return docstringDisplayMode; }
			set { docstringDisplayMode = value; }
		}

		/// <summary>
		/// When implemented in a derived class, called when a document's text has changed.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">An <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			if (editor == null)
				return;

			if (e == null)
				return;

			if (e.Handled)
				return;

			if (e.TextChange == null)
				return;

			// Only edits made through the active view can auto-open the list, so text inserted by
			// code or by another view never pops completion up.
			if (e.TextChange.Source == editor.ActiveView) {
				// The typed text is the whole inserted text, so this fires only when exactly one
				// dot was typed; a paste that ends in a dot does not open a session.
				if (e.TypedText == ".") {
					IToken token = editor.ActiveView.GetReader().Token;
					// The reader's token is the one at the caret after the dot is inserted.
					// Lexical state 14000 is the only state allowed to open a session here, and a
					// null token opens nothing.
					if (token != null && token.LexicalStateId == 14000)
						RequestSession(editor.ActiveView, false);
				}
			}
		}

		/// <summary>
		/// When implemented in a derived class, called when a document's text is changing.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">An <see cref="EditorSnapshotChangingEventArgs"/> that contains the event data.</param>
		protected virtual void OnDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) {
		}

		/// <summary>
		/// Called when a session is about to open.
		/// </summary>
		/// <param name="session">The <see cref="ICompletionSession"/> that is opening.</param>
		/// <returns>
		/// <c>true</c> if a session should be shown; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool OnSessionOpening(ICompletionSession session) {
			if (session == null)
				throw new ArgumentNullException("session");

			// Items are sorted here, just before opening, so that an override returning false
			// skips sorting. An override that does not call base also leaves the items in
			// dictionary order.
			session.SortItems();

			return true;
		}

		/// <summary>
		/// Creates the <see cref="IPythonContext"/> for the view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		/// <returns>The <see cref="IPythonContext"/> for the view.</returns>
		protected virtual IPythonContext CreateContext(IEditorView view) {
			if (view == null)
				throw new ArgumentNullException("view");

			// Get the context
			var contextFactory = new PythonContextFactory();
			// Completion uses the context at the end of the selection. With a text selection, it
			// is the end of the selection that matters, not its start.
			return contextFactory.CreateContext(view.Selection.EndSnapshotOffset, Text.Languages.Python.PythonContextKind.Implicit);
		}

		/// <summary>
		/// Adds a field item from the specified resolver result.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> that is attached to the view.</param>
		/// <param name="entry">The entry.</param>
		/// <returns>
		/// <see langword="true"/> if the item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private bool AddFieldResolverResult(Dictionary<string, ICompletionItem> items, IHighlightingStyleRegistry highlightingStyleRegistry, Text.Languages.Python.Resolution.IFieldResolverResult entry) {
			// Get the entry text
			var text = entry.Name;

			// Add item only if it's not empty
			if (!String.IsNullOrEmpty(text) && (entry.Field != null)) {
				// Items are keyed by name, so when two results share a name the later one replaces
				// the earlier and the list holds one entry per name. The order of results and of
				// the add calls decides which one wins.
				items[text] = new CompletionItem(text,
					new CommonImageSourceProvider(CommonImageKind.Field),
					new Internal.FieldInfoContent(highlightingStyleRegistry, entry, false, DocstringDisplayMode),
					text, 
					null,
					entry
				);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds a function item from the specified resolver result.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> that is attached to the view.</param>
		/// <param name="entry">The entry.</param>
		/// <returns>
		/// <see langword="true"/> if the item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private bool AddFunctionResolverResult(Dictionary<string, ICompletionItem> items, IHighlightingStyleRegistry highlightingStyleRegistry, Text.Languages.Python.Resolution.IFunctionResolverResult entry) {
			// Get the entry text
			var text = entry.Name;

			// Add item only if it's not empty
			if (!String.IsNullOrEmpty(text) && (entry.Function != null)) {
				items[text] = new CompletionItem(text,
					new CommonImageSourceProvider(entry.Function.IsPublic ? CommonImageKind.Method : CommonImageKind.PrivateMethod),
					new Internal.FunctionContent(highlightingStyleRegistry, entry, false, DocstringDisplayMode),
					text,
					null,
					entry
				);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds a keyword item.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="keyword">The text of the keyword to add.</param>
		private static void AddKeywordItem(Dictionary<string, ICompletionItem> items, string keyword) {
			// Keywords share the same name-keyed dictionary as resolved items, so a resolved name
			// equal to a keyword, such as "None", is replaced by the keyword item. This only
			// happens when keywords are added after the resolver results, as RequestSession does.
			items[keyword] = new CompletionItem(keyword, new CommonImageSourceProvider(CommonImageKind.Keyword), null, keyword, null, null);
		}

		/// <summary>
		/// Adds keyword items.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="context">The <see cref="IPythonContext"/> that identifies the declaration space at the insertion point.</param>
		/// <returns>
		/// <see langword="true"/> if an item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private static bool AddKeywordItems(Dictionary<string, ICompletionItem> items, IPythonContext context) {
			bool noContext = false;
			// Nothing in this method sets comparisonContext, so the first block below runs only
			// when there is no context location.
			bool comparisonContext = false;
			bool added = false;

			// Determine the context
			if ((context == null) || (context.Location == null))
				noContext = true;

			// False, None and True are kept separate from the other keywords so that value-only
			// contexts can offer just these three.
			if (noContext || comparisonContext) {
				// PythonKeywords
				AddKeywordItem(items, "False");
				AddKeywordItem(items, "None");
				AddKeywordItem(items, "True");
				added = true;
			}

			if (noContext) {
				// PythonKeywords
				AddKeywordItem(items, "and");
				AddKeywordItem(items, "as");
				AddKeywordItem(items, "assert");
				AddKeywordItem(items, "break");
				AddKeywordItem(items, "class");
				AddKeywordItem(items, "continue");
				AddKeywordItem(items, "def");
				AddKeywordItem(items, "del");
				AddKeywordItem(items, "elif");
				AddKeywordItem(items, "else");
				AddKeywordItem(items, "except");
				AddKeywordItem(items, "finally");
				AddKeywordItem(items, "for");
				AddKeywordItem(items, "from");
				AddKeywordItem(items, "global");
				AddKeywordItem(items, "if");
				AddKeywordItem(items, "import");
				AddKeywordItem(items, "in");
				AddKeywordItem(items, "is");
				AddKeywordItem(items, "lambda");
				AddKeywordItem(items, "not");
				AddKeywordItem(items, "or");
				AddKeywordItem(items, "pass");
				AddKeywordItem(items, "raise");
				AddKeywordItem(items, "return");
				AddKeywordItem(items, "try");
				AddKeywordItem(items, "with");
				added = true;
			}

			// True means at least one keyword item was written. RequestSession uses it to decide
			// whether to show the keyword filter button.
			return added;
		}

		/// <summary>
		/// Adds a module item from the specified resolver result.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> that is attached to the view.</param>
		/// <param name="entry">The entry.</param>
		/// <returns>
		/// <see langword="true"/> if the item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private static bool AddModuleResolverResult(Dictionary<string, ICompletionItem> items, IHighlightingStyleRegistry highlightingStyleRegistry, Text.Languages.Python.Resolution.IModuleResolverResult entry) {
			// Get the entry text
			var text = entry.Name;

			// Add item only if it's not empty
			if (!String.IsNullOrEmpty(text) && (entry.Module != null)) {
				items[text] = new CompletionItem(text,
					new CommonImageSourceProvider(CommonImageKind.Module),
					new Internal.ModuleContent(highlightingStyleRegistry, entry, false), 
					text, 
					null,
					entry
				);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds a package item from the specified resolver result.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> that is attached to the view.</param>
		/// <param name="entry">The entry.</param>
		/// <returns>
		/// <see langword="true"/> if the item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private static bool AddPackageResolverResult(Dictionary<string, ICompletionItem> items, IHighlightingStyleRegistry highlightingStyleRegistry, Text.Languages.Python.Resolution.IPackageResolverResult entry) {
			// Get the entry text
			var text = entry.Name;

			// Add item only if it's not empty
			if (!String.IsNullOrEmpty(text) && (entry.Package != null)) {
				items[text] = new CompletionItem(text,
					new CommonImageSourceProvider(CommonImageKind.Project),
					new Internal.PackageContent(highlightingStyleRegistry, entry, false), 
					text, 
					null,
					entry
				);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds a parameter item from the specified resolver result.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> that is attached to the view.</param>
		/// <param name="entry">The entry.</param>
		/// <returns>
		/// <see langword="true"/> if the item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private static bool AddParameterResolverResult(Dictionary<string, ICompletionItem> items, IHighlightingStyleRegistry highlightingStyleRegistry, Text.Languages.Python.Resolution.IParameterResolverResult entry) {
			// Get the entry text
			var text = entry.Name;

			// Add item only if it's not empty
			if (!String.IsNullOrEmpty(text) && (entry.Parameter != null)) {
				items[text] = new CompletionItem(text,
					new CommonImageSourceProvider(CommonImageKind.Parameter),
					new Internal.ParameterContentProvider(highlightingStyleRegistry, entry, false),
					text, 
					null,
					entry
				);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds a type item from the specified resolver result.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> that is attached to the view.</param>
		/// <param name="entry">The entry.</param>
		/// <returns>
		/// <see langword="true"/> if the item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private bool AddTypeResolverResult(Dictionary<string, ICompletionItem> items, IHighlightingStyleRegistry highlightingStyleRegistry, Text.Languages.Python.Resolution.ITypeResolverResult entry) {
			// Get the entry text
			var text = entry.Name;

			// Add item only if it's not empty
			if (!String.IsNullOrEmpty(text) && (entry.Type != null)) {
				items[text] = new CompletionItem(text,
					new CommonImageSourceProvider(entry.Type.IsPublic ? CommonImageKind.Class : CommonImageKind.PrivateClass),
					new Internal.TypeContentProvider(highlightingStyleRegistry, entry, false, DocstringDisplayMode),
					text,
					null,
					entry
				);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds a variable item from the specified resolver result.
		/// </summary>
		/// <param name="items">An existing dictionary of completion items.</param>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/> that is attached to the view.</param>
		/// <param name="entry">The entry.</param>
		/// <returns>
		/// <see langword="true"/> if the item is added; otherwise, <see langword="false"/>.
		/// </returns>
		private static bool AddVariableResolverResult(Dictionary<string, ICompletionItem> items, IHighlightingStyleRegistry highlightingStyleRegistry, Text.Languages.Python.Resolution.IVariableResolverResult entry) {
			// Get the entry text
			var text = entry.Name;

			// Add item only if it's not empty
			if (!String.IsNullOrEmpty(text) && (entry.Variable != null)) {
				items[text] = new CompletionItem(text,
					new CommonImageSourceProvider(entry.Variable.IsConstant ? CommonImageKind.Constant : CommonImageKind.Field),
					new Internal.VariableContentProvider(highlightingStyleRegistry, entry, false),
					text,
					null,
					entry
				);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Called when a document's text has changed.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">An <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			this.OnDocumentTextChanged(editor, e);
		}

		/// <summary>
		/// Called when a document's text is changing.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">An <see cref="EditorSnapshotChangingEventArgs"/> that contains the event data.</param>
		void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) {
			this.OnDocumentTextChanging(editor, e);
		}

		/// <summary>
		/// Requests a code completion session.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> for which to request the session.</param>
		/// <param name="canCommitWithoutPopup">
		/// <c>true</c> if the session may be committed without popup; otherwise, <c>false</c>.
		/// </param>
		/// <returns>
		/// <c>true</c> if a session was started; otherwise, <c>false</c>.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public override bool RequestSession(IEditorView view, bool canCommitWithoutPopup) {
			// A null view returns false instead of throwing, because this is also reached from
			// text-change notifications.
			if (view == null)
				return false;

			// Get the context
			var myContext = this.CreateContext(view);
			if (myContext == null)
				return false;
			if (myContext.Location != null) {
				// Completion is never offered inside comments or string literals. Returning early
				// also skips the cost of resolving.
				if ((myContext.Location == Text.Languages.Python.PythonContextLocations.Comment) || 
					(myContext.Location == Text.Languages.Python.PythonContextLocations.LiteralString)
				)
					return false;
			}

			// Create an items list
			var items = new Dictionary<string, ICompletionItem>();

			// No code completion in a literal
			if (myContext.TargetExpression is Text.Languages.Python.Ast.Implementation.LiteralExpression literalExpression) {
				// This catches carets inside string-like literal expressions even when Location
				// does not report LiteralString. Other literal kinds, such as numbers, fall
				// through and may still be completed.
				switch (literalExpression.Kind) {
					case Text.Languages.Python.Ast.LiteralExpressionKind.ImplicitStringLiteral:
					case Text.Languages.Python.Ast.LiteralExpressionKind.StringLiteral:
					case Text.Languages.Python.Ast.LiteralExpressionKind.TripleQuotedStringLiteral:
					case Text.Languages.Python.Ast.LiteralExpressionKind.Url:
					case Text.Languages.Python.Ast.LiteralExpressionKind.VerbatimStringLiteral:
					case Text.Languages.Python.Ast.LiteralExpressionKind.VerbatimTripleQuotedStringLiteral:
					case Text.Languages.Python.Ast.LiteralExpressionKind.ByteStringLiteral:
						return false;
				}
			}

			// Resolve matching contexts from the current context
			var resolverResults = myContext.Resolve();

			// A null result set or null results list means nothing could be resolved, so no
			// session is opened.
			if ((resolverResults == null) || (resolverResults.Results == null))
				return false;

			var packageItemsExist = false;
			var moduleItemsExist = false;
			var fieldItemsExist = false;
			var functionItemsExist = false;
			var parameterItemsExist = false;
			var typeItemsExist = false;
			var variableItemsExist = false;

			var highlightingStyleRegistry = view.HighlightingStyleRegistry;
			// hasImports decides whether the public/all tabs are added further down. It is set
			// once, from the first non-null result whose name starts with "import ".
			var hasImports = false;

			foreach (var resolverResult in resolverResults.Results) {
				if (!hasImports && (resolverResult != null)) {
					// The comparison is ordinal and includes the trailing space, so a name like
					// "imports" does not count.
					if ((resolverResult.Name != null) && resolverResult.Name.StartsWith("import ", StringComparison.Ordinal))
						hasImports = true;
				}

				// Package
				if (resolverResult is Text.Languages.Python.Resolution.IPackageResolverResult packageResolverResult) {
					// The flag is combined with |= so that it stays true once any item of this
					// kind has been added. A later rejected entry, such as one with an empty name,
					// cannot clear it.
					packageItemsExist |= AddPackageResolverResult(items, highlightingStyleRegistry, packageResolverResult);
					continue;
				}

				// Module
				if (resolverResult is Text.Languages.Python.Resolution.IModuleResolverResult moduleResolverResult) {
					moduleItemsExist |= AddModuleResolverResult(items, highlightingStyleRegistry, moduleResolverResult);
					continue;
				}

				// Type
				if (resolverResult is Text.Languages.Python.Resolution.ITypeResolverResult typeResolverResult) {
					typeItemsExist |= this.AddTypeResolverResult(items, highlightingStyleRegistry, typeResolverResult);
					continue;
				}

				// Field
				if (resolverResult is Text.Languages.Python.Resolution.IFieldResolverResult fieldResolverResult) {
					fieldItemsExist |= this.AddFieldResolverResult(items, highlightingStyleRegistry, fieldResolverResult);
					continue;
				}

				// Function
				if (resolverResult is Text.Languages.Python.Resolution.IFunctionResolverResult functionResolverResult) {
					functionItemsExist |= this.AddFunctionResolverResult(items, highlightingStyleRegistry, functionResolverResult);
					continue;
				}

				// Parameter
				if (resolverResult is Text.Languages.Python.Resolution.IParameterResolverResult parameterResolverResult) {
					parameterItemsExist |= AddParameterResolverResult(items, highlightingStyleRegistry, parameterResolverResult);
					continue;
				}

				// Variable
				if (resolverResult is Text.Languages.Python.Resolution.IVariableResolverResult variableResolverResult) {
					variableItemsExist |= AddVariableResolverResult(items, highlightingStyleRegistry, variableResolverResult);
					continue;
				}
			}

			// Keywords are only offered when there is no target expression. After a member access
			// such as "obj." only members make sense.
			var canIncludeKeywords = false;

			// Add keywords
			if (myContext.TargetExpression == null)
				canIncludeKeywords |= AddKeywordItems(items, myContext);

			// Create a completion session
			var session = new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionSession();
			session.CanCommitWithoutPopup = canCommitWithoutPopup;
			session.CanFilterUnmatchedItems = true;

			// Typing any of these characters commits the selected item and then inserts the
			// character. Letters, digits and underscore are not in the set, so identifiers can
			// still be typed while filtering.
			session.CommitCharacters = new Text.RegularExpressions.CharClass("\\/|~!@#$%^&*()-+=<>;:.,?][{}");

			session.Context = myContext;
			// Matching is done from the start of the item text and ignores case, so typing "pr"
			// matches "print" and "Print" but not "sprint".
			session.MatchOptions = Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionMatchOptions.MatchFromStart | Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionMatchOptions.CaseInsensitive;

			// Every filter shortcut below uses Alt plus a letter: V, F, C, M, P and K for the
			// buttons, and B and A for the tabs.
			var filterModifiers = System.Windows.Input.ModifierKeys.Alt;

			// Add filters
			if (variableItemsExist || parameterItemsExist || fieldItemsExist) {
				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterButtonVariables),
					(mySession, item) => {
						if (item.Tag is Text.Languages.Python.Resolution.IParameterResolverResult)
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						if (item.Tag is Text.Languages.Python.Resolution.IFieldResolverResult)
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						if (item.Tag is Text.Languages.Python.Resolution.IVariableResolverResult)
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Exclude;
					}
				) {
					// All buttons share the group "Glyph", which links them as one set of glyph
					// filters in the popup.
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.Button,
					GroupName = "Glyph",
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterButtonVariablesToolTip),
					Content = new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider(
						Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Parameter
					).GetImageSource(),
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.V, filterModifiers)
				});
			}
			if (functionItemsExist) {
				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterButtonFunctions),
					(mySession, item) => {
						if (item.Tag is Text.Languages.Python.Resolution.IFunctionResolverResult) 
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Exclude;
					}
				) {
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.Button,
					GroupName = "Glyph",
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterButtonFunctionsToolTip),
					Content = new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider(
						Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Method
					).GetImageSource(), 
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.F, filterModifiers)
				});
			}

			if (typeItemsExist) {
				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterButtonClasses),
					(mySession, item) => {
						if (item.Tag is Text.Languages.Python.Resolution.ITypeResolverResult)
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Exclude;
					}
				) {
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.Button,
					GroupName = "Glyph", 
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterButtonClassesToolTip),
					Content = new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider(
						Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Class
					).GetImageSource(),
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.C, filterModifiers)
				});
			}

			if (moduleItemsExist) {
				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterButtonModules),
					(mySession, item) => {
						if (item.Tag is Text.Languages.Python.Resolution.IModuleResolverResult) 
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Exclude;
					}
				) {
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.Button, 
					GroupName = "Glyph", 
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterButtonModulesToolTip),
					Content = new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider(
						Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Module
					).GetImageSource(),
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.M, filterModifiers)
				});
			}

			if (packageItemsExist) {
				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterButtonPackages),
					(mySession, item) => {
						if (item.Tag is Text.Languages.Python.Resolution.IPackageResolverResult) 
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Exclude;
					}
				) {
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.Button, 
					GroupName = "Glyph", 
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterButtonPackagesToolTip), 
					Content = new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider(
						Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Project
					).GetImageSource(),
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.P, filterModifiers)
				});
			}

			if (canIncludeKeywords) {
				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterButtonKeywords),
					(mySession, item) => {
						// Keyword items carry no Tag, so they are recognised by their Keyword
						// image kind instead. Resolved items use other image kinds and are never
						// included by this filter.
						if (item.ImageSourceProvider is Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider commonImageSourceProvider) {
							if (commonImageSourceProvider.ImageKind == Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Keyword)
								return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
						}
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Exclude;
					}
				) {
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.Button,
					GroupName = "Glyph",
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterButtonKeywordsToolTip),
					Content = new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider(
						Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Keyword
					).GetImageSource(),
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.K, filterModifiers)
				});
			}

			// A single filter button is of no use
			if (session.Filters.Count == 1)
				session.Filters.Clear();

			if (hasImports) {
				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterTabPublic),
					(mySession, item) => {
						// The public tab hides items whose text starts with "import ". The all tab
						// shows everything.
						if ((item.Text != null) && item.Text.StartsWith("import ", StringComparison.Ordinal)) {
							return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Exclude;
						}
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
					}
				) {
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.Scope,
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterTabPublicText),
					Content = SR.GetString(SRName.IntelliPromptCompletionFilterTabPublicText),
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.B, filterModifiers)
				});

				session.Filters.Add(new Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilter(
					SR.GetString(SRName.IntelliPromptCompletionFilterTabAll),
					(mySession, item) => {
						return Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionFilterResult.Include;
					}
				) {
					DisplayMode = Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionFilterDisplayMode.ScopeAll,
					ToolTip = SR.GetString(SRName.IntelliPromptCompletionFilterTabAllText),
					Content = SR.GetString(SRName.IntelliPromptCompletionFilterTabAllText),
					KeyGesture = new System.Windows.Input.KeyGesture(System.Windows.Input.Key.A, filterModifiers)
				});
			}

			// Set the items
			using (session.Items.CreateBatch()) {
				// Null values are skipped before adding. The batch groups all the additions into a
				// single update of the item list.
				session.Items.AddRange(items.Values.Where(i => i != null));
			}

			// OnSessionOpening sorts the items and can veto the session. Even if it agrees, an
			// empty list never opens.
			if (this.OnSessionOpening(session)) {
				if (session.Items.Count > 0) {
					// Scrolling to the caret first lets the popup be placed next to a visible
					// caret.
					view.Scroller.ScrollToCaret();

					// When the context starts its replace range earlier than the caret, such as a
					// partly typed word, the session opens over that range so committing replaces
					// the whole word. Otherwise it opens at the caret.
					if ((myContext.InitializationSnapshotRange != null) && (myContext.InitializationSnapshotRange.Value.StartOffset != myContext.SnapshotOffset.Offset))
						session.Open(view, myContext.InitializationSnapshotRange.Value.TextRange);
					else
						session.Open(view);

					return true;
				}
			}

			// False is returned both when the session is vetoed and when there are no items. In
			// either case nothing was shown.
			return false;
		}
	}
}
