/*
 * Bridges a SyntaxEditor control to a language service. The constructor runs Initialize, which
 * builds the error helper, the highlighter, the auto-complete manager and a 500 ms
 * DispatcherTimer, and then wires the editor events. Each document text change becomes an
 * EditorTextChangedEventArgs and is passed to LanguageIntellisenseHelper, and any returned
 * operations go to the auto-complete manager. Separately, Document_TextChanged stamps the edit
 * time and marks the text modified, so the timer re-runs syntax highlighting once typing pauses
 * and no completion list is open. Compile clears the error state, runs the subclass OnCompile on
 * the UI thread and reports LangException errors through ErrorHelper and ErrorInfo.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Text.Implementation;
using System.Windows.Threading;
using System.ComponentModel;
using Selmerel.Parser;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
	public abstract class LanguageEditorManagerWPF
	{
		public readonly SyntaxEditor Editor;

		private bool _HighlightSyntax;
		private bool _Modified = false;
		protected LangErrorHelperWPF ErrorHelper;

		private LangMessageInfo _ErrorInfo;
		private LangMessageInfo _CodeFormatWarningInfo;
		private SyntaxHighlightingHelperWPF _Highlighter;

		protected ILanguageIntellisenseHelper LanguageIntellisenseHelper;
		private IAutoCompleteManager _AutoCompleteManager;
		/// <summary>
		/// Time of the most recent text change; timer1_Tick compares against it so highlighting
		/// waits until _timerInterval milliseconds have passed since the last edit.
		/// </summary>
		private DateTime _LastEdit = DateTime.MinValue;
		private DispatcherTimer _timer1;
		/// <summary>
		/// Milliseconds, used both as the timer period and as the quiet period required after an
		/// edit.
		/// </summary>
		private readonly int _timerInterval = 500;
		/// <summary>
		/// Serialises calls into LanguageIntellisenseHelper made from thread-pool tasks in the
		/// async text-changed path.
		/// </summary>
		private readonly object _locker = new object();
		/// <summary>
		/// Guards _AutoCompleteManager.Perform in the async path so that responses from overlapping
		/// edits are applied one at a time.
		/// </summary>
		private readonly object _lockForAutoCompleteManager = new object();

		/// <summary>
		/// Initialize runs before the handlers are attached, so _timer1 exists by the time
		/// Document_TextChanged or Editor_GotFocus can fire. Because Initialize is virtual, a
		/// subclass override runs here, before the subclass constructor body.
		/// </summary>
		protected LanguageEditorManagerWPF(SyntaxEditor syntaxEditor)
		{
			Editor = syntaxEditor;
			InvokeInitializer();
			AttachEventHandlersAndSetProperties();
		}

		private EditorTokenList TokenList { get; set; }

		/// <summary>
		/// Setting the value takes effect at once: true re-lexes the current text and applies
		/// highlighting, and false clears the highlighter's tagger.
		/// </summary>
		public bool HighlightSyntax
		{
			get
			{
				return _HighlightSyntax;
			}
			set
			{
				_HighlightSyntax = value;
				UpdateHighlightSyntax();
			}
		}

		/// <summary>
		/// Reads the current snapshot on every access and keeps the original line terminators, so
		/// two reads can differ if the document changes in between.
		/// </summary>
		protected string Text
		{
			get
			{
				var currentSnapshot = Editor.Document.CurrentSnapshot;
				var text = currentSnapshot.GetText(LineTerminator.Unchanged);
				return text;
			}
		}

		protected virtual bool CompileWithTimer => true;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LangMessageInfo ErrorInfo
		{
			get { return _ErrorInfo; }
			protected set
			{
				_ErrorInfo = value;
				RaiseErrorInfoModified();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LangMessageInfo CodeFormatWarningInfo
		{
			get { return _CodeFormatWarningInfo; }
			protected set
			{
				_CodeFormatWarningInfo = value;
				RaiseCodeFormatWarningInfoModified();
			}
		}

		private void UpdateHighlightSyntax()
		{
			if (_HighlightSyntax)
			{
				ApplySyntaxHighlighting();
			}
			else
			{
				RemoveSyntaxHighlighting();
			}
		}

		private void InvokeInitializer() => Initialize();

		/// <summary>
		/// Uses the cached TokenList when one is set; otherwise it builds a new list from the lexer
		/// that the subclass returns for the given text.
		/// </summary>
		protected EditorTokenList GetTokenList(string editorText)
		{
			return TokenList ?? new EditorTokenList(CreateLexer(editorText));
		}

		protected abstract LexerBase CreateLexer(string text);

		private void AttachEventHandlersAndSetProperties()
		{
			Editor.AcceptsTab = true;
			Editor.KeyDown += Editor_KeyDown;
			AssignEditorDocumentTextChangedEventHandler();
			Editor.Document.TextChanged += Document_TextChanged;
			Editor.ViewSelectionChanged += Editor_ViewSelectionChanged;
			Editor.MouseDown += Editor_MouseDown;
			Editor.GotFocus += Editor_GotFocus;
			Editor.LostFocus += Editor_LostFocus;
			Editor.IsDelimiterHighlightingEnabled = true;
		}

		private void Editor_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			_timer1?.Stop();
		}

		private void Editor_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			StartTimer();
		}

		/// <summary>
		/// Called at initialisation and whenever the editor gains focus; Editor_LostFocus stops the
		/// timer, so highlighting refreshes only while the editor has focus.
		/// </summary>
		private void StartTimer()
		{
			_timer1.Interval = TimeSpan.FromMilliseconds(_timerInterval);
			_timer1.Start();
		}

		private void Editor_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
		}

		/// <summary>
		/// Subclasses can override this pair to attach Editor_DocumentTextChangedAsync instead,
		/// which moves the intellisense call off the calling thread; SubEvents and UnsubEvents go
		/// through the same pair.
		/// </summary>
		protected virtual void AssignEditorDocumentTextChangedEventHandler()
		{
			Editor.DocumentTextChanged += Editor_DocumentTextChanged;
		}

		protected virtual void RemoveEditorDocumentTextChangedEventHandler()
		{
			Editor.DocumentTextChanged -= Editor_DocumentTextChanged;
		}

		/// <summary>
		/// Synchronous path: when no helper is set, or the helper returns no operations, nothing is
		/// performed.
		/// </summary>
		private void Editor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			var textChangedArgs = TransformArgs(e);
			var response = LanguageIntellisenseHelper?.TextChanged(textChangedArgs);

			if (response == null || !response.Operations.Any())
			{
				return;
			}

			_AutoCompleteManager.Perform(response.Operations);
		}

		/// <summary>
		/// When raised on the UI thread, the await resumes on that thread's synchronization context
		/// before the returned operations are performed.
		/// </summary>
		protected async void Editor_DocumentTextChangedAsync(object sender, EditorSnapshotChangedEventArgs e)
		{
			var textChangedArgs = TransformArgs(e);
			// The argument object is built before Task.Run, so the editor is read on the calling
			// thread and the task sees only the copied text and offsets.
			var response = await Task.Run(() => { return BuildIntellisenseResponseAsync(textChangedArgs); });

			if (response == null || !response.Operations.Any())
			{
				return;
			}

			lock (_lockForAutoCompleteManager)
				_AutoCompleteManager.Perform(response.Operations);
		}

		/// <summary>
		/// Runs inside the task started by the async handler. The lock keeps concurrent tasks out
		/// of the helper at the same time, and a missing helper yields null, which the caller
		/// treats as no operations.
		/// </summary>
		private ILanguageResponse BuildIntellisenseResponseAsync(EditorTextChangedEventArgs textChangedArgs)
		{
			lock (_locker)
			{
				return LanguageIntellisenseHelper?.TextChanged(textChangedArgs);
			}
		}

		/// <summary>
		/// Gathers everything the helper needs into one object. Example: for the text "abc.de" with
		/// the caret at offset 4, CaretOffsetText is "abc." and SnapshotText is the whole "abc.de".
		/// </summary>
		private EditorTextChangedEventArgs TransformArgs(EditorSnapshotChangedEventArgs args)
		{
			int caretOffset = Editor.ActiveView.Selection.CaretOffset;

			return new EditorTextChangedEventArgs
			{
				CaretOffset = caretOffset,
				ChangeText = args.TypedText,
				ChangeType = GetChangeTypes(args.TextChange.Type),
				SnapshotText = this.Text,
				CaretOffsetText = Text.Substring(0, caretOffset),
				TextChangeInfo = BuildTextChangeInfo(args),
				OpenedSessionTypes = GetOpenedSessions()
			};
		}

		/// <summary>
		/// Only Typing and Delete are told apart; any other change type, such as the Replace used
		/// by LanguageEditorWPF.ReplaceSelection, is reported as AutoComplete.
		/// </summary>
		private static ChangedTypes GetChangeTypes(ITextChangeType textChangeType)
		{
			if (Equals(textChangeType, TextChangeTypes.Typing))
			{
				return ChangedTypes.Typing;
			}

			if (Equals(textChangeType, TextChangeTypes.Delete))
			{
				return ChangedTypes.Delete;
			}

			return ChangedTypes.AutoComplete;
		}

		/// <summary>
		/// Maps each open IntelliPrompt session to its custom SessionType and materialises the
		/// result as a list, so later session changes do not alter it.
		/// </summary>
		private IEnumerable<SessionType> GetOpenedSessions()
		{
			return Editor.IntelliPrompt.Sessions
						.Where(session => session.IsOpen)
						.Select(session => QuaneniaAutoCompleteSessionHelper.GetCustomSession(session.SessionType))
						.ToList();
		}

		/// <summary>
		/// Describes only the first ranged operation that inserts or deletes; if there is none, an
		/// empty TextChangeInfo is returned. A replacement fills both Inserted and Deleted from
		/// that same operation.
		/// </summary>
		private static TextChangeInfo BuildTextChangeInfo(EditorSnapshotChangedEventArgs args)
		{
			var result = new TextChangeInfo();

			var operation = (ITextChangeRangedOperation)args.TextChange.Operations.FirstOrDefault(item => ((ITextChangeRangedOperation)item).HasInsertion || ((ITextChangeRangedOperation)item).HasDeletion);
			if (operation == null)
			{
				return result;
			}

			// The start is recorded as line, character and absolute offset.
			result.TextPosition = new Selmerel.Core.TextPosition(operation.StartPosition.Line,
				operation.StartPosition.Character, operation.StartOffset);

			if (operation.HasInsertion)
			{
				result.HasInsertion = true;

				result.Inserted = new TextDetails
				{
					EndOffset = operation.InsertionEndOffset,
					Text = operation.InsertedText,
					EndColumn = operation.InsertionEndPosition.Character,
					EndLine = operation.InsertionEndPosition.Line,
					Length = operation.InsertionLength
				};
			}

			if (!operation.HasDeletion)
			{
				return result;
			}

			result.HasDeletion = true;
			result.Deleted = new TextDetails
			{
				EndOffset = operation.DeletionEndOffset,
				Text = operation.DeletedText,
				EndColumn = operation.DeletionEndPosition.Character,
				EndLine = operation.DeletionEndPosition.Line,
				Length = operation.DeletionLength
			};

			return result;
		}

		private void Editor_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
		{
		}

		private void Editor_MouseDown(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void Editor_ViewSelectionChanged(object sender, EditorViewSelectionEventArgs e)
		{
		}

		/// <summary>
		/// Raises DocumentModified for every change and sets _Modified so the next qualifying tick
		/// re-highlights. Stopping and starting an enabled timer pushes its next tick a full
		/// interval past this edit; a stopped timer, as when the editor lacks focus, stays stopped.
		/// </summary>
		protected virtual void Document_TextChanged(object sender, TextSnapshotChangedEventArgs textSnapshotChangedEventArgs)
		{
			_LastEdit = DateTime.Now;

			if (DocumentModified != null)
				DocumentModified(this, textSnapshotChangedEventArgs);

			if (_timer1.IsEnabled)
			{
				_timer1.Stop();
				_timer1.Start();
			}
			_Modified = true;
		}

		/// <summary>
		/// Detaches the handlers that SubEvents attaches, so the two can pause and resume the
		/// manager's reactions to the editor.
		/// </summary>
		public void UnsubEvents()
		{
			Editor.KeyDown -= Editor_KeyPress;
			RemoveEditorDocumentTextChangedEventHandler();
			Editor.Document.TextChanged -= Document_TextChanged;
			Editor.ViewSelectionChanged -= Editor_ViewSelectionChanged;
			Editor.MouseDown -= Editor_MouseDown;
			Editor.GotFocus -= Editor_GotFocus;
			Editor.LostFocus -= Editor_LostFocus;
		}

		public void SubEvents()
		{
			Editor.KeyDown += Editor_KeyPress;
			AssignEditorDocumentTextChangedEventHandler();
			Editor.Document.TextChanged += Document_TextChanged;
			Editor.ViewSelectionChanged += Editor_ViewSelectionChanged;
			Editor.MouseDown += Editor_MouseDown;
			Editor.GotFocus += Editor_GotFocus;
			Editor.LostFocus += Editor_LostFocus;
		}

		/// <summary>
		/// Creates the error helper, the highlighter from the overridable GetSyntaxHighlighter, the
		/// auto-complete manager and the timer with its Tick handler, then turns highlighting on
		/// and starts the timer. Each call replaces these objects with new ones.
		/// </summary>
		virtual public void Initialize()
		{
			ErrorHelper = new LangErrorHelperWPF(this);
			_Highlighter = GetSyntaxHighlighter();
			_AutoCompleteManager = new QuaneniaAutoCompleteManagerWPF(this);

			_timer1 = new DispatcherTimer();
			_timer1.Tick += timer1_Tick;

			HighlightSyntax = true;
			StartTimer();
		}

		protected virtual SyntaxHighlightingHelperWPF GetSyntaxHighlighter()
		{
			return new SyntaxHighlightingHelperWPF(this);
		}

		public event EventHandler<EventArgs> SelectionChanged;

		virtual protected void SetupHandlers()
		{
		}

		/// <summary>
		/// Re-highlights only when all of these hold: the text changed since the last highlight,
		/// IntelliPrompt exists, at least 500 ms have passed since the last edit, and no completion
		/// list is open. Example: edits at t=0 and t=200 restart the timer, so the tick at t=700
		/// sees 500 ms elapsed and highlights.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			if (!_Modified || Editor.IntelliPrompt == null)
				return;

			if ((DateTime.Now - _LastEdit).TotalMilliseconds < _timerInterval)
				return;

			if (Editor.IntelliPrompt == null)
				return;

			// Returning while a completion list is open leaves _Modified set, so a later tick
			// tries again once the list closes.
			var csession = Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.Completion] as CompletionSession;

			if (csession != null && csession.IsOpen)
			{
				return;
			}

			ApplySyntaxHighlighting();
			_Modified = false;
		}

		virtual protected void OnCompile()
		{
		}

		public delegate void HandleStatusMessageChanged(string message);

		/// <summary>
		/// Clearing both message properties raises each Modified event once. OnCompile then runs
		/// through InvokeOnUiThreadIfRequired after the error markers are cleared, and on success
		/// both events are raised again.
		/// </summary>
		public void Compile()
		{

			try
			{
				ErrorInfo = null;
				CodeFormatWarningInfo = null;

				ControlExtensions.InvokeOnUiThreadIfRequired(() =>
				{
					ErrorHelper.ClearError();
					OnCompile();
				});

				RaiseErrorInfoModified();
				RaiseCodeFormatWarningInfoModified();
			}
			catch (LangException e)
			{
				// Every reported error is marked, then the first one becomes ErrorInfo, which
				// raises ErrorInfoModified. Any other exception is shown in an error box, and the
				// error state stays cleared.
				LogLanguageErrors(e);
				SetError(e);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		private void LogLanguageErrors(LangException e)
		{
			e.LangErrorInfos.ForEach(ErrorHelper.SetError);
		}

		/// <summary>
		/// Indexes the first entry, so the exception's error list must be a non-empty
		/// List&lt;LangMessageInfo&gt;.
		/// </summary>
		private void SetError(LangException e)
		{
			ErrorHelper.SetError(((List<LangMessageInfo>)e.LangErrorInfos)[0]);
			ErrorInfo = ((List<LangMessageInfo>)e.LangErrorInfos)[0];
		}

		public event EventHandler<EventArgs> ErrorInfoModified;
		public event EventHandler<EventArgs> CodeFormatWarningInfoModified;

		public event HandleStatusMessageChanged StatusMessageChanged;

		public void RaiseStatusMessageChanged(string message)
		{
			if (StatusMessageChanged != null)
				StatusMessageChanged(message);
		}

		private void RaiseCodeFormatWarningInfoModified()
		{
			CodeFormatWarningInfoModified?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseErrorInfoModified()
		{
			ErrorInfoModified?.Invoke(this, EventArgs.Empty);
		}

		public void ActivateSnippet(CodeSnippet snippet)
		{
			Editor.Focus();
			var provider = new CodeSnippetProvider(Localizable.Strings.LangEditorManagerSnippet);
			provider.RequestTemplateSession(Editor.ActiveView, snippet);
		}

		private void editor_Leave(object sender, EventArgs e)
		{
		}

		private void editor_Enter(object sender, EventArgs e)
		{
		}

		public event EventHandler DocumentModified;

		/// <summary>
		/// Closes the parameter-info popup only if one exists and is open.
		/// </summary>
		private void HideFunctionParameterInfo()
		{
			var psession = Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo] as ParameterInfoSession;

			if (psession != null && psession.IsOpen)
			{
				psession.Close(false);
			}
		}

		/// <summary>
		/// Re-lexes the full current text; used by the timer and when highlighting is switched on.
		/// </summary>
		protected void ApplySyntaxHighlighting()
		{
			ApplySyntaxHighlighting(GetTokenList(Text));
		}

		private void RemoveSyntaxHighlighting()
		{
			_Highlighter?.ClearTagger();
		}

		/// <summary>
		/// A null token list or a missing highlighter leaves the current highlighting unchanged.
		/// </summary>
		protected void ApplySyntaxHighlighting(EditorTokenList tokens)
		{
			if (tokens == null) return;
			_Highlighter?.UpdateSpanIndicators(tokens);
		}
	}
}
