namespace QuaneniaSoftware.Text.Languages.Python.Implementation;

using System;
using System.Diagnostics.CodeAnalysis;

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

/// <summary>
/// Represents a parameter info provider that provides intelligent parameter info to the editor.
/// </summary>
public class PythonParameterInfoProvider : ParameterInfoProviderBase, IEditorDocumentTextChangeEventSink, IEditorViewSelectionChangeEventSink {

	private PythonDocstringDisplayMode docstringDisplayMode;
	/// <summary>
	/// The explicit sink members forward to virtual handlers so that subclasses can override them.
	/// </summary>
	void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) => this.OnDocumentTextChanged(editor, e);
	void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) => this.OnDocumentTextChanging(editor, e);
	void IEditorViewSelectionChangeEventSink.NotifySelectionChanged(IEditorView view, EditorViewSelectionEventArgs e) => this.OnViewSelectionChanged(view, e);

	/// <summary>
	/// Creates a new parameter info context.
	/// </summary>
	/// <param name="view">An <see cref="IEditorView"/> that is representing the current view.</param>
	/// <returns>A <see cref="IPythonContext"/>.</returns>
	protected virtual IPythonContext? CreateContext(IEditorView view) {
		if (view is null)
			throw new ArgumentNullException(nameof(view));

		// The context is built at the end of the selection, the caret side for a forward
		// selection.
		return new PythonContextFactory().CreateContext(view.Selection.EndSnapshotOffset, PythonContextKind.Standard);
	}

	/// <summary>
	/// Gets or sets the <see cref="PythonDocstringDisplayMode"/> used to display documentation comments.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Docstring")]
	public PythonDocstringDisplayMode DocstringDisplayMode {
		get => docstringDisplayMode;
		set => docstringDisplayMode = value;
	}

	/// <summary>
	/// Called when the document text has changed (after a snapshot has been applied).
	/// </summary>
	/// <param name="editor">The <see cref="SyntaxEditor"/> instance.</param>
	/// <param name="e">A <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
#pragma warning disable CA1502
	protected virtual void OnDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
		// Events that are already handled or that carry no text change are ignored.
		if ((editor is null) || (e is null) || e.Handled || (e.TextChange is null))
			return;

		// Only edits made through the active view are acted on; other views or programmatic
		// changes would give a context for the wrong caret.
		if (!ReferenceEquals(e.TextChange.Source, editor.ActiveView))
			return;

		// An open session is already kept up to date by the selection handler, so nothing is
		// requested here.
		if (editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo] is not null)
			return;

		string? typedText = e.TypedText;
		// Only the two trigger strings from the string table start a session; any other typed text
		// returns.
		if ((typedText != StringTable.I4y(1018)) && (typedText != StringTable.I4y(1202)))
			return;

		ITextSnapshotReader reader = editor.ActiveView.GetReader();
		IToken? token = reader.Token;
		// The token at the caret must be in the normal lexical state before a request is made.
		if ((token is null) || (token.LexicalStateId != PythonLexicalStateId.Default))
			return;

		switch (token.Id) {
			case PythonTokenId.CommentSingleLine:
			case PythonTokenId.LiteralDoubleQuoteLongString:
			case PythonTokenId.LiteralSingleQuoteLongString:
			case PythonTokenId.LiteralDoubleQuoteString:
			case PythonTokenId.LiteralSingleQuoteString:
			case PythonTokenId.LiteralBytes:
				// Inside comments and string tokens the request goes ahead only when the caret is
				// at the token's start, so typing within a string or comment does not open a
				// tooltip.
				if (!reader.IsAtTokenStart)
					return;

				break;
		}

		// Update the current tooltip with a new context
		this.RequestSession(editor.ActiveView);
	}
