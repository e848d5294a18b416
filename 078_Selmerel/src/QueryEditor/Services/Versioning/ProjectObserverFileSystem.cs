/*
 * Mirrors project-tree edits onto the file system and checks whether project items still exist
 * there. ProjectChanged walks every path of a new project and starts an existence check for each
 * item. The move, rename and delete overrides perform the matching disk operation unless the
 * project is version-controlled, in which case they return true and leave the disk alone. Every
 * operation first checks the shared _cts token, so after Dispose cancels it they exit quietly. The
 * _DoNotProcess flag turns off status checks after the first failure until the next project is
 * loaded.
 */
#nullable disable
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


namespace Selmerel.QueryEditor.Services.Versioning;

internal class ProjectObserverFileSystem(): ProjectObserverBase
{

	/// <summary>
	/// Only used by Renamed to tell whether a new name differs from the old one other than by
	/// letter case.
	/// </summary>
	private readonly System.StringComparer NoCaseComparer = JaldaLinContext.Comparers.CaseInsensitiveComparer;
	/// <summary>
	/// Cancelled and disposed together in Dispose; every operation checks this token on entry, so
	/// calls made afterwards leave through the OperationCanceledException handlers.
	/// </summary>
	private readonly CancellationTokenSource _cts = new();
	/// <summary>
	/// Set by the first exception in UpdateStatus, so a failing file source shows one error box
	/// rather than one per project item; ProjectChanged clears it.
	/// </summary>
	private bool _DoNotProcess;

