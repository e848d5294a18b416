/*
 * Turns a docked window into a plain text editor that can switch to a read-only hex dump of the
 * file on disk. Init wires the editor, status bar and toolbar after InitializeComponent has built
 * them. ToggleBinaryMode stashes the edited text in a temp file, then shows the dump built by
 * GetBinaryText and AddBinaryLine. Switching back reloads that temp file and deletes it. While the
 * dump is shown, GetOffset maps the caret column back to a byte offset for the status bar. The
 * Closed handler deletes any temp file still present.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public class DocumentWindowGeneralEditor : DocumentWindowEditorBase
	{
		private EditorStatusBar StatusBar;
		/// <summary>
		/// Bytes per dump line; it sets the read block size, the hex column width (three characters
		/// per byte) and the column where the character view starts.
		/// </summary>
		public int LineWidth { get; set; } = 32;
		/// <summary>
		/// Non-null only while binary mode holds the user's text.
		/// </summary>
		private string TempFilePath;
		private EditorBase editor;
		protected Selmerel.IDE.SelmerelToolbar toolBarEditor;

		public DocumentWindowGeneralEditor(bool isXml)
		{
			Init(isXml);
		}

		public DocumentWindowGeneralEditor()
		{
			Init(false);
		}

		public bool IsBinaryMode { get; set; }

		private void Init(bool isXml)
		{
			FileType = Localizable.DocDesc.TextFile.DocWinStr;

			InitializeComponent();

			if (DesignMode)
				return;

			// Nothing runs past this point in the designer, so the event hookups and toolbar exist
			// only at run time.
			_Editor = editor;
			_Editor.OnSaving += Editor_OnSaving;
			
			// Files that are not XML get the large-file settings and no lexical parsing, so they
			// are shown without lexing.
			if (!isXml)
			{
				SetLargeFileHandlingProperties();
				_Editor.Document.LexicalParsingEnabled = false;
			}

			_Editor.SelectionChanged += _Editor_SelectionChanged;
			_Editor.SyntaxEditor.DefaultContextMenuEnabled = true;
			BuildToolbar();
			Closed += DocumentWindowGeneralEditor_Closed;
		}

		private void DocumentWindowGeneralEditor_Closed(object sender, QuaneniaSoftware.UIStudio.Dock.TabbedMdiWindowEventArgs e)
		{
			if (_Editor != null)
			{
				_Editor.SelectionChanged -= _Editor_SelectionChanged;
				_Editor.FindReplaceForm?.Close();
				_Editor.Dispose();
			}

			try
			{
				if (TempFilePath != null)
					Selmerel.Core.FilePath.DeleteFile(TempFilePath);
			}
			catch (Exception)
			{
                
			}
			
			
		}

		private void _Editor_SelectionChanged(object sender, EventArgs e)
		{
			if (IsBinaryMode)
			{
				var offset = GetOffset();
				StatusBar.UpdateBinaryPosition(offset, true);
				return;
			}
			StatusBar.UpdateEditorPosition(editor.SyntaxEditor.SelectedView.CurrentDocumentLine.Index,
				editor.SyntaxEditor.SelectedView.Selection.StartEditPosition.Character);
		}

		/// <summary>
		/// Virtual so subclasses can add more links; BuildToolbar registers every link added here
		/// with the bar manager.
		/// </summary>
		protected virtual void AddCommands()
		{
			var builder = new StandardToolbarBuilder();
			builder.BuildEditorToolbar(toolBarEditor.CommandLinks);
			builder.AddLink(toolBarEditor.CommandLinks, typeof(GeneralCommandToggleBinaryMode));
		}

		private void BuildToolbar()
		{
			AddCommands();
			toolBarEditor.BarManager = new QuaneniaSoftware.UIStudio.Bar.BarManager();
			foreach (QuaneniaSoftware.UIStudio.Bar.BarCommandLink cl in toolBarEditor.CommandLinks)
			{
				toolBarEditor.BarManager.Commands.Add(cl.CommandCore);
			}
		}
		
		public void ToggleBinaryMode()
		{
			try
			{
				if (string.IsNullOrWhiteSpace(FilePath))
					return;
				// Entering binary mode saves the current text first, because the dump overwrites
				// the editor contents.
				IsBinaryMode = !IsBinaryMode;
				if (IsBinaryMode)
				{
					TempFilePath = TempFileManager.GetTempFileName("DocumentWindowGeneralEditor");
					Selmerel.Core.FilePath.WriteAllText(TempFilePath, editor.Text);
				
					// The dump is read from FilePath on disk, not from editor.Text, so edits not
					// yet saved do not appear in it.
					editor.Text = GetBinaryText(editor.Text);
					editor.Document.ReadOnly = true;
				
					editor.Document.SpanIndicatorLayers.Clear();
					editor.Document.SpanIndicatorLayers.Add(new QuaneniaSoftware.SyntaxEditor.SpanIndicatorLayer("Position", 1000));
				}
				else
				{
					editor.Text = string.Empty;
					editor.Text = Selmerel.Core.FilePath.ReadAllText(TempFilePath);
					Selmerel.Core.FilePath.DeleteFile(TempFilePath);
					TempFilePath = null;
				
					editor.Document.ReadOnly = false;
					editor.Document.SpanIndicatorLayers.Clear();
				}
			}
			catch (Exception e)
			{
				InfoBox.ShowError(this, e);	
			}
		}

		private string GetBinaryText(string text)
		{
			editor.Text = string.Empty;
			StringBuilder builder = new StringBuilder();
			using (var input = CPFileStream.CreateRead(FilePath))
			{
				var position = input.Position;
				int count;
				do
				{
					var block = new byte[LineWidth];
					// Reads until a read returns fewer than LineWidth bytes; a 70-byte file with
					// width 32 gives lines of 32, 32 and 6 bytes.
					count = input.Read(block, 0, LineWidth);
					if (count > 0)
					{
						AddBinaryLine(builder, block, position, count);
						position += count;
					}
				} while (count >= LineWidth);
			}
			
			return builder.ToString();
		}
		
		private void AddBinaryLine(StringBuilder builder, byte[] bytes, long start, int count)
		{
			var hexBuilder = new StringBuilder(LineWidth*3);
			var chars = new StringBuilder(LineWidth);
			for (int n = 0; n < count; ++n)
			{
				var b = bytes[n];
				hexBuilder.Append($"{b,2:X2} ");
				chars.Append(GetChar(b));
				}
			// With start 32 and bytes 41 42, this yields "00000020  41 42 " padded to 96
			// characters, two spaces, then "AB".
			var line = string.Format("{0,8:x8}  {1}  {2}\n", start, hexBuilder.ToString().PadRight(LineWidth * 3), chars);
			builder.Append(line);
		}

		private char GetChar(byte b)
		{
			// Bytes are cast straight to char, so a byte such as 0xA0 also counts as whitespace
			// and shows as a space.
			if (Char.IsWhiteSpace((char)b))
				return ' ';
			if (Char.IsControl((char)b))
				return '.';
			if (b <= 127)
			    return (char)b;            
			return '.';
		}

		private long GetOffset()
		{
			// file offset hex string: 8 digits padded
			// space: 2 chars
			// hex number string: 3 chars per byte when full
			// space: 2 chars
			var text = editor.SyntaxEditor.SelectedView.CurrentDocumentLine.Text;
			// Relies on the AddBinaryLine layout: eight hex offset digits plus two spaces fill
			// columns 0 to 9.
			if (string.IsNullOrWhiteSpace(text))
				return 0;
			var position = editor.SyntaxEditor.SelectedView.Selection.StartEditPosition.Character;
			var offset = int.Parse(text.Substring(0, 10), System.Globalization.NumberStyles.HexNumber);
			// With LineWidth 32 the character view starts at 12 + 96 = 108.
			var charStart = 12 + LineWidth * 3;
			if (position <= 10)
				return offset;
			if (position < charStart)
				return offset + Math.Min(((position - 10) / 3 + 1), LineWidth);
			return offset + position - charStart;
		}

		protected void SetStatusMessage(string message)
		{
			StatusBar.Message.Text = message;
		}

		private void InitializeComponent()
		{
			this.editor = new Selmerel.WindowsControls.EditorBase();
			this.toolBarEditor = new Selmerel.IDE.SelmerelToolbar();
			this.StatusBar = new EditorStatusBar();
			this.SuspendLayout();
			// 
			// editor
			// 
			this.editor.AllowSkinning = true;
			this.editor.BackColor = System.Drawing.SystemColors.Window;
			this.editor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editor.Encoding = null;
			this.editor.FilePath = null;
			this.editor.IsDirty = false;
			this.editor.LineLength = 0;
			this.editor.Location = new System.Drawing.Point(0, 23);
			this.editor.Name = "editor";
			this.editor.ReadOnly = false;
			this.editor.ShowSyntaxHighlighting = false;
			this.editor.Size = new System.Drawing.Size(680, 601);
			this.editor.TabIndex = 0;
			// 
			// toolBarEditor
			// 
			this.toolBarEditor.BackColor = System.Drawing.SystemColors.Window;
			this.toolBarEditor.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBarEditor.Location = new System.Drawing.Point(0, 0);
			this.toolBarEditor.Name = "toolBarEditor";
			this.toolBarEditor.Size = new System.Drawing.Size(680, 23);
			this.toolBarEditor.TabIndex = 3;
			this.toolBarEditor.Text = "toolBar1";
			// 
			// StatusBar
			// 
			this.StatusBar.AllowMerge = false;
			this.StatusBar.BackColor = System.Drawing.SystemColors.Window;
			this.StatusBar.Location = new System.Drawing.Point(0, 624);
			this.StatusBar.Name = "StatusBar";
			this.StatusBar.ShowItemToolTips = true;
			this.StatusBar.Size = new System.Drawing.Size(680, 22);
			this.StatusBar.TabIndex = 4;
			this.StatusBar.Text = "statusStrip1";
			// 
			// DocumentWindowGeneralEditor
			// 
			this.Controls.Add(this.editor);
			this.Controls.Add(this.toolBarEditor);
			this.Controls.Add(this.StatusBar);
			this.Name = "DocumentWindowGeneralEditor";
			this.Size = new System.Drawing.Size(680, 646);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
