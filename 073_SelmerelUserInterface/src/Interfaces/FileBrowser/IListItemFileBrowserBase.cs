/*
 * Declares a file browser list item: its FSItem, a settable array of string elements, and cut and
 * begin-edit actions.
 */
using Selmerel.Core.Files;

namespace Selmerel.UserInterface.Interfaces.FileBrowser
{
	public interface IListItemFileBrowserBase
	{
		void Cut();
		FSItem FSItem { get; }
		void BeginEdit();
		string[] Elements { get; set; }
	}
}