	public override void ProjectChanged(Project newProject)
	{
		try
		{
			base.ProjectChanged(newProject);
			// Cleared after the base call so that a project loaded after an earlier failure gets
			// its status checked again.
			_DoNotProcess = false;
			if (newProject == null) return;
			Dictionary<string, ProjectItem> items = newProject.GetPathItems();
			IFileContext context = null;
			// Only the full client configures a file context; otherwise context stays null and the
			// checks run without one.
			if (JaldaLinContext.IsFullClient)
			{
				context = TenantContext.ConfigureFileContextForClient();
				_ = context?.FileConnectionInfos;
			}

			_ = context?.FileConnectionInfos;
			foreach (var path in items.Keys)
			{
				var item = items[path];
				// UpdateStatus is async and its task is not awaited, so the loop only starts each
				// check and ProjectChanged returns before the MissingOnDisk flags are set.
				UpdateStatus(path, item, context);
			}

		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
		}
	}
	/// <summary>
	/// Throws TransferException to the caller for the first name clash and stops checking the rest;
	/// cancellation is swallowed, and any other exception is logged and rethrown.
	/// </summary>
	public override void CheckAdd(ProjectItemFolder container, string[] itemsToAdd)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			foreach (var itemToAdd in itemsToAdd)
			{
				// The destination keeps the source file name inside the target folder, for example
				// adding D:\src\a.sql to folder D:\proj\q gives D:\proj\q\a.sql.
				var destination = FilePath.Combine(Project.GetPath(container), FilePath.GetFileName(itemToAdd));
				if (DoesFileFromSourceDifferAndAlreadyExistInTarget(itemToAdd, destination))
				{
					throw new TransferException(string.Format(Messages.FileP0AlreadyExistsInFolderP1.Text,
						FilePath.GetFileName(itemToAdd), Project.GetPath(container)));
				}
			}
		}
		catch (OperationCanceledException)
		{
		}
		catch (TransferException)
		{
			throw;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			throw;
		}
	}

	/// <summary>
	/// True only when the two paths differ and a file already sits at path2, so adding a file that
	/// is already in place at the destination is not treated as a conflict.
	/// </summary>
	private bool DoesFileFromSourceDifferAndAlreadyExistInTarget(string path1, string path2)
	{
		return !FilePath.AreFilePathsEqual(path1, path2) && FilePath.FileExists(path2);
	}

	private async Task UpdateStatus(string filePath, ProjectItem item, IFileContext fileContext = null)
	{
		if (_DoNotProcess) return;

		try
		{
			
			var cancellationToken = _cts.Token;
			cancellationToken.ThrowIfCancellationRequested();
			// The root item stands for the project itself, so its existence is judged by the
			// project file in Project.Name rather than by filePath.
			if (item.Parent == null)
			{
				item.MissingOnDisk = !await FilePath.FileExistsAsync(Project.Name, fileContext);
				return;
			}

			// Files and folders are checked with different calls, so a file and a folder sharing a
			// path are not confused.
			item.MissingOnDisk = (item is ProjectItemFile) ? !await FileExists(filePath, fileContext)
				: !await DirectoryExists(filePath, fileContext);
		}
		catch (OperationCanceledException)
		{
		}
		catch (Exception ex)
		{
			// Another check may already have failed; it has shown the error, so this one returns
			// quietly.
			if (_DoNotProcess) return;
			_DoNotProcess = true;
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
		}
	}

	private static async Task<bool> DirectoryExists(string filePath, IFileContext fileContext)
	{
		// A cloud path is always reported as an existing directory, so cloud folders are never
		// marked missing on disk.
		if (CloudPath.IsCloudPath(filePath)) return true;

		return await FilePath.DirectoryExistsAsync(filePath, fileContext);
	}

	private static async Task<bool> FileExists(string filePath, IFileContext fileContext)
	{
		// The cached entry for this path is invalidated before the existence check runs.
		TenantContext.FilesCache.InvalidateFile(filePath);
		return await FilePath.FileExistsAsync(filePath, fileContext);
	}

	public override bool Moved(ProjectItem sourceNode, ProjectItemFolder targetNode, ProjectItemFolder previousContainer)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			// Version-controlled projects report success without touching the disk.
			if (Project.IsVersionControlled) return true;
			// Anything that is not a ProjectItemFile goes to MoveDirectory; sourceNode as
			// ProjectItemFolder yields null for other item types.
			return sourceNode is ProjectItemFile file ? MoveFile(file, targetNode, previousContainer)
				: MoveDirectory(sourceNode as ProjectItemFolder, targetNode, previousContainer);
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			return false;

		}
	}

	internal bool MoveDirectory(ProjectItemFolder sourceNode, ProjectItemFolder targetNode, ProjectItemFolder previousContainer)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			var sourcePath = FilePath.Combine(Project.GetPath(previousContainer), sourceNode.Name);
			var targetPath = FilePath.Combine(Project.GetPath(targetNode), sourceNode.Name);
			// An existing file or directory at the target blocks a folder move outright, with no
			// option to replace it.
			if (FilePath.DirectoryExists(targetPath) || FilePath.FileExists(targetPath))
			{
				InfoBoxWPF.ShowError(string.Format(Messages.AFileOrDirectoryNamedP0AlreadyExistsInP1.Text,
					sourceNode.Name, Project.GetPath(targetNode)));
				return false;
			}

			FilePath.MoveDirectory(sourcePath, targetPath);
			return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
			return false;
		}
	}

	internal bool MoveFile(ProjectItemFile sourceNode, ProjectItemFolder targetNode, ProjectItemFolder previousContainer)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			var sourcePath = FilePath.Combine(Project.GetPath(previousContainer), sourceNode.Name);
			var targetPath = FilePath.Combine(Project.GetPath(targetNode), sourceNode.Name);
			if (FilePath.DirectoryExists(targetPath) || FilePath.FileExists(targetPath))
			{
				// Only an explicit No cancels the move; on Yes the move goes ahead onto the
				// existing target path.
				if (InfoBoxWPF.ShowYesNo(string.Format(Strings.DoYouWantToReplaceTheFile, targetPath)) ==
					System.Windows.MessageBoxResult.No)
				{
					return false;
				}
			}

			FilePath.Move(sourcePath, targetPath, JaldaLinContext.GLobalFileContext);
			return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
			return false;

		}
	}

	public override bool Renamed(ProjectItem node, ProjectItemFolder container, string previousName)
	{
		try
		{
			var cancellationToken = _cts.Token;
			cancellationToken.ThrowIfCancellationRequested();
			if (Project.IsVersionControlled) return true; 

			// A new name that matches the old one apart from letter case, such as Query.sql
			// renamed to query.sql, returns false without changing anything on disk.
			if (NoCaseComparer.Compare(node.Name, previousName) == 0) return false;

			// A node without a parent is the project root and is renamed through the project file;
			// files and folders are renamed in place, and any other node type returns false.
			return node.Parent == null ? RenameProject(node as ProjectItemFolder, node.Name, previousName)
				: node is ProjectItemFile file ? RenameFile(file, node.Name, previousName)
					: node is ProjectItemFolder folder ? RenameFolder(folder, node.Name, previousName)
					: false;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			return false;
		}
	}

	private bool RenameProject(ProjectItemFolder folderNode, string newName, string previousName)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			// Project.Name holds the project file path; the new path keeps its directory and swaps
			// in the new name, and Project.Name is updated only after the move succeeds.
			var newFile = FilePath.Combine(FilePath.GetDirectoryName(Project.Name,true), newName);
			FilePath.Move(Project.Name, newFile);

			Project.Name = newFile;
			return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
			return false;

		}
	}

	private bool RenameFile(ProjectItemFile fileNode, string newName, string previousName)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			var folder = fileNode.Parent;
			// The new name is already on the node, so the old location is rebuilt from
			// previousName while the clash check uses the new path.
			var newFile = FilePath.Combine(Project.GetPath(folder), newName);
			if (FilePath.FileExists(newFile) || FilePath.DirectoryExists(newFile))
			{
				InfoBoxWPF.Show(string.Format(Messages.AnotherFileOrDirectoryNamedP0AlreadyExistsInTheFolder.Text, newName));
				return false;
			}

			FilePath.Move(FilePath.Combine(Project.GetPath(fileNode.Parent), previousName), newFile);
			return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
			return false;

		}
	}
	private bool RenameFolder(ProjectItemFolder folderNode, string newName, string previousName)
	{
		try
		{
			var cancellationToken = _cts.Token;
			cancellationToken.ThrowIfCancellationRequested();
			var folder = folderNode.Parent;
			if (folder == null)
			{
				return false;
			}

			// A trailing directory separator is appended to both folder paths so they are built
			// and compared as directory paths.
			var newFile = FilePath.Combine(Project.GetPath(folder),string.Concat(newName,System.IO.Path.DirectorySeparatorChar));
			if (FilePath.FileExists(newFile) || FilePath.DirectoryExists(newFile))
			{
				InfoBoxWPF.Show(string.Format(Messages.AnotherFileOrDirectoryNamedP0AlreadyExistsInTheFolder.Text, newName));
				return false;
			}

			var sourcePath = FilePath.Combine(Project.GetPath(folderNode.Parent), string.Concat(previousName,System.IO.Path.DirectorySeparatorChar));
            // A rename that involves a cloud path on either side goes through CloudPath.Rename;
            // local folders are moved with MoveDirectory.
            if (CloudPath.IsCloudPath(sourcePath) || CloudPath.IsCloudPath(newFile))
            {
                CloudPath.Rename(sourcePath, newFile);
            }
            else
            {
                FilePath.MoveDirectory(sourcePath, newFile);
            }
            return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
			return false;

		}
	}

	public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
	{
		try
		{
			var cancellationToken = _cts.Token;
			cancellationToken.ThrowIfCancellationRequested();
			// Version-controlled projects report success without deleting anything.
			if (Project.IsVersionControlled) return true; 
			foreach (var item in items)
			{
				// The token is checked again for each item, so a cancel partway through stops the
				// loop and leaves the remaining items on disk.
				cancellationToken = _cts.Token;
				cancellationToken.ThrowIfCancellationRequested();
				var filePath = Project.GetPath(item);
				// Items already missing from disk, or whose type does not match what is there, are
				// skipped without error.
				if (item is ProjectItemFile && FilePath.FileExists(filePath))
				{
					FilePath.DeleteFile(filePath);
				}
				else if (item is ProjectItemFolder && FilePath.DirectoryExists(filePath))
				{
					FilePath.DeleteDirectory(filePath, true);
				}
			}

			return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.FileSystem, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			InfoBoxWPF.ShowError(ex);
			return false;

		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Cancel comes before Dispose so that later calls see a cancelled token and leave
			// through their handlers.
			_cts.Cancel();
			_cts.Dispose();
		}

		base.Dispose(disposing);
	}

}
