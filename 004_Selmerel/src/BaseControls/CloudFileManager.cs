using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.BaseControls.Exception_and_Information_Controls_WPF;
using Selmerel.Localization;

namespace Selmerel.BaseControls;

/// <summary>
/// Handles uploading, downloading, copying, pasting, deleting and renaming of cloud storage items.
/// </summary>
public class CloudFileManager
{
    /// <summary>
    /// Every public operation swallows non-cancellation errors per item, so callers check
    /// HasErrorOccurred and WasAnyFileDownloaded afterwards instead of catching.
    /// </summary>
    private readonly Action<string> _progressDelegate;
    private readonly Action<Exception> _errorDelegate;
    private readonly IFileContext _context;
    /// <summary>
    /// Remembered "to all" answer; once set, it stays in force for every later download on this
    /// instance.
    /// </summary>
    private OverwriteResult? _overwriteMode;
    /// <summary>
    /// Counts single "Yes" answers so later prompts offer the "to all" choices even when only one
    /// item was selected.
    /// </summary>
    private int _overwriteCount;
    private readonly object _promptLock = new();
    /// <summary>
    /// Held as an int so Interlocked can set it from parallel tasks; 1 means at least one failure.
    /// </summary>
    private int _hasErrorOccurred;
    private int _successfulDownloads;
    
    /// <summary>Whether at least one file was successfully downloaded.</summary>
    public bool WasAnyFileDownloaded => Interlocked.CompareExchange(ref _successfulDownloads, 0, 0) > 0;

    
    /// <summary>
    /// Gets a boolean depending on if an error occurred or not
    /// </summary>
    
    public bool HasErrorOccurred => Interlocked.CompareExchange(ref _hasErrorOccurred, 0, 0) == 1;

    /// <summary>
    /// Constructs a <see cref="CloudFileManager"/> object.
    /// </summary>
    /// <param name="progressDelegate">Optional delegate to call for progress updates.</param>
    /// <param name="errorDelegate">Optional delegate to call when an error occurs.</param>
    /// <param name="context">The <see cref="IFileContext"/> used to access cloud storage.</param>
    public CloudFileManager(Action<string> progressDelegate = null, Action<Exception> errorDelegate = null, IFileContext context = null)
    {
        _progressDelegate = progressDelegate;
        _errorDelegate = errorDelegate;
        _context = context;
    }
 
    #region Upload
    
