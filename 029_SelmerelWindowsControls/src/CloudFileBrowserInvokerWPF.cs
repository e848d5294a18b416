/*
 * Opens the modal cloud file browser for callers of IFileBrowserInvoker and returns the chosen
 * path or paths. CreateDialog first rewrites options.FilePath to the folder the browser should
 * open, then copies the options into the browser control. Each Get method sets the starting
 * location and shows the dialog. On confirmation it writes the browsed folder back to
 * options.DirectoryPath. Cancelling, or a ServiceException shown in an error box, yields null or
 * an empty array.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using System.Linq;

namespace Selmerel.WindowsControls;

public class CloudFileBrowserInvokerWPF : IFileBrowserInvoker
{
	FormFilePathBrowserControlWPF CreateDialog(FileBrowserOptions options)
	{
		var dialog = new FormFilePathBrowserControlWPF { WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }; 
		// This changes the caller's options: FilePath becomes the parent folder computed by
		// SetupFilePath, and that value is what the initial-path call later receives.
		options.FilePath = SetupFilePath(options.FilePath, options.Context); 
		dialog.FilePathBrowserControl.FileContext = options.Context;
		dialog.FilePathBrowserControl.FileUsage = options.Usage;
		dialog.FilePathBrowserControl.IsDirectory = options.IsDirectory;
		dialog.FilePathBrowserControl.PriorityFileType = options.PriorityFileType;
		dialog.FilePathBrowserControl.FileTypes = options.FileTypes;
		dialog.FilePathBrowserControl.DirectoryDefaultTag = options.DirectoryDefaultTag;
		dialog.FilePathBrowserControl.MultiSelect = options.MultiSelect;

		return dialog;
	}

    public string GetFilePath(FileBrowserOptions options)
	{
		try
		{
			var dialog = CreateDialog(options);
			dialog.SetInitialPath(options.FilePath);
			// ShowDialog returns bool?, and only an explicit true counts as confirmation.
			if (dialog.ShowDialog() == true)
			{
				options.DirectoryPath = dialog.FilePathBrowserControl.CurrentDirectory;
				return dialog.FilePathString;
			}
		}
		catch (ServiceException se)
		{
			InfoBoxWPF.ShowError(se, se.Message);
		}

		return null;
	}

	public async Task<string> GetFilePathAsync(FileBrowserOptions options)
	{
		try
		{
			var dialog = CreateDialog(options);
			await dialog.SetInitialPathAsync(options.FilePath);
			if (dialog.ShowDialog() == true)
			{
				options.DirectoryPath = dialog.FilePathBrowserControl.CurrentDirectory;
				return dialog.FilePathString;
			}

		}
		catch (ServiceException se)
		{
			InfoBoxWPF.ShowError(se, se.Message);
		}

		return null;
	}

    public string[] GetFilePaths(FileBrowserOptions options)
    {
		try
		{
			var dialog = CreateDialog(options);
			dialog.SetInitialPath(options.FilePath);
			if (dialog.ShowDialog() == true)
			{
				options.DirectoryPath = dialog.FilePathBrowserControl.CurrentDirectory;
				// When the browser filled only the single-path value, it is wrapped so the caller
				// still gets one entry.
				if(dialog.FilePaths.Length == 0 && !string.IsNullOrWhiteSpace(dialog.FilePathString))
				{
					return [dialog.FilePathString];
				}
				return dialog.FilePaths;
			}
		}
		catch (ServiceException se)
		{
			InfoBoxWPF.ShowError(se, se.Message);
		}

		return [];
    }

	public async Task<string[]> GetFilePathsAsync(FileBrowserOptions options)
	{
		try
		{
			var dialog = CreateDialog(options);
			await dialog.SetInitialPathAsync(options.FilePath);
			if (dialog.ShowDialog() == true)
			{
				options.DirectoryPath = dialog.FilePathBrowserControl.CurrentDirectory;
				if(dialog.FilePaths.Length == 0 && !string.IsNullOrWhiteSpace(dialog.FilePathString))
				{
					return [dialog.FilePathString];
				}
				return dialog.FilePaths;
			}

		}
		catch (ServiceException se)
		{
			InfoBoxWPF.ShowError(se, se.Message);
		}

		return [];
	}

	public static string SetupFilePath(string filePath, IFileContext fileContext)
	{
		var path = string.Empty;
		// A path that already starts with the protocol prefix and has more than two
		// backslash-separated parts is used as it is. The prefix test runs on a lowercased copy.
		if (!string.IsNullOrWhiteSpace(filePath) && filePath.ToLower().StartsWith(UriPath.STR_Prot_Cp) && filePath.Split('\\').Length > 2)
		{
			path = filePath;
		}
		else if (!string.IsNullOrWhiteSpace(filePath))
		{
			// Any other non-blank path is taken as relative to the context's first connection;
			// First throws if the context has none.
			var ftpConnectInfo = fileContext.FileConnectionInfos.First();
			path = $"{UriPath.STR_Prot_Cp}{ftpConnectInfo.Key}{'\\'}{filePath}";
		}

		if (!string.IsNullOrWhiteSpace(path))
		{
			// Both branches guarantee at least one backslash. The last segment is dropped, so
			// prefix + "K\folder\file.txt" becomes prefix + "K\folder", where K is the connection
			// key.
			var lastSplitterIndex = path.LastIndexOf('\\');
			return path[..lastSplitterIndex];
		}

		return string.Empty;
	}
}
