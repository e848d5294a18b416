/*
 * QueryFileCommand reads and writes whole files through FilePath, turning IO failures into
 * TransferException with a localized message. QueryFileCommandUI drives New, Open, Save, Save As
 * and close checks for one EditorBase. It uses file dialogs filtered to executable types and asks
 * yes/no/cancel before discarding dirty text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	public class QueryFileCommand
	{
		public string LoadFromFile(string filePath)
		{
			// Only IOException is rethrown, as a TransferException whose message includes the path
			// and the original message; other exception types pass through unchanged.
			try
			{
				return FilePath.ReadAllText(filePath);
			}
			catch(IOException ex)
			{
				throw new TransferException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorOpeningFileP0_P1.Text, filePath, ex.Message), ex);
			}
		}

		public void SaveToFile(string filePath, string contents)
		{
			try
			{
				FilePath.WriteAllText(filePath, contents);
			}
			catch(IOException ex)
			{
				throw new TransferException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorWritingFileP0_P1.Text, filePath, ex.Message), ex);
			}
		}
	}

	public class QueryFileCommandUI
	{
		protected EditorBase _Editor;

		public QueryFileCommandUI(EditorBase editor)
		{
			_Editor = editor;
		}

		public void New()
		{
			_Editor.Text = string.Empty;
			_Editor.FilePath = string.Empty;
			// IsDirty is reset last, so the cleared text and path leave the editor marked
			// unmodified.
			_Editor.IsDirty = false;
		}

		public void Open()
		{
			string filePath = GetFilePathUI.GetFilePath(_Editor.FindForm(), FileTypes.Executables, FileUsage.Read);
			// A cancelled dialog returns an empty path, and nothing is opened.
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}
			Open(filePath);
		}

		public bool Open(string filePath)
		{
			try
			{
				// The editor's Open reports its own errors and returns false instead of throwing;
				// only when it succeeds are the path and clean state set again.
				if (!_Editor.Open(filePath))
				{
					return false;
				}
				_Editor.FilePath = filePath;
				_Editor.IsDirty = false;
				return true;
			}
			catch(Exception ex)
			{
				InfoBox.ShowError(_Editor.FindForm(), ex);
				return false;
			}
		}

		public bool CanClose()
		{
			return OKToProceed();
		}

		private bool OKToProceed()
		{
			// Empty or clean editors skip the prompt. Yes saves, Cancel stops, and No lets the
			// caller proceed without saving.
			if (_Editor.Text.Length > 0 && _Editor.IsDirty)
			{
				string msg = string.Format(Selmerel.Localization.Localizable.Messages.DoYouWantToSaveChangesToP0.Text, _Editor.FilePath);
				DialogResult response = InfoBox.ShowYesNoWithCancel(_Editor.FindForm(), msg);
				if (response == DialogResult.Yes)
				{
					return Save();
				}
				else if (response == DialogResult.Cancel)
				{
					return false;
				}
			}
			return true;
		}

		public bool Save()
		{
			// A clean document counts as saved, so Save returns true without writing.
			if (!_Editor.IsDirty)
			{
				return true;
			}

			if (string.IsNullOrEmpty(_Editor.FilePath))
			{
				// With no path, the owning form's caption is passed to SaveAs as the suggested
				// file name.
				return SaveAs(_Editor.FindForm().Text);
			}

			return WriteToFile(_Editor.FilePath);
		}

		private bool WriteToFile(string filePath)
		{
			try
			{
				// The path is assigned before the editor saves, so the editor's Save finds a
				// stored path and writes there instead of prompting.
				_Editor.FilePath = filePath;
				_Editor.Save();
				_Editor.IsDirty = false;
				return true;
			}
			catch (TransferException ex)
			{
				InfoBox.ShowError(_Editor.FindForm(), ex);
				return false;
			}
		}

		public bool SaveAs(string filePath)
		{
			filePath = GetFilePathUI.GetFilePath(_Editor.FindForm(), FileTypes.Executables, FileUsage.Write, filePath);
			if (string.IsNullOrEmpty(filePath))
			{
				return false;
			}
			return WriteToFile(filePath);
		}
	}
}
