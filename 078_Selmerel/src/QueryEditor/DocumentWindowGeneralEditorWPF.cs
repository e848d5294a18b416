/*
 * Hosts a text editor that can switch a file into a read-only hex dump and back. When binary mode
 * is switched on, the editor's text is saved to a temp file, and the dump is then built from the
 * file on disk in LineWidth-byte lines. When it is switched off, the saved text is restored and
 * the temp file is deleted. In binary mode, GetOffset works out which byte is under the cursor
 * from the dump's fixed column layout so the status bar can show it. Closed removes any temp file
 * left from binary mode.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using QuaneniaSoftware.Text;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Interaction logic for DocumentWindowGeneralEditorWPF.xaml
	/// </summary>
	public partial class DocumentWindowGeneralEditorWPF : DocumentWindowEditorBaseWPF
	{
		/// <summary>
		/// Holds the editor text saved while binary mode is on, and is null otherwise.
		/// </summary>
		private string TempFilePath;

		/// <summary>
		/// Number of bytes shown on each line of the hex dump.
		/// </summary>
		public int LineWidth { get; set; } = 32;

		public DocumentWindowGeneralEditorWPF(IDocumentWindow holder, bool isXml)
			: base(holder)
		{
			Init(isXml);
		}

		public DocumentWindowGeneralEditorWPF(IDocumentWindow holder)
			: base(holder)
		{
			Init(false);
		}

		public override EditorBaseWPF Editor { get { return this.EditorImp; } set { EditorImp = value; } }

		public bool IsBinaryMode { get; set; }

		private void Init(bool isXml)
		{
			FileType = Selmerel.Localization.Localizable.DocDesc.TextFile.DocWinStr;
			ImageSource = IconManager.GetImage(Localizable.Images.TextFile16);

			InitializeComponent();
			this._Editor = Editor;
			this._Editor.OnSaving += this.Editor_OnSaving;

			if (!isXml)
			{
				// Large-file handling is skipped for XML documents.
				SetLargeFileHandlingProperties();
			}

			_Editor.SelectionChanged += _Editor_SelectionChanged;
			_Editor.SyntaxEditor.IsDefaultContextMenuEnabled = true;
			BuildToolbar();
		}

		public override void Closed()
		{
			if (_Editor != null)
			{
				_Editor.SelectionChanged -= _Editor_SelectionChanged;
			}

			try
			{
				if (TempFilePath != null)
				{
					// A temp file still present here means the window was closed in binary mode.
					TempFilePath.DeleteFile();
				}
			}

			catch (Exception)
			{
				//Ignore, nothing we can do with this.
			}

			finally
			{
				base.Closed();
			}
		}

		private void _Editor_SelectionChanged(object sender, EventArgs e)
		{
			if (IsBinaryMode)
			{
				// In binary mode the status bar shows a byte offset rather than a line and column.
				var offset = GetOffset();

				StatusBar.UpdateBinaryPosition(offset, true);

			}
			else
			{
				StatusBar.UpdateEditorPosition(Editor.SyntaxEditor.ActiveView.CurrentSnapshotLine.Index, Editor.SyntaxEditor.ActiveView.Selection.StartPosition.Character);
			}
		}
		protected virtual void AddCommands()
		{
			var builder = new StandardToolbarBuilder();
			builder.BuildEditorToolbar(ToolBarEditor.CommandLinks);
			builder.AddLink(ToolBarEditor.CommandLinks, typeof(GeneralCommandToggleBinaryMode));
		}

		private void BuildToolbar()
		{
			AddCommands();
			ToolBarEditor.BarManager = IdeManager.Instance.BarManager;
		}

		public void ToggleBinaryMode()
		{
			try
			{
				// Binary mode needs a file on disk, because the dump is read from FilePath.
				if (string.IsNullOrWhiteSpace(FilePath)) return;

				IsBinaryMode = !IsBinaryMode;

				if (IsBinaryMode)
				{
					TempFilePath = TempFileManager.GetTempFileName("DocumentWindowGeneralEditor");
					// Saving the current text first means unsaved edits survive a round trip
					// through binary mode.
					Selmerel.Core.FilePath.WriteAllText(TempFilePath, Editor.Text, null);
					Editor.Text = GetBinaryText(Editor.Text);
					Editor.Document.IsReadOnly = true;
				}
				else
				{
					Editor.Text = string.Empty;
					Editor.Text = TempFilePath.ReadAllText();
					TempFilePath.DeleteFile();
					TempFilePath = null;
					Editor.Document.IsReadOnly = false;
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		private string GetBinaryText(string text)
		{

			Editor.Text = string.Empty;
			var builder = new StringBuilder();
			// Reads LineWidth bytes at a time and stops at the first read shorter than that; a
			// 70-byte file gives lines at offsets 0, 32 and 64, while a 64-byte file ends on an
			// empty read and gets no extra line.
			using (var stream = CPFileStream.CreateRead(FilePath, null, null))
			{
				var offset = stream.Position;
				byte[] b;
				int count;

				do
				{
					b = new byte[LineWidth];
					count = stream.Read(b, 0, LineWidth);
					if (count > 0)
					{
						AddBinaryLine(builder, b, offset, count);
					}

					offset += count;
				}
				while (count >= LineWidth);
				return builder.ToString();
			}
		}

		private void AddBinaryLine(StringBuilder builder, byte[] bytes, long start, int count)
		{
			var byteLine = new StringBuilder(48);
			var charLine = new StringBuilder(LineWidth);

			for (int i = 0; i < count; i++)
			{
				var b = bytes[i];
				byteLine.Append($"{b:X2} ");
				charLine.Append(GetChar(b));
			}
			const int phyz = 48;
			// Each line holds an eight-digit lowercase hex offset, two spaces, the uppercase hex
			// bytes padded to at least 48 characters, two spaces, and the character column; for
			// example, offset 32 prints as 00000020.
			var line = $"{start,8:x8}  {byteLine.ToString().PadRight(phyz)}  {charLine.ToString()}\n";

			builder.Append(line);
		}

		private char GetChar(byte b)
		{
			// Whitespace bytes become a space, control bytes become a dot, and other bytes up to
			// 127 are shown as themselves.
			if (char.IsWhiteSpace((char)b))
			{
				return ' ';
			}
			else if (char.IsControl((char)b))
			{
				return '.';
			}
			else if (b <= 127)
			{
				return (char)b;
			}
			return '.';
		}

		private long GetOffset()
		{
			//Gets the current offset being selected given the following basic format:
			//<Offset    x8>  <xx xx xx.... xx>  <N chars>
			var s = this.Editor.SyntaxEditor.ActiveView.CurrentSnapshotLine.Text;
			if (string.IsNullOrWhiteSpace(s)) return 0;
			var chrOffset = Editor.SyntaxEditor.ActiveView.Selection.StartPosition.Character;
			// The first ten characters are the offset plus two spaces, which the HexNumber style
			// accepts as trailing white space.
			var offset = int.Parse(s.Substring(0, 10), System.Globalization.NumberStyles.HexNumber);
			// A line of n bytes is 12 + Max(48, 3n) + n characters long; a short last line has fewer bytes.
			var count = s.Length <= 76 ? s.Length - 60 : (s.Length - 12) / 4;
			// For a full 32-byte line the length is 12 + 96 + 32 = 140, so count is (140 - 12) / 4
			// = 32 and the character column starts at 10 + 96 + 2 = 108.
			var charStart = 10 + Math.Max(48, count * 3) + 2;
			if (chrOffset <= 10)
			{
				return offset;
			}
			else if (chrOffset < charStart)
			{
				// Inside the hex column every byte takes three characters; for example, column 13
				// gives (13 - 10) / 3 + 1 = 2, capped at LineWidth.
				var byteOffset = (chrOffset - 10) / 3 + 1;
				return offset + Math.Min(byteOffset, LineWidth);
			}
			else
			{
				// In the character column each character is one byte past the line offset.
				return offset + (chrOffset - charStart);
			}
		}

		protected void SetStatusMessage(string message)
		{
			StatusBar.Message.Text = message;
		}
	}
}
