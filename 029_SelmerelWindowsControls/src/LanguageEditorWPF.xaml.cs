/*
 * Hosts a SyntaxEditor, created in code, as the user control's content and exposes its text,
 * selection and wrapping as properties. A LanguageEditorManagerWPF assigned through Manager
 * supplies the language behaviour: the control subscribes to the manager's error and document
 * events, re-raises them as its own and initialises the manager. Compile forwards to that manager.
 */
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using SyntaxEditorControl = QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor;
using Selmerel.BaseControls;
using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.WindowsControls
{
	public partial class LanguageEditorWPF : BaseUserControlWPF
	{
		public SyntaxEditorControl editor;

		/// <summary>
		/// The editor is built after InitializeComponent and replaces whatever Content the XAML
		/// set. It starts with word wrap on, the indicator margin hidden and horizontal splitting
		/// off.
		/// </summary>
		public LanguageEditorWPF()
		{
			InitializeComponent();
			var doc = new EditorDocument();
			editor = new SyntaxEditorControl();
			editor.Document = doc;
			editor.IsIndicatorMarginVisible = false;
			editor.Margin = new System.Windows.Thickness(0, 0, 0, 0);
			editor.CanSplitHorizontally = false;
			editor.TabIndex = 0;
			editor.WordWrapMode = QuaneniaSoftware.Windows.Controls.SyntaxEditor.WordWrapMode.Word;
			editor.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
			editor.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
			editor.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
			editor.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			this.Content = editor;
			this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
			this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
		}

		LanguageEditorManagerWPF manager;
		public LanguageEditorManagerWPF Manager
		{
			get { return manager; }
			// Subscribes to the new manager's events and calls its Initialize, which recreates its
			// helpers and timer and reapplies highlighting; assigning null only clears the field.
			set
			{
				manager = value;

				if (manager != null)
				{
					manager.ErrorInfoModified += new EventHandler<EventArgs>(Manager_ErrorInfoModified);
					manager.DocumentModified += new EventHandler(Manager_DocumentModified);
					manager.Initialize();
				}
			}
		}

		public int SelectionStart
		{
			get { return editor.ActiveView.Selection.StartOffset; }
			set { editor.ActiveView.Selection.StartOffset = value; }
		}

		public bool IsModified
		{
			get { return editor.Document.IsModified; }
			set { editor.Document.IsModified = value; }
		}

		/// <summary>
		/// Assigning null stores an empty document; reads keep the original line terminators.
		/// </summary>
		public String Text
		{
			get { return editor.Document.CurrentSnapshot.GetText(LineTerminator.Unchanged); }
			set { editor.Document.SetText(value ?? string.Empty); }
		}

		[System.ComponentModel.Browsable(true)]
		public bool Multiline
		{
			get
			{
				return editor.IsMultiLine;
			}
			// Turning multi-line off also turns word wrap off; turning it on leaves Wordwrap
			// unchanged.
			set
			{
				editor.IsMultiLine = value;
				if (!value) Wordwrap = false;
			}
		}

		public bool Wordwrap
		{
			get
			{
				return editor.WordWrapMode == QuaneniaSoftware.Windows.Controls.SyntaxEditor.WordWrapMode.Word;
			}
			set
			{
				// false maps to WordWrapMode.None, and the getter reports true only for word-level
				// wrapping.
				editor.WordWrapMode = value ? QuaneniaSoftware.Windows.Controls.SyntaxEditor.WordWrapMode.Word : QuaneniaSoftware.Windows.Controls.SyntaxEditor.WordWrapMode.None;
			}
		}

		void Manager_DocumentModified(object sender, EventArgs e)
		{
			if (DocumentModified != null) DocumentModified(this, EventArgs.Empty);
		}

		void Manager_ErrorInfoModified(object sender, EventArgs e)
		{
			RaiseErrorInfoModified();
		}

		virtual protected void CreateEditorManager()
		{
		}

		public event EventHandler DocumentModified;

		/// <summary>
		/// Recorded as a Replace change, which the manager's text-changed handling classifies as
		/// AutoComplete rather than Typing.
		/// </summary>
		public void ReplaceSelection(string replacement)
		{
			editor.Document.ReplaceText(TextChangeTypes.Replace, editor.ActiveView.Selection.TextRange, replacement);
		}

		public void ActivateSnippet(CodeSnippet snippet)
		{
			editor.Focus();
			var provider = new CodeSnippetProvider("RuleEditorSnippet");
			provider.RequestTemplateSession(editor.ActiveView, snippet);
		}

		public event EventHandler<EventArgs> ErrorInfoModified;

		internal void RaiseErrorInfoModified()
		{
			ErrorInfoModified?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Requires Manager to be set.
		/// </summary>
		public void Compile()
		{
			Manager.Compile();
		}

		public void SetFocus()
		{
			editor.Focus();
		}

		public void SelectAll()
		{
			editor.ActiveView.Selection.SelectAll();
		}
	}
}