    /// <summary>
    /// Uploads an FSItem to the specified cloud path.
    /// </summary>
    /// <param name="items">The local <see cref="FSItem"/> to upload.</param>
    /// <param name="uploadDirectory">The target cloud directory path.</param>
    /// <param name="token">A cancellation token for the async operation.</param>
    public async Task UploadAsync(
        IEnumerable<FSItem> items,
        string uploadDirectory,
        CancellationToken token)
    {
        try
        {
            // Each item runs on its own pool task, so sibling files upload concurrently;
            // directories recurse back into this method, fanning out further.
            IEnumerable<Task> tasks = items.Select(item => item.IsDirectory ?
                Task.Run(() => UploadDirectoryAsync(item.FullName, uploadDirectory, token), token) :
                Task.Run(() => UploadFileAsync(item.FullName, uploadDirectory, token), token));
            // The query is lazy and only materialized here; a cancelled token passed to Task.Run
            // can make this throw before every item has started.
            await Task.WhenAll(tasks);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
    }

    /// <summary>
    /// Uploads one local file to the cloud file path <paramref name="destination"/> (folder and name);
    /// <paramref name="progress"/> receives the bytes sent. Errors reach the caller.
    /// </summary>
    public async Task UploadFile(string localFile, string destination, Action<double> progress, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        var index = destination.LastIndexOfAny(new[] { '/', '\\' });
        progress?.Invoke(0);
        await CloudPath.UploadAsync(localFile, destination.Substring(0, index), destination.Substring(index + 1), _context);
        progress?.Invoke(new FileInfo(localFile).Length);
    }

    /// <summary>
    /// Uploads a local folder with its subfolders into the cloud folder <paramref name="destination"/>;
    /// <paramref name="progress"/> receives the percentage of files sent. Errors reach the caller.
    /// </summary>
    public async Task UploadFolder(string localFolder, string destination, Action<double> progress, CancellationToken token)
    {
        string CloudFolder(string folder) => Path.GetRelativePath(localFolder, folder) is var relative && relative != "." ? FilePath.Combine(destination, relative) : destination;
        var files = Directory.GetFiles(localFolder, "*", SearchOption.AllDirectories);
        progress?.Invoke(0);
        // Empty folders would upload nothing, so they are created as UploadDirectoryAsync does.
        foreach (var folder in Directory.GetDirectories(localFolder, "*", SearchOption.AllDirectories).Prepend(localFolder)
                     .Where(folder => !Directory.EnumerateFileSystemEntries(folder).Any()))
        {
            token.ThrowIfCancellationRequested();
            await CloudPath.CreateDirectoryAsync(CloudFolder(folder), _context);
        }
        for (var i = 0; i < files.Length; i++)
        {
            token.ThrowIfCancellationRequested();
            await CloudPath.UploadAsync(files[i], CloudFolder(Path.GetDirectoryName(files[i])), Path.GetFileName(files[i]), _context);
            progress?.Invoke((i + 1) * 100d / files.Length);
        }
    }
    #endregion

    #region Download

    /// <summary>
    /// Downloads one cloud file to the local file path <paramref name="localPath"/> (folder and name).
    /// Errors reach the caller.
    /// </summary>
    public Task DownloadFile(string cloudFile, string localPath) =>
        CloudPath.DownloadAsync(cloudFile, Path.GetDirectoryName(localPath), Path.GetFileName(localPath), _context);

    /// <summary>
    /// Downloads an item (file or directory) from the specified cloud directory path to the local computer.
    /// </summary>
    /// <param name="localDownloadDirectory">The local file system path where the file or directory will be downloaded.</param>
    /// <param name="items">The collection of cloud items (files or directories) to download.</param>
    /// <param name="token">Cancellation token to cancel the download operation.</param>
    /// <returns>An asynchronous task that completes when the download is finished.</returns>
    public async Task DownloadAsync(string localDownloadDirectory, IEnumerable<FSItem> items, CancellationToken token)
    {
        try
        {
            // Skip(1).Any() tests for two or more items without counting the whole sequence.
            var hasMultiple = items.Skip(1).Any();
            IEnumerable<Task> tasks = items.Select(item => item.IsDirectory
                ? Task.Run(() => DownloadDirectoryAsync(localDownloadDirectory, item.FullName, token), token)
                : Task.Run(() => DownloadFileAsync(localDownloadDirectory, item.FullName, hasMultiple, token), token));
            await Task.WhenAll(tasks);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
    }

    #endregion
    #region Directory Upload Support Methods

    /// <summary>
    /// Uploads a directory to cloud storage, including all its contents.
    /// </summary>
    /// <param name="sourceFolder">The local directory path to upload.</param>
    /// <param name="currentDirectory">The cloud path prefix where this directory will be uploaded.</param>
    /// <param name="token">The <see cref="CancellationToken"/> to observe for cancellation requests.</param>
    private async Task UploadDirectoryAsync(string sourceFolder, string currentDirectory, CancellationToken token)
    {
        // Checked before any cloud call so a cancelled run creates no further directories.
        token.ThrowIfCancellationRequested();

        var targetDirectory = FilePath.Combine(currentDirectory, FilePath.GetFileName(sourceFolder));
        var localItems = GetLocalFilesAndDirectories(sourceFolder);

        // An empty local folder would upload nothing, so it is created explicitly to keep it on
        // the cloud side.
        if (localItems?.Any() == true)
        {
            await UploadAsync(localItems, targetDirectory, token);
        }
        else
            await CreateCloudDirectory(targetDirectory, token);
    }

    /// <summary>
    /// Creates a directory in cloud storage.
    /// </summary>
    /// <param name="targetDirectory">The cloud path of the directory to create.</param>
    /// <param name="token">The <see cref="CancellationToken"/> to observe for cancellation requests.</param>
    private async Task CreateCloudDirectory(string targetDirectory, CancellationToken token)
    {
        try
        {
            await CloudPath.CreateDirectoryAsync(targetDirectory, _context);
        }
        catch (Exception ex)
        {
            // Failures here only set the flag and report; cancellation is also caught here, unlike
            // the file paths, since it is not rethrown.
            Interlocked.Exchange(ref _hasErrorOccurred, 1);
            _errorDelegate?.Invoke(ex);
        }
    }

    /// <summary>
    /// Uploads a file to cloud storage with progress reporting.
    /// </summary>
    /// <param name="localPath">The local file path to upload.</param>
    /// <param name="cloudPath">The target cloud directory path.</param>
    /// <param name="token">The <see cref="CancellationToken"/> to observe for cancellation requests.</param>
    /// <returns>True if the upload was successful; otherwise, false.</returns>
    private async Task<bool> UploadFileAsync(string localPath, string cloudPath, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        // Only the shortened name goes to progress text; the full path is still what is uploaded.
        var fileName = TrimFileName(localPath);
        try
        {
            _progressDelegate?.Invoke(string.Format(Localizable.Messages.UploadingFileP0.Text, fileName));
            
            await CloudPath.UploadAsync(localPath, cloudPath, FilePath.GetFileName(localPath), _context);
            
            _progressDelegate?.Invoke(string.Format(Localizable.Messages.UploadedFileP0.Text, fileName));
            
            return true;
        }
        catch(OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            Interlocked.Exchange(ref _hasErrorOccurred, 1);
            _errorDelegate?.Invoke(ex);
        }

        return false;
    }
    #endregion

    #region Direcotry Download Support Methods

    /// <summary>
    /// Downloads an item from cloud storage to local computer
    /// </summary>
    /// <param name="localPath">Local file path where the file or directory will be downloaded.</param>
    /// <param name="cloudFile">Cloud full path </param>
    /// <param name="token">Cancellation token to cancel the download operation.</param>
    /// <returns>An asynchronous task that completes when the download is finished.</returns>
    private async Task<bool> DownloadFileAsync(string localPath, string cloudFile, bool multipleFiles, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        
        var fileName = TrimFileName(cloudFile);
        var destPath = FilePath.Combine(localPath, FilePath.GetFileName(cloudFile));
        // Reads _overwriteCount outside the lock; a race only affects which prompt buttons are
        // shown, not correctness.
        multipleFiles = multipleFiles || _overwriteCount > 0;

        if (!ShouldDownloadFile(destPath, fileName, multipleFiles)) 
            return false;

        return await TryDownloadAsync(cloudFile, localPath, fileName, token);
    }

    private bool ShouldDownloadFile(string destPath, string fileName, bool multipleFiles)
    {
        // No prompt and no lock when the destination is free.
        if (!File.Exists(destPath)) return true;

        // Serializes prompts so parallel downloads show one dialog at a time and all see a "to
        // all" answer as soon as it is made.
        lock (_promptLock)
        {
            if (_overwriteMode == OverwriteResult.YesToAll)
                return true;

            if (_overwriteMode == OverwriteResult.NoToAll)
                return false;

            // The dialog must run on the UI thread; Invoke blocks this pool thread until the user
            // answers, while the lock is held.
            var result = Application.Current.Dispatcher.Invoke(
                () => OverwritePromptWPF.Show(fileName, multipleFiles));

            switch (result)
            {
            case OverwriteResult.Yes:
                // A plain "No" changes nothing, so the next conflicting file asks again.
                _overwriteCount++;
                break;
            case OverwriteResult.YesToAll:
            case OverwriteResult.NoToAll:
                // After a "to all" answer the counter no longer matters because the mode
                // short-circuits above.
                _overwriteCount = 0;
                _overwriteMode = result;
                break;
            }

            return result is OverwriteResult.Yes or OverwriteResult.YesToAll;
        }
    }

    private async Task<bool> TryDownloadAsync(string cloudFile, string localPath, string fileName, CancellationToken token)
    {
        try
        {
            _progressDelegate?.Invoke(string.Format(Localizable.Messages.DownloadingP0.Text, fileName));
            await CloudPath.DownloadAsync(cloudFile, localPath, FilePath.GetFileName(cloudFile), _context);
            // Counted only on success, so a run where every file was skipped or failed leaves
            // WasAnyFileDownloaded false.
            Interlocked.Increment(ref _successfulDownloads);
            return true;
        }
        catch(OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            Interlocked.Exchange(ref _hasErrorOccurred, 1);
            _errorDelegate?.Invoke(ex);
            return false;
        }
    }

    /// <summary>
    /// Downloads a directory from cloud storage to the local file system, preserving its structure.
    /// </summary>
    /// <param name="downloadDirectory">The local directory path where the cloud directory will be downloaded.</param>
    /// <param name="cloudPath">The cloud path of the directory to download.</param>
    /// <param name="token">The <see cref="CancellationToken"/> to observe for cancellation requests.</param>
    private async Task DownloadDirectoryAsync(string downloadDirectory, string cloudPath, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        var localPath = FilePath.Combine(downloadDirectory, FilePath.GetFileName(cloudPath));
        // Created before listing so an empty cloud folder still appears locally.
        FilePath.CreateDirectory(localPath);
        var cloudItems = await GetCloudFilesAndDirectories(cloudPath);
        // The listing holds only direct children; subfolders are walked by DownloadDirectoryAsync
        // calling back into DownloadAsync.
        await DownloadAsync(localPath, cloudItems, token);
    }

    /// <summary>
    /// Retrieves all files and directories from cloud storage that match the specified pattern.
    /// </summary>
    /// <param name="directoryPath">The cloud path to search in.</param>
    /// <returns>An enumerable collection of cloud file or directory info that match the specified pattern.</returns>
    private async Task<IEnumerable<FSItem>> GetCloudFilesAndDirectories(string directoryPath) =>
        await CloudPath.GetListAsync(new ListOptions(directoryPath,"*.*") { Recursive = false, IncludeDirectories = true}, _context);

    /// <summary>
    /// Retrieves all local files for a given local directory
    /// </summary>
    /// <param name="directoryPath">The local directory path to search in.</param>
    /// <returns>An enumerable collection of local file, or directory paths</returns>
    private IEnumerable<FSItem> GetLocalFilesAndDirectories(string directoryPath)
    {
        // Only the direct children are listed; subfolders are walked by UploadDirectoryAsync
        // calling back into UploadAsync.
        var localFiles = Directory.EnumerateFiles(directoryPath)
            .Select(file => new FSItem { FullName = file, IsDirectory = false });
            
        var localDirectories = Directory.EnumerateDirectories(directoryPath)
            .Select(dir => new FSItem { FullName = dir, IsDirectory = true });
        
        return localFiles.Concat(localDirectories);
    }
    #endregion

    /// <summary>
    /// Truncate filenames longer than 32 characters for activity log
    /// </summary>
    private string TrimFileName(string filePath)
    {
        const int MAX_FILENAME_LENGTH = 32;
        // Keeps the tail of the path, for example a 40-character path becomes "..." plus its last
        // 32 characters.
        return filePath.Length <= MAX_FILENAME_LENGTH ? filePath : "..." + filePath.Substring(filePath.Length - MAX_FILENAME_LENGTH);
    }
    
    #region Copy_Paste

    /// <summary>
    /// Copies the source item for pasting directory.
    /// </summary>
    /// <param name="fullPath">Full path of the source item.</param>
    /// <param name="isDirectory">Whether the item is a directory.</param>
    public void Copy(string fullPath, bool isDirectory)
    {
        var itemToCopy = new FSItem
        {
            Name = FilePath.GetFileName(fullPath),
            FullName = fullPath,
            IsDirectory = isDirectory
        };
        // The item goes under the "CloudCopy" key that Paste reads back; any other clipboard
        // content makes Paste do nothing.
        JaldaLinContext.Client.ClipboardManager.SetData("CloudCopy", itemToCopy);
    }

    /// <summary>
    /// Copies the source item path to clipboard
    /// </summary>
    /// <param name="fullPath">Full path of the source item.</param>
    public void CopyPath(string fullPath)
    {
        JaldaLinContext.Client.ClipboardManager.SetText(fullPath);
    }

    /// <summary>
    /// Pastes the copied item into the destination path.
    /// </summary>
    /// <param name="destinationPath">The destination directory path.</param>
    /// <param name="token">A cancellation token for the async operation.</param>
    public async Task Paste(string destinationPath, CancellationToken token)
    {
        try
        {
            var copiedItem = JaldaLinContext.Client.ClipboardManager.GetData("CloudCopy");
            if (copiedItem is not FSItem fsItem)
                return;

            // The pasted item keeps its source name unless that name is already taken at the
            // destination.
            var destinationFullPath = FilePath.Combine(destinationPath, fsItem.Name);

            // On a clash a " - Copy" name is chosen rather than overwriting.
            if (await CloudPath.ItemExistsAsync(fsItem, destinationFullPath, _context))
            {
                destinationFullPath = await AddCopySuffixAsync(fsItem, destinationPath);
            }
            
            // Checked after the existence lookups, which do not take the token.
            token.ThrowIfCancellationRequested();
            
            if (fsItem.IsDirectory)
            {
                await PasteDirectory(fsItem, destinationFullPath, token);
                return;
            }
            
            await PasteFile(fsItem.FullName, destinationFullPath, token);
        }
        catch(OperationCanceledException)
        {
            throw;
        }
    }
    
    private async Task<string> AddCopySuffixAsync(FSItem item, string destinationDirectory)
    {
        // First try is "name - Copy.ext", then "name - Copy (1).ext", "(2)" and so on until a free
        // name is found; it loops as long as names stay taken.
        var index = 0;
        while (true)
        {
            // Folders get the suffix on the whole name; files keep their extension after it, so
            // "a.txt" becomes "a - Copy.txt".
            var extension = item.IsDirectory ? string.Empty : FilePath.GetExtension(item.Name);
            var fileName = item.IsDirectory ? item.Name : FilePath.GetFileNameWithoutExtension(item.Name);
            fileName += index == 0 ? " - Copy" + extension : $" - Copy ({index}){extension}";
            
            var destinationFullPath = CloudPath.Join(item.IsDirectory, destinationDirectory, fileName);
            index++;

            if (await CloudPath.ItemExistsAsync(item, destinationFullPath, _context) == false)
            {
                return destinationFullPath;
            }
        }
    }
    
    
    private async Task PasteFSItem(FSItem? fsItem, string destinationPath, CancellationToken token)
    {
        if (fsItem == null)
            return;
        token.ThrowIfCancellationRequested();
        destinationPath = FilePath.Combine(destinationPath, fsItem.Name);
        
        if(fsItem.IsDirectory)
            await PasteDirectory(fsItem, destinationPath, token);
        else
            await PasteFile(fsItem.FullName, destinationPath, token);
    }

    public async Task PasteDirectory(FSItem fsItem, string destinationPath, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        // The listing yields only direct children; each one is pasted into destinationPath by
        // name and subfolders recurse.
        var itemsToPaste = await GetCloudFilesAndDirectories(fsItem.FullName);

        foreach (var item in itemsToPaste)
        {
            token.ThrowIfCancellationRequested();
            await PasteFSItem(item, destinationPath, token);
        }
    }

    private async Task PasteFile(string sourcePath, string destinationPath, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        var updateMessage = string.Format(Localizable.Messages.CopyFileP0ToP1.Text, FilePath.GetFileName(sourcePath), destinationPath);
        // Progress text is cut to 60 characters plus "..." to fit the activity log.
        updateMessage = updateMessage.Length > 60 ? updateMessage.Substring(0, 60) + "..." : updateMessage;
        
        try
        {
            _progressDelegate?.Invoke(updateMessage);
            // Copy errors are reported per file so the remaining files of a folder paste still
            // run.
            await CloudPath.CopyAsync(sourcePath, destinationPath, _context, null, false);
        }
        catch(OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            Interlocked.Exchange(ref _hasErrorOccurred, 1);
            _errorDelegate?.Invoke(ex);
        }
    }

    #endregion

    #region Delete

    /// <summary>
    /// Deletes the specified item from cloud storage
    /// </summary>
    /// <param name="item">The item to delete</param>
    public async Task Delete(FSItem item)
    {
        try
        {
            await CloudPath.DeleteAsync(item.FullName, _context, item);
        }
        catch (Exception ex)
        {
            Interlocked.Exchange(ref _hasErrorOccurred, 1);
            _errorDelegate?.Invoke(ex);
        }
    }

    #endregion
    
    #region Rename

    /// <summary>
    /// Renames the item in the specified <paramref name="oldPath"/> with the given <paramref name="newName"/>
    /// </summary>
    /// <param name="oldPath">Path to the item to rename</param>
    /// <param name="newName">Renamed value</param>
    /// <param name="isDirectory">Indicates whether the item is a directory or not</param>
    public async Task Rename(string oldPath, string newName, bool isDirectory)
    {
        var newPath = FilePath.Combine(FilePath.GetDirectoryName(oldPath, true), newName);
        if (isDirectory)
        {
            // Directory paths get a trailing backslash on both sides, which CloudPath.RenameAsync
            // receives for folders only.
            newPath += "\\";
            oldPath += "\\";
        }

        try
        {
            await CloudPath.RenameAsync(oldPath, newPath, _context);
        }
        catch (Exception ex)
        {
            Interlocked.Exchange(ref _hasErrorOccurred, 1);
            _errorDelegate?.Invoke(ex);
        }
    }
    
    #endregion
}