#pragma warning restore CA1502

	/// <summary>
	/// Called when the document text is about to change (before a snapshot has been applied).
	/// </summary>
	/// <param name="editor">The <see cref="SyntaxEditor"/> instance.</param>
	/// <param name="e">A <see cref="EditorSnapshotChangingEventArgs"/> that contains the event data.</param>
	protected virtual void OnDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) { }

	/// <summary>
	/// Called when the signature help session is opening.
	/// </summary>
	/// <param name="session">An <see cref="IParameterInfoSession"/> representing the signature help session.</param>
	/// <returns>
	/// <see langword="true"/> if the session is allowed to open; otherwise, <see langword="false"/>.
	/// The default is <see langword="true"/>.
	/// </returns>
	/// <exception cref="ArgumentNullException"><i>session</i> is <see langword="null"/>.</exception>
	protected virtual bool OnSessionOpening(IParameterInfoSession session) {
		if (session is null)
			throw new ArgumentNullException(nameof(session));

		return true;
	}

	/// <summary>
	/// Called when the selection in any <see cref="IEditorView"/> has changed.
	/// </summary>
	/// <param name="view">The <see cref="IEditorView"/> representing the current view.</param>
	/// <param name="e">An <see cref="EditorViewSelectionEventArgs"/> that contains the event data.</param>
	protected virtual void OnViewSelectionChanged(IEditorView view, EditorViewSelectionEventArgs e) {
		if (view is null)
			throw new ArgumentNullException(nameof(view));

		IParameterInfoSession? session = view.SyntaxEditor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo] as IParameterInfoSession;
		// Only an open session that belongs to this view is kept in step.
		if ((session is null) || !session.IsOpen || (view != session.View))
			return;

		bool isTextChange = false;
		IPythonContext? context = CreateContext(view);

		if (context is not null) {
			TextSnapshotRange? snapshotRange = context.InitializationSnapshotRange;
			if (snapshotRange is not null) {
				TextSnapshotRange range = snapshotRange.Value;
				// While the caret stays inside the same call range, only the highlighted argument
				// is updated and the tooltip refreshes only if it changed.
				if (session.SnapshotRange.TextRange == range.TextRange) {
					if (this.UpdateCurrentParameter(session, context))
						session.Refresh();
					return;
				}
				// A range that differs means the caret moved to another call, so after the close
				// below a new session is requested.
				isTextChange = true;
			}
		}

		// When there is no context or no range, the session closes without being reopened.
		session.Close(true);
		if (isTextChange)
			this.RequestSession(view);
	}

	/// <summary>
	/// Requests the editor to show a session if a session is allowed to be shown.
	/// </summary>
	/// <param name="view">The <see cref="IEditorView"/> that is requesting a session.</param>
	/// <returns>
	/// <see langword="true"/> if the session is shown; otherwise, <see langword="false"/> if the session is not allowed or cannot be shown.
	/// </returns>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	public override bool RequestSession(IEditorView view) {
		if (view is null)
			return false;

		IPythonContext? context = this.CreateContext(view);
		if (context is null)
			return false;

		// Not allowed in comments
		if (context.Location is not null)
			if (ReferenceEquals(context.Location, PythonContextLocations.Comment) ||
				ReferenceEquals(context.Location, PythonContextLocations.LiteralString))
				return false;

		// Resolve any symbols in the current context
		IResolverResultSet? resolverResultSet = context.Resolve();
		// No resolved symbols means no signatures to show.
		if ((resolverResultSet is null) || (resolverResultSet.Results is null) || (resolverResultSet.Results.Count == 0))
			return false;

		// Compile a collection of signature items for all possible contexts
		ParameterInfoSession session = new();
		IHighlightingStyleRegistry highlightingStyleRegistry = view.HighlightingStyleRegistry;
		foreach (IResolverResult resolverResult in resolverResultSet.Results) {
			// Only function results with a function give a signature; other kinds of result are
			// skipped.
			if (resolverResult is IFunctionResolverResult functionResolverResult)
				if (functionResolverResult.Function is not null) {
					FunctionContent contentProvider = new(highlightingStyleRegistry, functionResolverResult, true, this.DocstringDisplayMode);
					contentProvider.SetBackgroundColorHint(view.DefaultBackgroundColor);
					session.Items.Add(new SignatureItem(contentProvider, functionResolverResult));
				}
		}

		// Open session
		if (this.OnSessionOpening(session) && (session.Items.Count > 0)) {
			// The parameter is set before the session opens so the first display already shows the
			// argument highlighted.
			this.UpdateCurrentParameter(session, context);
			view.Scroller.ScrollToCaret();

			TextSnapshotRange? snapshotRange = context.InitializationSnapshotRange;
			// The session is anchored to the call's range when that range starts away from the
			// caret; otherwise it is anchored to the current selection.
			if ((snapshotRange is not null) && (snapshotRange.Value.StartOffset != context.SnapshotOffset.Offset))
				session.Open(view, snapshotRange.Value.TextRange);
			else
				session.Open(view, view.Selection.TextRange);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Updates the current parameter for the parameter info session.
	/// </summary>
	/// <param name="session">An <see cref="IParameterInfoSession"/> representing the signature help session.</param>
	/// <param name="context">An <see cref="IPythonContext"/> that contains additional contextual information.</param>
	/// <returns>
	/// <see langword="true"/> if the current parameter changed; otherwise, <see langword="false"/>.
	/// The default is <see langword="true"/>.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///		<para><i>session</i> is <see langword="null"/>.</para>
	///		<para>-or-</para>
	///		<para><i>context</i> is <see langword="null"/>.</para>
	/// </exception>
	protected virtual bool UpdateCurrentParameter(IParameterInfoSession session, IPythonContext context) {
		if (session is null)
			throw new ArgumentNullException(nameof(session));

		if (context is null)
			throw new ArgumentNullException(nameof(context));

		bool changed = false;

		// Both arguments have already been checked above, so this test always passes.
		if ((context is not null) && (session is not null))
			foreach (ISignatureItem item in session.Items) {

				if (item is null)
					continue;

				if (item.ContentProvider is not IParameterizedContentProvider contentProvider)
					continue;

				IFunctionResolverResult? functionResolverResult = item.Tag as IFunctionResolverResult;
				if (functionResolverResult?.Function is null)
					continue;

				IParameterDefinitionCollection? parameters = functionResolverResult.Function.Parameters;
				// Functions with no parameters never get a highlighted parameter, and any existing
				// one is left unchanged.
				if ((parameters is null) || (parameters.Count == 0))
					continue;

				if (context.ArgumentIndex is not null) {
					int parameterIndex = context.ArgumentIndex.Value;
					// Arguments past the end map to a trailing dictionary parameter: with three
					// parameters ending in a dictionary one, argument index 5 highlights index 2.
					if (parameterIndex >= parameters.Count)
						if (parameters[^1].IsDictionary)
							parameterIndex = parameters.Count - 1;

					// An index that is still out of range, or negative, falls through and clears
					// the highlight.
					if ((parameterIndex >= 0) && (parameterIndex < parameters.Count)) {
						if (contentProvider.ParameterIndex != parameterIndex) {
							changed = true;
							contentProvider.ParameterIndex = parameterIndex;
						}
						continue;
					}
				}

				// Clear any current parameter
				if (contentProvider.ParameterIndex is not null) {
					changed = true;
					contentProvider.ParameterIndex = null;
				}
			}

		// The result tells the caller whether a refresh is needed.
		return changed;
	}
}
