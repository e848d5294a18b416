/*
 * Makes the shared editor base a Python editor with folding, delimiter highlighting and a default
 * context menu. Highlighting can be switched between the Python language and a plain "Dynamic"
 * one, and attaching a language editor manager turns it off.
 */
using System;
using System.ComponentModel;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.Windows.Media;
using Selmerel.WindowsControls.PythonEditor;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.WindowsControls
{
	public sealed class PyEditorWPF : EditorBaseWPF
	{
		public PyEditorWPF()
		{
			LoadLanguage();

			_Editor.IsDefaultContextMenuEnabled = true;
			_Editor.IsDelimiterHighlightingEnabled = true;
			_Editor.Document.OutliningMode = OutliningMode.Automatic;
		}

		private string FileName => "Python.langdef";

		private bool _showSyntaxHighlighting = true;

		[Browsable(false)]
		public override bool ShowSyntaxHighlighting
		{
			get => _showSyntaxHighlighting;
			set
			{
				_showSyntaxHighlighting = value;
				if (!value)
				{
					// A bare "Dynamic" language leaves the text without Python colouring or
					// folding rules.
					_Editor.Document.Language = new SyntaxLanguage("Dynamic");
				} 
				else
				{
					LoadLanguage();
				}
			}
		}
        
		/// <summary> Don't need language if it's not a language editor </summary>
		public LanguageEditorManagerWPF EditorManager
        {
			set
            {
				// A non-null manager switches highlighting off, and a null one switches it back
				// on.
				if (value != null)
				{
					ShowSyntaxHighlighting = false;
					return;
				}
				ShowSyntaxHighlighting = true;
			}
        }

		public override void LoadLanguage()
		{
			// Failures are shown in an info box instead of being thrown, so construction still
			// finishes.
			try
			{
				_Editor.Document.Language = PythonLanguageManager.Instance.Language;
				_Editor.Document.FileName = "module.py";
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		public override void Comment()
		{
			var selection = GetSelection();

			for (var i = selection.Start.Line; i <= selection.End.Line; i++)
			{
				var line = _Editor.Document.CurrentSnapshot.Lines[i];
				if (string.IsNullOrWhiteSpace(line.Text))
				{
					continue;
				}

				_Editor.Document.InsertText(TextChangeTypes.CommentLines, line.StartOffset, "#");
			}
		}
    }
}
