/*
 * Tree node contract: text, image key, editable header and temporary name, with renaming confirmed
 * through ConfirmEdit and AfterRenameEdit.
 */
using System;

namespace Selmerel.BaseControls
{
	public interface ITreeViewNode
	{
        public string TempName { get; set; }
        
        event EventHandler<RenameNodeEventArgs> AfterRenameEdit;
		void ConfirmEdit(bool cancelEdit);
		string Text { get; }
		string ImageKey { get; }
		string HeaderText { get; set; }
	}
}
