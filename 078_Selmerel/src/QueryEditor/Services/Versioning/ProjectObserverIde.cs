/*
 * Keeps open editor windows in step with project-tree edits. Moves and renames rewrite the
 * FilePath and FileName of affected file windows and of the windows showing a related resource
 * catalog, and deletes close the windows whose path matches a removed item. The private helpers
 * log and rethrow, and the public overrides catch the error and return false, so the caller
 * receives a success flag rather than an exception. Every step checks a token that Dispose
 * cancels.
 */
#nullable disable
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.TransferControls;
using Selmerel.Versioning;
using System;
using System.Threading;


namespace Selmerel.QueryEditor.Services.Versioning;

internal class ProjectObserverIde(): ProjectObserverBase
{
	public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();

			// A moved folder only updates document paths under it, while a moved file also updates
			// the matching catalog window.
			if (item is ProjectItemFolder folder)
			{
				ReplaceOpenDocumentPath(folder, container, previousContainer);
			}
			else
			{
				ReplaceOpenDocumentPath(item as ProjectItemFile, container, previousContainer);
			}

			return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.Ide, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			return false;
		}
	}

	private void ReplaceOpenDocumentPath(ProjectItemFolder sourceNode, ProjectItemFolder targetNode,
		ProjectItemFolder previousContainer)
	{
		var oldPath = Project.GetPath(previousContainer);
		oldPath = FilePath.Combine(oldPath, sourceNode.Name);
		var newPath = FilePath.Combine(Project.GetPath(targetNode), sourceNode.Name);
		ReplaceOpenDocumentPaths(oldPath, newPath);
	}

	public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			// A null container means the item sits at the top of the project, so paths are built
			// from Project.TopFolder.
			var folder = container ?? Project.TopFolder;
			var containerPath = Project.GetPath(folder);
			var oldPath = FilePath.Combine(containerPath,previousName);
			var newPath = FilePath.Combine(containerPath, item.Name);

			ReplaceOpenDocumentPaths(oldPath, newPath);

			// The catalog update uses the same old and new paths as the documents themselves.
			ReplaceOpenCatalogDocumentPath(oldPath,newPath,item.Name);
			
			return true;
		}
		catch (OperationCanceledException)
		{
			return false;
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.Ide, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			return false;
		}
	}

	private void ReplaceOpenDocumentPaths(string oldPath, string newPath)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			var docs = IdeManager.Instance.GetDocuments();
			foreach (var document in docs)
			{
				_cts.Token.ThrowIfCancellationRequested();

				if (document is not DocumentWindowFileWPF fileWindow) continue;
				if (string.IsNullOrWhiteSpace(fileWindow.FilePath)) continue;
				// Windows at the old path itself and, judging by the helper's name, beneath it are
				// remapped, so renaming a folder also updates documents opened from inside it.
				if (!fileWindow.FilePath.StartsWithOrEqualsPath(oldPath)) continue;

				fileWindow.FilePath = fileWindow.FilePath.ReplacePath(oldPath, newPath);
				// FileName is reset to the full new path, kept equal to FilePath.
				fileWindow.FileName = fileWindow.FilePath;
			}
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.Ide, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			throw;
		}
	}

	private void ReplaceOpenDocumentPath(ProjectItemFile file, ProjectItemFolder container,
		ProjectItemFolder previousContainer)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			var oldPath = FilePath.Combine(Project.GetPath(previousContainer), file.Name);
			var newPath = FilePath.Combine(Project.GetPath(container), file.Name);
			// A moved file only has to find the one window opened at its exact old path, unlike
			// the folder case.
			var documentWindowFile = IdeManager.Instance.GetDocumentIfAlreadyOpen(oldPath);
			if (documentWindowFile is DocumentWindowFileWPF docFileWindow)
			{
				 docFileWindow.FilePath = newPath;
				 docFileWindow.FileName = docFileWindow.FilePath;
			}
			ReplaceOpenCatalogDocumentPath(oldPath, newPath,file.Name);

		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.Ide, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			throw;
		}
	}

	private void ReplaceOpenCatalogDocumentPath(string oldPath, string newPath, string itemName)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			
			var oldCatalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(oldPath);
			var newCatalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(newPath);

			// Nothing is done unless a catalog file exists at the old path.
			if(!FilePath.FileExists(oldCatalogFilePath)) return;

			var docs = IdeManager.Instance.GetDocuments();
			foreach (var document in docs)
			{
				_cts.Token.ThrowIfCancellationRequested();

				if (document is not DocumentWindowCatalog catalogWindow) continue;
				if (string.IsNullOrWhiteSpace(catalogWindow.FilePath)) continue;
				if (!catalogWindow.FilePath.StartsWithOrEqualsPath(oldCatalogFilePath)) continue;

				// The catalog window is given the new catalog path outright rather than having
				// only a prefix replaced.
				catalogWindow.FilePath = newCatalogFilePath;
				catalogWindow.FileName = catalogWindow.FilePath;
			}
		}
		catch (Exception ex)
		{
			IdeManager.Instance.OutputWindow?.Add(Strings.Ide, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			throw;
		}
	}

	public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
	{
		try
		{
			_cts.Token.ThrowIfCancellationRequested();
			// The window list is read once and reused for every item and path in the loops below.
			var docs = IdeManager.Instance.DockManagerDocumentWindows;

			foreach (var item in items)
			{
				_cts.Token.ThrowIfCancellationRequested();
				// A single item can map to several file paths, and each one is matched against
				// open windows.
				var paths = (IdeManager.Instance.ProjectController as ProjectController)?.GetFilePaths(item);
				if (paths is null) continue;
				
				foreach (var filePath in paths)
				{
					_cts.Token.ThrowIfCancellationRequested();
					if (string.IsNullOrWhiteSpace(filePath)) continue;

					foreach (var document in docs)
					{
						_cts.Token.ThrowIfCancellationRequested();
						if (document is not DocumentWindowPersistableBaseWPF persistableDocument) continue;
						// The match uses ordinary string equality, so it is case-sensitive and
						// needs exactly the same spelling.
						if (persistableDocument.FilePath != filePath) continue;

						persistableDocument.IsDeleting = true;
						// Windows are closed on their own UI thread, either directly or through a
						// blocking Dispatcher.Invoke; break stops after the first matching window
						// for each path.
						if (persistableDocument.Dispatcher.CheckAccess())
						{
							persistableDocument.CloseHolder();
							break;
						}

						persistableDocument.Dispatcher.Invoke(persistableDocument.CloseHolder);
						break;
					}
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
			IdeManager.Instance.OutputWindow?.Add(Strings.Ide, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
			return false;

		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			_cts.Cancel();
			_cts.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Shared by all the operations above; Dispose cancels this token and then disposes the source.
	/// </summary>
	private readonly CancellationTokenSource _cts = new();
}
