/*
 * Declares the clipboard and file commands of a file browser list, which act on a list of items
 * and a directory. It also declares read-only flags that report which command buttons are enabled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.BaseControls;

namespace Selmerel.UserInterface.Interfaces.FileBrowser
{
	public interface IFileBrowserListControl
	{
		bool CopyButtonEnabled { get; }
		bool DeleteButtonEnabled { get; }
		bool PasteButtonEnabled { get; }
		bool CutButtonEnabled { get; }
		bool RenameButtonEnabled { get; }
		/// <summary>
		/// This property is write-only, so callers can set it but cannot read it back through this
		/// interface.
		/// </summary>
		bool TaskInProgress { set; }
		void CopyCommand(List<IListItemFileBrowserBase> items, string directory);
		void CopyPathCommand(List<IListItemFileBrowserBase> items, string directory);
		/// <summary>
		/// Delete and paste return tasks that callers can await, while copy, copy path, cut and
		/// rename return nothing.
		/// </summary>
		Task DeleteCommand(List<IListItemFileBrowserBase> items, string directory);
		void CutCommand(List<IListItemFileBrowserBase> items, string directory);
		void RenameCommand(List<IListItemFileBrowserBase> items);
		Task PasteCommand(string directory, List<CloudClipboardObject> results);
	}
}
