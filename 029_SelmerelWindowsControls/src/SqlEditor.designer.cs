using QuaneniaSoftware.SyntaxEditor;
using QuaneniaSoftware.SyntaxEditor.Addons.Dynamic;
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Selmerel.WindowsControls
{
	public partial class SqlEditor : EditorBase
	{
		#region ... Fields ...

		private AqlEditorManager _EditorManager;

		private const string SyntaxFile = "SqlSyntax.xml";

		private bool _ShowSyntaxHighlighting = true;

		#endregion

		#region ... Constructors ...

		public SqlEditor()
		{
			InitializeComponent();

			if (DesignMode)
				return;

			LoadLanguage();
			_Editor.DefaultContextMenuEnabled = true;
			_Editor.BracketHighlightingInclusive = true;
			_Editor.BracketHighlightingVisible = true;
			_Editor.Document.Outlining.Mode = OutliningMode.Manual;
		}

		#endregion

		#region ... Properties ...

		public AqlEditorManager EditorManager
		{
			get { return _EditorManager; }
			set
			{
				if (value != null)
				{
					ShowSyntaxHighlighting = false;
					_EditorManager = value;
					_EditorManager.Initialize();
				}
				else
				{
					ShowSyntaxHighlighting = true;
				}
			}
		}

		protected virtual string FileName
			=> SyntaxFile;

		[Browsable(false)]
		public override bool ShowSyntaxHighlighting
		{
			get { return _ShowSyntaxHighlighting; }
			set
			{
				_ShowSyntaxHighlighting = value;
				if (!value)
				{
					_Editor.Document.Language = new DynamicSyntaxLanguage("Text", false);
				}
				else
				{
					LoadLanguage();
				}
			}
		}

		/// <summary>
		/// Each command batch within the editor's script will be an element in
		/// the returned array.  This is contrary to the editor's Text property
		/// which returns all of the text within the script.  This property
		/// will return all of the entire script if no text is selected otherwise
		/// the array will contain a single element representing the currently
		/// selected text.
		/// </summary>
		[Browsable(false)]
		public string[] CommandBatches
		{
			get
			{
				return !string.IsNullOrEmpty(SelectedText) ? GetSelectedCommandText() : GetEntireText();
			}
		}

		public string BatchTerminatorToken { get; set; } = ";";

		#endregion

		/// <summary>
		/// Load snippet.
		/// </summary>
		/// 
		/// <param name="snippet">
		/// The snippet that is loaded.
		/// </param>
		public void ActivateSnippet(CodeSnippet snippet)
		{
			_Editor.IntelliPrompt.CodeSnippets.Cancel();
			_Editor.Focus();
			_Editor.IntelliPrompt.CodeSnippets.Activate(snippet);
		}

		/// <summary> 
		/// Apply SQL syntax language.
		/// </summary>
		protected override void LoadLanguage()
		{
			try
			{
				var source = $"Selmerel.WindowsControls.Sql_Editor.{FileName}";

				_Editor.Document.Language = new SQLSyntaxLanguage(Assembly.GetExecutingAssembly(), source);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		#region ... Token Scanning ...

		private string[] GetSelectedCommandText()
		{
			return new[] { SelectedText };
		}

		private string[] GetEntireText()
		{
			return GetCommandText(0, -1);
		}

		private string[] GetCommandText(int startOffset, int endOffset)
		{
			if (_Editor.Document.Tokens.Count == 0)
				return null;

			var retVal = new List<string>();

			var startToken = _Editor.Document.Tokens.GetTokenAtOffset(startOffset);
			IToken endToken = null;
			if (endOffset == -1)
				endToken = _Editor.Document.Tokens[_Editor.Document.Tokens.Count - 1];
			else
				endToken = _Editor.Document.Tokens.GetTokenAtOffset(endOffset);

			IToken currToken = null;
			var tokenStream = _Editor.Document.GetTokenStream(startToken);

			do
			{
				currToken = tokenStream.Read();
				if (currToken == null)
				{
					if (startToken != null)
					{
						var lastSegment = _Editor.Document.GetSubstring(startToken.StartOffset, _Editor.Document.Text.Length - startToken.StartOffset);
						retVal.Add(lastSegment);
					}
					break;
				}
				else
				{
					if (startToken == null)
						startToken = currToken;
					if (currToken.IsDocumentEnd || (currToken.LexicalState != _Editor.Document.Language.LexicalStates["CommentState"] && currToken.LexicalState != _Editor.Document.Language.LexicalStates["MultiLineCommentState"]))
					{
						var tokenText = _Editor.Document.GetTokenText(currToken);
						if (IsBatchTerminator(tokenText) || currToken == endToken)
						{
							var thisToken = currToken;
							var tokenTextTerm = _Editor.Document.GetTokenText(thisToken);

							if (IsBatchTerminator(tokenTextTerm) && thisToken != startToken)
							{
								var tokenIndex = _Editor.Document.Tokens.IndexOf(thisToken.StartOffset) - 1;
								thisToken = _Editor.Document.Tokens[tokenIndex];
							}
							var batchText = GetTextForTokenPositions(startToken.StartOffset, thisToken.StartOffset);
							if (!string.IsNullOrEmpty(batchText) && !string.IsNullOrEmpty(batchText.Trim()))
								retVal.Add(batchText);
							startToken = null;
						}
					}
				}
			}
			while ((currToken != endToken) && !currToken.IsDocumentEnd);

			return retVal.ToArray();
		}

		private bool IsBatchTerminator(string token)
		{
			return JaldaLinContext.CaseInsensitiveComparer.Compare(token, BatchTerminatorToken) == 0;
		}

		private string GetTextForTokenPositions(int startTokenIndex, int endTokenIndex)
		{
			var startToken = _Editor.Document.Tokens.GetTokenAtOffset(startTokenIndex);
			var startOffset = startToken.StartOffset;

			var endToken = _Editor.Document.Tokens.GetTokenAtOffset(endTokenIndex);
			var endOffset = endToken.EndOffset;
			var textRange = new TextRange(startOffset, endOffset);

			var textBlock = _Editor.Document.GetSubstring(textRange);

			return textBlock;
		}

		#endregion

		public void Comment()
		{
			_Editor.Document.UndoRedo.StartGroup(DocumentModificationType.Other);

			var range = GetSelection();
			for (int i = range.Start.Line; i <= range.End.Line; i++)
			{
				_Editor.Document.Lines[i].Text = "--" +
				_Editor.Document.Lines[i].Text;
			}
			_Editor.Document.UndoRedo.EndGroup();
		}

		public void Uncomment()
		{
			_Editor.Document.UndoRedo.StartGroup(DocumentModificationType.Deletion);
			var range = GetSelection();
			for (int i = range.Start.Line; i <= range.End.Line; i++)
			{
				var text = _Editor.Document.Lines[i].Text;
				if (!string.IsNullOrEmpty(text) && text.Length >= 3 && text.StartsWith("--"))
				{
					text = text.Substring(2);
					_Editor.Document.Lines[i].Text = text;
				}
			}
			_Editor.Document.UndoRedo.EndGroup();
		}
	}
}
