/*
 * Wraps a SyntaxEditor control, exposing its document text, selection, undo/redo, clipboard,
 * printing and find/replace through simpler members, and re-raises its selection and text events
 * with this control as sender. File I/O goes through CPFileStream. When LineLength is nonzero,
 * opening splits the file into fixed-width chunks of LineLength characters, one per editor line,
 * and saving takes a matching fixed-width path. FilePath falls back to DefaultFilePath, and Save
 * prompts through SaveAs when no path has been stored. Subclasses supply syntax highlighting by
 * overriding LoadLanguage, and CanClose offers to save dirty content before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using QuaneniaSoftware.SyntaxEditor;
using QuaneniaSoftware.SyntaxEditor.Addons.Dynamic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// A line and character pair copied out of the editor's EditPosition; note that the constructor
	/// takes the line first.
	/// </summary>
	public struct Position
	{
		public int Character;
		public int Line;

		public Position(int line, int character)
		{
			Line = line;
			Character = character;
		}
	}

	/// <summary>
	/// Start and End are public struct fields rather than properties, which lets GetSelection
	/// assign their Line and Character members in place.
	/// </summary>
	public class Selected
	{
		public Selected() 
		{
		}
		public Position End;
		public Position Start;
	}

	public class EditorBase : BaseUserControl
	{
		/// <summary>
		/// Key under which find/replace options are stored in, and read back from, the user context
		/// between dialog sessions.
		/// </summary>
		private const string _FindReplaceOptions = "FindReplaceOptions";

		/// <summary>
		/// Returned by FilePath whenever no path has been stored, and offered as the starting path
		/// by SaveAs.
		/// </summary>
		public string DefaultFilePath;
		private string _FilePath;
		/// <summary>
		/// Find replace form is set to null in searchReplaceForm_FormClosing handler.
		/// </summary>
		public FindReplaceForm FindReplaceForm;

		/// <summary>
		/// Zero means whole-file load and save; any other value switches Open and SaveFile to the
		/// fixed-width reading and writing paths.
		/// </summary>
		private int _LineLength;
		private IContainer components;
		protected SyntaxEditor _Editor;
		private bool _ShowSyntaxHighlighting = true;

		public EditorBase()
		{
			InitializeComponent();

			// In design mode the constructor stops after InitializeComponent, so no language is
			// loaded and no editor events are relayed.
			if (DesignMode)
				return;

			LoadLanguage();

			_Editor.SelectionChanged += syntaxEditor1_SelectionChanged;
			_Editor.TextChanged += _Editor_TextChanged;
			_Editor.DefaultContextMenuEnabled = false;
			_Editor.BracketHighlightingInclusive = true;
			_Editor.BracketHighlightingVisible = true;
			_Editor.Document.Outlining.Mode = OutliningMode.Automatic;
		}

		public bool ReadOnly
		{
			get { return _Editor.Document.ReadOnly; }
			set { _Editor.Document.ReadOnly = value; }
		}

		public FileTypes FileTypes { get; set; }

		public SyntaxEditor SyntaxEditor { get { return _Editor; } }

		public Document Document { get { return _Editor.Document; } }

		public override string Text
		{
			get { return _Editor.Document.Text; }
			set { _Editor.Document.Text = value; }
		}

		[Browsable(false)]
		public virtual bool ShowSyntaxHighlighting
		{
			get { return _ShowSyntaxHighlighting; }
			set
			{
				_ShowSyntaxHighlighting = value;
				// Turning highlighting off replaces the document language with a plain dynamic
				// language named Text; turning it back on defers to LoadLanguage.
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

		public string[] Lines
		{
			get
			{
				// Builds a fresh array on every call, so each read copies all document lines.
				List<string> lines = new List<string>();
				foreach (string line in _Editor.Document.Lines)
				{
					lines.Add(line);
				}
				return lines.ToArray();
			}
		}

		[Browsable(false)]
		public string SelectedText { get { return _Editor.SelectedView.SelectedText; } }

		[Browsable(false)]
		public bool IsAnyTextSelected { get { return _Editor.SelectedView.Selection.Length > 0; } }

		[Browsable(false)]
		public string FilePath
		{
			get
			{
				// A null or empty stored path falls back to DefaultFilePath, so setting FilePath
				// to an empty string makes the getter return DefaultFilePath.
				if (!string.IsNullOrEmpty(_FilePath))
				{
					return _FilePath;
				}
				return DefaultFilePath;
			}
			set
			{
				_FilePath = value;
				// FilePathChanged fires on every assignment, including repeated or empty values.
				FilePathChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public Encoding Encoding { get; set; }

		/// <summary>
		/// Maps straight to the document's Modified flag, so setting it false marks the current
		/// text as unmodified without writing anything.
		/// </summary>
		public bool IsDirty { get { return _Editor.Document.Modified; } set { _Editor.Document.Modified = value; } }

		public int LineLength
		{
			get { return _LineLength; }
			set
			{
				_LineLength = value;
				// Changing the line length reloads the current file, replacing whatever text
				// the document already holds.
				if (!string.IsNullOrEmpty(FilePath))
				{
					OpenWithLineLength(FilePath);
				}
			}
		}

		public bool CanUndo { get { return _Editor.Document.UndoRedo.CanUndo; } }

		public bool CanRedo { get { return _Editor.Document.UndoRedo.CanRedo; } }

		public bool CanPaste
		{
			get
			{
				// Any exception raised while the editor is asked about pasting is treated as not
				// being able to paste.
				try
				{
					return _Editor != null && _Editor.SelectedView != null && _Editor.SelectedView.CanPaste;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public Position CurrentPosition
		{
			get
			{
				// Uses the end offset of the selection, so with text selected the position is the
				// selection's end rather than its start.
				int offset = _Editor.SelectedView.Selection.EndOffset;
				EditPosition position = _Editor.SelectedView.OffsetToPosition(offset);
				return new Position(position.Line, position.Character);
			}
		}

		public event EventHandler<EventArgs> SelectionChanged;
		public event EventHandler TextChanged;

		/// <summary>
		/// Both handlers re-raise the editor's event with this control as the sender.
		/// </summary>
		private void _Editor_TextChanged(object sender, EventArgs e)
		{
			if (TextChanged != null) 
				TextChanged.Invoke(this, new EventArgs());
		}

		private void syntaxEditor1_SelectionChanged(object sender, SelectionEventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Empty in the base class; subclasses override it to install a language. It is called from
		/// the constructor and whenever ShowSyntaxHighlighting is set to true.
		/// </summary>
		protected virtual void LoadLanguage()
		{
		}

		public void Undo()
		{
			// Checking CanUndo (and CanRedo below) first makes these calls do nothing when there
			// is no history.
			if (_Editor.Document.UndoRedo.CanUndo)
			{
				_Editor.Document.UndoRedo.Undo();
			}
		}

		public void Redo()
		{
			if (_Editor.Document.UndoRedo.CanRedo)
			{
				_Editor.Document.UndoRedo.Redo();
			}
		}

		public event EventHandler FilePathChanged;

		public void Cut()
		{
			_Editor.SelectedView.CutToClipboard();
		}

		public void Copy()
		{
			_Editor.SelectedView.CopyToClipboard();
		}

		public void SelectAll()
		{
			_Editor.SelectedView.Selection.SelectAll();
		}

		public void Paste()
		{
			// Paste failures are shown to the user instead of propagating to the caller.
			try
			{
				_Editor.SelectedView.PasteFromClipboard();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Handles opening files that need to be read by lines. It appends each line and sets the FilePath property at the end. 
		/// </summary>
		private bool OpenWithLineLength(string filePath, IFileContext context = null)
		{
			try
			{
				using (Stream stream = CPFileStream.CreateRead(filePath, context))
				{
					var reader = Encoding == null ? CPStreamReader.Create(stream) : CPStreamReader.Create(stream, Encoding);
					// Each read fills at most LineLength characters, each turned into one editor
					// line; with LineLength 80 and 200 characters, lines of 80, 80 and 40 result.
					// The document is cleared first, so the file replaces any existing text.
					_Editor.Document.Text = string.Empty;
					char[] data = new char[LineLength];

					int rowsRead = reader.Read(data, 0, LineLength);
					while (rowsRead != 0)
					{
						var row = new string(data, 0, rowsRead) + "\n";
						_Editor.Document.AppendText(row);

						rowsRead = reader.Read(data, 0, LineLength);
					}
				}
				// The path is set only after the whole file has been read. On any failure the
				// error is shown, false is returned, and the document keeps whatever text was
				// appended so far.
				FilePath = filePath;

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
				return false;
			}
		}

		public void DeleteSelected()
		{
			_Editor.SelectedView.DeleteSelectedText(DocumentModificationType.KeyPress);
		}

		public void GoToLine()
		{
			_Editor.ShowGoToLineForm(this);
		}

		public void PageSetup()
		{
			try
			{
				_Editor.ShowPageSetupForm(FindForm());
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		public void Print(bool showDialog)
		{
			try
			{
				_Editor.Print(showDialog);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		public void PrintPreview()
		{
			try
			{
				_Editor.PrintPreview();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		public void Find()
		{
			PerformFindReplace();
		}

		private void PerformFindReplace()
		{
			// Options saved by the previous dialog are read back from the user context; a fresh
			// instance is used when nothing is stored.
			var options = (FindReplaceOptions)JaldaLinContext.UserContext.
				RetrieveAndDeserialize(_FindReplaceOptions, typeof(FindReplaceOptions));

			if (options == null)
				options = new FindReplaceOptions();

			options.ChangeSelection = true;
			// Selected text, when present, replaces the stored search text, so the dialog opens on
			// the current selection.
			if (!string.IsNullOrEmpty(SelectedText))
			{
				options.FindText = SelectedText;
			}

			// Find and Replace both end here. Each call creates a new dialog and assigns it to the
			// FindReplaceForm field, which the closing handler reads.
			FindReplaceForm = new FindReplaceForm(_Editor, options);
			FindReplaceForm.Show();
			FindReplaceForm.FormClosing += searchReplaceForm_FormClosing;
			FindReplaceForm.Owner = ParentForm;
		}


		private void searchReplaceForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The null check makes the handler a no-op once the field has been cleared.
			if (FindReplaceForm == null)
			{
				return;
			}

			// The options are stored before the field is cleared, so the next PerformFindReplace
			// starts from them.
			JaldaLinContext.UserContext.SerializeAndDeposit(_FindReplaceOptions, FindReplaceForm.Options);
			FindReplaceForm = null;
		}

		public void Replace()
		{
			PerformFindReplace();
		}

		public void AppendText(string text)
		{
			_Editor.Document.AppendText(text);
		}

		public Selected GetSelection()
		{
			// Copies the selection's start and end into a new Selected made of value-type
			// positions, so later changes to the editor selection do not alter the result.
			Selection selection = _Editor.SelectedView.Selection;
			Selected returnSelected = new Selected();
			returnSelected.Start.Line = selection.StartEditPosition.Line;
			returnSelected.Start.Character = selection.StartEditPosition.Character;
			returnSelected.End.Line = selection.EndEditPosition.Line;
			returnSelected.End.Character = selection.EndEditPosition.Character;
			return returnSelected;
		}

		public void Indent()
		{
			_Editor.SelectedView.Indent();
		}

		public void Outdent()
		{
			_Editor.SelectedView.Outdent();
		}

		public void Open()
		{
			// Reloads from FilePath, which may be DefaultFilePath when no path has been stored.
			Open(FilePath);
		}

		public bool Open(string filePath, IFileContext context = null)
		{
			try
			{
				// The path is assigned before loading, so FilePathChanged fires and FilePath keeps
				// the new value even if the load then fails.
				FilePath = filePath;
				// A nonzero LineLength routes to the fixed-width reader, which assigns FilePath
				// again after reading.
				if (LineLength != 0)
				{
					return OpenWithLineLength(filePath, context);
				}
				using (Stream stream = CPFileStream.CreateRead(filePath, context))
				{
					// Without an explicit Encoding the system default encoding is used.
					_Editor.Document.LoadFile(stream, Encoding ?? Encoding.Default);
				}

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
				return false;
			}
		}

		public bool Save(IFileContext context = null)
		{
			// Checks the stored _FilePath rather than FilePath, so a control with only
			// DefaultFilePath set goes through SaveAs and prompts for a path.
			if (!string.IsNullOrEmpty(_FilePath))
			{
				return SaveFile(FilePath, context);
			}
			else
			{
				return SaveAs(context);
			}
		}

		public bool SaveAs(IFileContext context = null)
		{
			// return false if user cancels
			string newPath = GetFilePathUI.GetFilePath(SyntaxEditor.FindForm(), FileTypes, FileUsage.Write, DefaultFilePath);
			// An empty result from the file dialog means the user cancelled; SaveFile is then
			// skipped and false is returned.
			return !string.IsNullOrEmpty(newPath) && SaveFile(newPath, context);
		}

		public event EventHandler OnSaving;
		private bool SaveFile(string filePath, IFileContext context = null)
		{
			try
			{
				if (OnSaving != null)
				{
					OnSaving.Invoke(this, null);
				}

				// Save with line length
				if (LineLength != 0)
				{
					SaveWithLineNumber(filePath, context);
				}
				else if (Encoding == null)
				{
					Stream stream = CPFileStream.CreateWrite(filePath, context);
					_Editor.Document.SaveFile(stream, Encoding.Default, LineTerminator.CarriageReturnNewline);
					stream.Close();
				}
				else
				{
					Stream stream = CPFileStream.CreateWrite(filePath, context);
					_Editor.Document.SaveFile(stream, Encoding, LineTerminator.CarriageReturnNewline);
					stream.Close();
				}

				// FilePath is updated only after the write succeeds, so a failed Save As leaves
				// the previous path in place.
				FilePath = filePath;

				return true;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(this, ex);
				return false;
			}
		}

		/// <summary>
		/// Writes the strings from Document.Lines one after another with Write, adding no separator
		/// between them. Without an Encoding, StreamWriter falls back to its own UTF-8 default.
		/// </summary>
		private void SaveWithLineNumber(string filePath, IFileContext context = null)
		{
			using (Stream stream = CPFileStream.CreateWrite(filePath, context))
			using (StreamWriter writer = Encoding != null ? new StreamWriter(stream, Encoding) : new StreamWriter(stream))
			{
				foreach (string row in _Editor.Document.Lines)
				{
					writer.Write(row);
				}
			}
		}

		public bool CanClose()
		{
			// Only dirty documents with content prompt the user. Yes returns Save's result, Cancel
			// returns false, and No falls through to clear the dirty flag and allow closing.
			if (IsDirty && _Editor.Document.HasContent)
			{
				//Set some text
				string messageText = string.Format(Selmerel.Localization.Localizable.Messages.DoYouWishToSaveChangesToP0.Text, FilePath);
				DialogResult response = InfoBox.ShowYesNoWithCancel(_Editor.FindForm(), messageText, MessageBoxDefaultButton.Button3);

				if (response == DialogResult.Yes)
				{
					return Save();
				}
				else if (response == DialogResult.Cancel)
				{
					return false;
				}
			}

			// Clearing IsDirty here means a second CanClose call will not prompt again.
			IsDirty = false;
			return true;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            QuaneniaSoftware.SyntaxEditor.Document document2 = new QuaneniaSoftware.SyntaxEditor.Document();
            this._Editor = new QuaneniaSoftware.SyntaxEditor.SyntaxEditor();
            this.SuspendLayout();
            // 
            // _Editor
            // 
            this._Editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._Editor.Document = document2;
            this._Editor.IndicatorMarginWidth = 15;
            this._Editor.Location = new System.Drawing.Point(0, 0);
            this._Editor.Margin = new System.Windows.Forms.Padding(0);
            this._Editor.Name = "_Editor";
            this._Editor.Size = new System.Drawing.Size(411, 160);
            this._Editor.TabIndex = 0;
            // 
            // EditorBase
            // 
            this.Controls.Add(this._Editor);
            this.helpProvider.SetHelpKeyword(this, "Working_with_Queries.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "EditorBase";
            this.helpProvider.SetShowHelp(this, true);
            this.Size = new System.Drawing.Size(411, 160);
            this.ResumeLayout(false);
		}

		#endregion
	}
}
