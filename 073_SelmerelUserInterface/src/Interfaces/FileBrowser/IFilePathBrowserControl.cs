/*
 * Declares the navigation, refresh, folder, view and transfer commands of a path browser, along
 * with flags for button state. CustomView lists the list styles that can be chosen.
 */
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.UserInterface.Interfaces.FileBrowser
{
	/// <summary>
	/// Each member carries a display string through EnumDescription, separate from its identifier.
	/// </summary>
	public enum CustomView
	{
		[EnumDescription("Large Icons")]
		LargeIcon,
		[EnumDescription("Details")]
		Details,
		[EnumDescription("Small Icons")]
		SmallIcon,
		[EnumDescription("List")]
		List,
		[EnumDescription("Tiles")]
		Tile
	}
	public interface IFilePathBrowserControl
	{
		bool BackButtonEnabled { get; }
		bool ForwardButtonEnabled { get; }
		bool IsOnRootDirectoryOrHasParentDirectory { get; }
		bool IsCurrentDirectorySet { get; }
		void BackButtonCommand();
		void ForwardBackButtonCommand();
		void AddConnectionCommand();
		void RefreshCommand();
		void RefreshTree();
		Task CreateFolderCommandAsync();
		/// <summary>
		/// Takes one of the CustomView values above.
		/// </summary>
		void UpdateListStyle(CustomView view);
		bool GetSplitContainerPanelStatus();
		void RightPaneToggleCommand();
		Task DownloadCommand(string downloadDir);
		/// <summary>
		/// UploadCommand takes an array of strings, while UploadFolderCommand takes a single
		/// string.
		/// </summary>
		Task UploadCommand(string[] filesToUpload);
		Task UploadFolderCommand(string filesToUpload);
		bool IsResourceCatalogPathSelected();
	}
}
