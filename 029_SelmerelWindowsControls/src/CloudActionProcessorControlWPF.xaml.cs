/*
 * Pastes cloud clipboard items into a destination folder and, for cut items whose copy succeeded,
 * deletes the source afterwards. PerformPasteAsync walks the clipboard, picks a free " - Copy"
 * name when the target already exists, and hands each item to RecursivePasteAsync.
 * RecursivePasteAsync descends into directories and copies files one at a time through
 * CopyFileAsync. A failed copy or folder creation raises a Retry / Ignore / Ignore all prompt. The
 * static IgnoreRetries flag carries an "Ignore all" answer through the rest of that item's tree.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace Selmerel.WindowsControls;

/// <summary>
/// Interaction logic for CloudActionProcessorControlWPF.xaml
/// </summary>
public partial class CloudActionProcessorControlWPF : BaseWindowWpf
{
	readonly FileBrowserHandlerWPF FileBrowserHandler;
	/// <summary>
	/// Static, so it is shared by every paste in the process. It is set when a prompt returns
	/// MessageBoxResult.None, and from then on CopyFileAsync and CreateFolder skip failures without
	/// asking.
	/// </summary>
	private static bool IgnoreRetries { get; set; }
	private string _DestinationFolder;
	bool cancelTask;
	public List<string> ErrorList;
	
	private CloudActionProcessorControlWPF()
	{
		InitializeComponent();
		Title = Localizable.Controls.ProcessingFileAction;
		bitmapButtonCancel.Click += bitmapButtonCancel_Click;
		cancelTask = false;
	}

	
	/// <summary>
	/// Write-only: the title becomes the Performing text followed by the enum description of the
	/// chosen action.
	/// </summary>
	public CloudFileActions CloudFileAction
	{
		set => Title = Strings.Performing + EnumProcessor.GetDescription(typeof(CloudFileActions), value);
	}



	/// <summary>
	/// Creates a processor instance centred on its owner and awaits the whole paste through it,
	/// finishing after the last clipboard item.
	/// </summary>
	public static async Task ExecutePasteAsync(List<CloudClipboardObject> clipboard, string destinationDirectory, FileBrowserHandlerWPF fileBrowserHandler)
	{
		var dialog = new CloudActionProcessorControlWPF { WindowStartupLocation = WindowStartupLocation.CenterOwner };
		await dialog.PerformPasteAsync(destinationDirectory, clipboard, fileBrowserHandler);
	}



	private void bitmapButtonCancel_Click(object sender, EventArgs e)
	{
		cancelTask = true;
	}

	private void CloseWindow()
	{
		// Close must run on the window's thread, so a call from another thread is marshalled
		// through Invoke, which waits for it.
		if (!Dispatcher.CheckAccess())
		{
			Dispatcher.Invoke(new CloseWindowDelegate(Close));
			return;
		}
		Close();
	}
	private delegate void CloseWindowDelegate();



	async Task PerformPasteAsync(string destinationDirectory, List<CloudClipboardObject> clipboard, FileBrowserHandlerWPF fileBrowserHandler)
	{
		foreach (var item in clipboard)
		{
			// The target path as it would be if the item kept its own name; it is used only to
			// test for a clash.
			string destinationObjPath = CloudPath.Join(item.FSItem.IsDirectory, destinationDirectory, item.FSItem.Name);
			// Reset per clipboard item so an "Ignore all" answer given for one item does not carry
			// into the next.
			IgnoreRetries = false;
			var name = item.FSItem.Name;
			
			if (await CloudPath.ItemExistsAsync(item.FSItem, destinationObjPath, fileBrowserHandler.FileContext))
			{
				name = await AddCopySuffixAsync(item.FSItem, destinationDirectory, fileBrowserHandler.FileContext);
			}        
		
			// Passing CancellationToken.None means this recursive copy cannot be cancelled from
			// here.
			var result = await RecursivePasteAsync(item?.Directory, item.FSItem, destinationDirectory, name, fileBrowserHandler, CancellationToken.None);

			// The source is deleted only for a cut whose paste returned true. For a directory that
			// result is true whatever happened to its children.
			if (result && item?.fsAction == CloudFileActions.Cut)
				await CloudPath.DeleteAsync(CloudPath.Join(item.Directory, item.FSItem.Name), fileBrowserHandler.FileContext, item.FSItem);
		}
	}

	/// <summary>
	/// IsCompleted reports a successful copy; Retry tells the calling loop to attempt the same file
	/// again.
	/// </summary>
	public record struct CopyFileResult(bool IsCompleted, bool Retry);

	public static async Task<bool> RecursivePasteAsync(string sourceDirectory, FSItem fsItem, string destinationFolder, string destinationName, FileBrowserHandlerWPF fileBrowserHandler, CancellationToken token, Action<string> progressDelegate = null)
		{
			// The token is checked only on entry, so a file already in its copy loop is not
			// interrupted.
			if (token.IsCancellationRequested)
				return false;
		
			if (fsItem.IsDirectory)
			{
				var subFolder = CloudPath.Join(true, destinationFolder, destinationName);
				var directory = CloudPath.Join(sourceDirectory, fsItem.Name);
				var directoryList = await fileBrowserHandler.GetListAsync(directory, ["*"]);
				// An empty source folder leads to no copy call, so the target folder is created
				// here.
				if (directoryList.Count() < 1)
				{
					CreateFolder(subFolder, fileBrowserHandler);
				}
				else
				{
					foreach (var item in directoryList)
					{
						// Children whose names start with "$" are skipped. Each child keeps its
						// own name; only the top-level item may carry a copy suffix.
						if(!item.Name.StartsWith("$"))
							await RecursivePasteAsync(directory, item, subFolder, item.Name, fileBrowserHandler, token, progressDelegate);
					}
				}
				return true;
			}

			// Seeded with Retry true so the loop runs at least once; it repeats while the user
			// keeps choosing Retry.
			var result = new CopyFileResult(false, true);
			while(result.Retry)
			{
				result = await CopyFileAsync(sourceDirectory, fsItem, destinationFolder, destinationName, fileBrowserHandler, progressDelegate);
			}

			return result.IsCompleted;
		
		}

	static async Task<CopyFileResult> CopyFileAsync(
		string sourceDirectory, 
		FSItem fsItem, 
		string destinationFolder, 
		string destinationName, 
		FileBrowserHandlerWPF fileBrowserHandler, 
		Action<string> progressDelegate
	)
		{
			var retry = true;
			try
			{
				var message = string.Format(Messages.CopyFileP0ToP1.Text, fsItem.Name, destinationFolder);
				// Example: a 75-character message keeps its first 60 characters plus "...", 63 in
				// all.
				message = message.Length > 60 ? message.Substring(0, 60) + "..." : message;

				progressDelegate?.Invoke(message);

			await CloudPath.CopyAsync(CloudPath.Join(sourceDirectory, fsItem.Name), CloudPath.Join(destinationFolder, destinationName), fileBrowserHandler.FileContext);

				retry = false;
				return new CopyFileResult(true, retry);
			}
			catch (Exception e)
			{
				// With "Ignore all" active the file is skipped silently and reported as not
				// completed.
				if (IgnoreRetries)
					retry = false;
				else
				{
					var buttonClicked = InfoBoxWPF.ShowOkCancelWithCustom(new OkCancelCustomOptions
					{
 					Message = string.Format(Strings.ErrorPastingFileP0P1DoYouWantToRetry, fsItem.Name, e.Message),
						Caption = Strings.ErrorOccured,
						CustomButtonText = Strings.IgnoreAll,
						OkButtonText = Strings.Retry,
						CancelButtonText = Strings.Ignore
					});
					// OK is the Retry button; a None result is treated as "Ignore all" and also
					// stops further prompts; any other answer skips just this file.
					retry = buttonClicked == MessageBoxResult.OK;
					IgnoreRetries = buttonClicked == MessageBoxResult.None;
				}
			}
			return new CopyFileResult(false, retry);
		}
		
	static bool CreateFolder(string folderPath, FileBrowserHandlerWPF fileBrowserHandler)
		{
			try
			{
				CloudPath.CreateDirectory(folderPath, fileBrowserHandler.FileContext);
			}
			catch (Exception e)
			{
                if (IgnoreRetries)
                    return false;
                else
                {
                    var options = new OkCancelCustomOptions
                    {
                        Message = string.Format(Strings.ErrorCreatingFolderP0P1DoYouWantToRetry, FilePath.GetFileName(folderPath), e.Message),
                        Caption = Strings.ErrorOccured,
                        CustomButtonText = Strings.IgnoreAll,
                        OkButtonText = Strings.Retry,
                        CancelButtonText = Strings.Ignore
                    };

                    // Unlike the file prompt, this one is shown through the application
                    // dispatcher.
                    var buttonClicked = Application.Current.Dispatcher.Invoke(() => InfoBoxWPF.ShowOkCancelWithCustom(options));
                    IgnoreRetries = buttonClicked == MessageBoxResult.None;
                    // A Retry answer calls CreateFolder again, so each further failure prompts
                    // anew until the user stops retrying.
                    return buttonClicked == MessageBoxResult.OK && CreateFolder(folderPath, fileBrowserHandler);
                }
			}

			return true;
		}

	/// <summary>
	/// Finds a free name. For example, "report.txt" first tries "report - Copy.txt", then "report -
	/// Copy (1).txt", "report - Copy (2).txt" and so on. A folder "Docs" tries "Docs - Copy", then
	/// "Docs - Copy (1)". Files keep their extension after the suffix.
	/// </summary>
	public static async Task<string> AddCopySuffixAsync(FSItem item, string destinationDirectory, IFileContext context)
	{
		var amount = 0;
		var name = item.IsDirectory ? item.Name : FilePath.GetFileNameWithoutExtension(item.Name);
		var fileExtension = item.IsDirectory ? string.Empty : FilePath.GetExtension(item.Name);
		var copy = " - Copy";

		name += amount == 0 ? copy + fileExtension : $"{copy} ({amount}){fileExtension}";

		string currentPath = CloudPath.Join(item.IsDirectory, destinationDirectory, name);

		while (await CloudPath.ItemExistsAsync(item, currentPath, context))
		{
			// The name is rebuilt from the original on each pass so suffixes do not pile up. By
			// this point amount is at least 1, so the numbered form is used.
			name = item.IsDirectory ? item.Name : FilePath.GetFileNameWithoutExtension(item.Name);
			amount++;
			name += amount == 0 ? copy + fileExtension : $"{copy} ({amount}){fileExtension}";
			currentPath = CloudPath.Join(item.IsDirectory, destinationDirectory, name);
		}

		return name;
	}
}
