/*
 * Keeps each project file's companion catalog file in step with project events. It creates the
 * catalog when qualifying files are added or re-included, and renames, deletes, excludes or moves
 * it together with its source file. The synchronous handlers check a shared cancellation token
 * before each item, and they report failures to the output window and return false instead of
 * throwing. Moves run on a background task, one at a time behind a single-slot semaphore. Disposal
 * cancels the token so queued or waiting work stops.
 */
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Versioning;

namespace Selmerel.QueryEditor;

public class ProjectObserverCatalog : ProjectObserverBase
{
    /// <summary>
    /// Lets one background move run at a time, so two quick moves cannot relocate the same catalog
    /// concurrently.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    /// <summary>
    /// Shared by all handlers and cancelled on disposal, so item loops and pending moves stop
    /// early.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();
    private IProjectController ProjectController => JaldaLinContext.Client.ProjectController;

    public override bool Added(ProjectItem[] items, ProjectItemFolder container)
    {
        // Catalog documents get no catalog of their own; any other file gets one only if its type
        // qualifies.
        void AddCatalogFile(ProjectItem item)
        {
            var filePath = Project.GetPath(item);

            if (filePath.IsCatalogDocument())
            {
                return;
            }
            if (DoesFileDependOnCatalog(filePath))
            {
                var controller = new ResourceCatalogClientController();
                controller.CreateCatalogFileAndAddToProject(filePath);
            }
        }

        // Only QA or experimental license packages create catalogs, and then only for layout,
        // mapping, structured data flow and Atl files; every other case returns false.
        bool DoesFileDependOnCatalog(string filePath)
        {
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                var fileType = filePath.GetFileType();
                return fileType == FileType.Layout ||
                       fileType == FileType.MappingFile ||
                       fileType == FileType.StructuredDataFlow ||
                       fileType == FileType.Atl;
            }

            return false;
        }

        try
        {
            // Items are handled in order, so a cancellation or error partway through leaves the
            // catalogs of earlier items in place and returns false.
            foreach (var item in items)
            {
                _cts.Token.ThrowIfCancellationRequested();
                AddCatalogFile(item);
            }

            return true;
        }
        catch (OperationCanceledException)
        {
            return false;
        }
        catch (Exception ex)
        {
            IdeManager.Instance.OutputWindow?.Add(Strings.CatalogFile, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            return false;
        }
    }

    public override bool Unexcluded(ProjectItem[] items, ProjectItemFolder container)
    {
       return Added(items, container);
    }

    public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
    {
        try
        {
            _cts.Token.ThrowIfCancellationRequested();
            var filePath = Project.GetPath(item);

            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            // The item already carries its new name, so the old path is rebuilt from the new
            // path's folder plus previousName, e.g. new path D:\P\New with previous name Old gives
            // D:\P\Old.
            var oldFilePath = Path.Combine(Path.GetDirectoryName(filePath), previousName);

            // The catalog file is renamed first, so RenameCatalogNamespace then finds it under the
            // item's new name.
            RenameCatalogFile(oldFilePath, item.Name);
            RenameCatalogNamespace(item);
        
            return true;
        } 
        catch (OperationCanceledException)
        {
            return false;
        }
        catch (Exception ex)
        {
            IdeManager.Instance.OutputWindow?.Add(Strings.CatalogFile, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            return false;
        }
    }

    public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
    {
        void RemoveCatalogFile(ProjectItem item)
        {
            var catalogFilePath = GetCatalogFilePath(item);
            
            // Skips items with no catalog path, which covers folders and catalog documents, and
            // items whose catalog file is already gone.
            if (string.IsNullOrEmpty(catalogFilePath) ||
                !FilePath.FileExists(catalogFilePath))
            {
                return;
            }
            
            ProjectController.DeleteFile(catalogFilePath);
        }
        
        try
        {
            foreach (var item in items)
            {
                _cts.Token.ThrowIfCancellationRequested();
                RemoveCatalogFile(item);
            }

            return true;
        }
        catch (OperationCanceledException)
        {
            return false;
        }
        catch (Exception ex)
        {
            IdeManager.Instance.OutputWindow?.Add(Strings.CatalogFile, ex.Message, new TraceItem(ex.Message, TraceSeverity.Error), TraceSeverity.Error);
            return false;
        }
    }

    public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
    {
        try
        {
            items.ForEach(item =>
            {
                // Parent is set to the container before the path is computed, so Project.GetPath
                // resolves the item within that container.
                item.Parent = container;
                var catalogFilePath = GetCatalogFilePath(item);
                
                if (string.IsNullOrEmpty(catalogFilePath))
                {
                    return;
                }
                
                ProjectController.ExcludeFromProject(catalogFilePath);
            });

            return true;
        }
        catch
        {
            // Any failure is swallowed, and the event is still reported as handled.
            return true;
        }
    }

    public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
    {
        // The work runs on a background task and the method returns true at once, before the
        // catalog has moved; exceptions, including cancellation while waiting for the semaphore,
        // go to the output window.
        _ = Task.Run(async () =>
        {
            try 
            {
                if (item is not ProjectItemFile file)
                {
                    return;
                }

                await _semaphore.WaitAsync(_cts.Token);
        
                try 
                {
                    // The previous path comes from a new ProjectItemFile built from the file with
                    // Parent set to the previous container, so the item's own Parent is not
                    // changed here.
                    var previousItem = new ProjectItemFile(file) { Parent = previousContainer };
                    var previousPath = Project.GetPath(previousItem);
                    var newPath = Project.GetPath(item);
                    MoveCatalogFile(previousPath, newPath, container, previousContainer);
                    RenameCatalogNamespace(item);
                }
                finally 
                {
                    // Released in finally so that a failing move cannot block later moves.
                    _semaphore.Release();
                }
            }
            catch (Exception ex)
            {
                IdeManager.Instance.OutputWindow?.Add(
                    Strings.CatalogFile, 
                    ex.Message, 
                    new TraceItem(ex.Message, TraceSeverity.Error), 
                    TraceSeverity.Error
                );
            }
        }, _cts.Token);
    
        return true;
    }

    /// <summary>
    /// Returns empty for folders and for catalog documents themselves; otherwise returns the
    /// catalog path derived from the file's path.
    /// </summary>
    private string GetCatalogFilePath(ProjectItem item)
    {
        if (item is not ProjectItemFile file)
        {
            return string.Empty;
        }

        var filePath = Project.GetPath(file);

        if (filePath.GetFileType() == FileType.CatalogDocument)
        {
            return string.Empty;
        }

        return ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
    }

    /// <summary>
    /// Moves the catalog belonging to the old file path to a catalog path built from the same
    /// folder plus newName, then renames its project item; does nothing if the old catalog does not
    /// exist.
    /// </summary>
    private void RenameCatalogFile(string filePath, string newName)
    {
        var catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);

        if (!FilePath.FileExists(catalogFilePath))
        {
            return;
        }
        
        string GetNewCatalogFilePath()
        {
            var newCatalogFilePath = new StringBuilder();
            newCatalogFilePath.Append(FilePath.Combine(FilePath.GetDirectoryName(catalogFilePath, true), newName));
            
            return ResourceCatalogPathHandler.GetCatalogFilePath(newCatalogFilePath.ToString());
        }
        
        void UpdateProjectItem()
        {
            var catalogFileProjectItem = Project.FindItem(catalogFilePath);
            catalogFileProjectItem.Name = ResourceCatalogPathHandler.GetCatalogFilePath(newName);
            // Rebuilding the parent's name hash keeps lookups by name working after the in-place
            // rename.
            catalogFileProjectItem.Parent?.Members.RebuildNameHash();
        }
        
        var newFilePath = GetNewCatalogFilePath();
        FilePath.Move(catalogFilePath, newFilePath);
        UpdateProjectItem();
    }

    /// <summary>
    /// Sets the catalog's name from the item's name, unless it already matches or the document has
    /// its name locked.
    /// </summary>
    private void RenameCatalogArtifactName(ProjectItem item)
    {
        var filePath = GetCatalogFilePath(item);
        
        if (!FilePath.FileExists(filePath) || string.IsNullOrEmpty(filePath))
        {
            return;
        }

        var document = CatalogDocument.Load(filePath, ProjectController.GetProjectContext());
        var newName = new ResourceCatalogPathHandler().GetValidArtifactName(item.Name);
        
        if (document.Name == newName)
        {
            return;
        }
        
        if (!document.IsNameLocked)
        {
            document.Name = newName;
            document.Save(filePath, ProjectController.GetProjectContext());
        }
    }

    private void MoveCatalogFile(string sourcePath, string destinationPath, ProjectItemFolder container, ProjectItemFolder previousContainer)
    {
        var sourceCatalogPath = ResourceCatalogPathHandler.GetCatalogFilePath(sourcePath);

        // Runs after the file move, while the tree still lists the catalog under its source path,
        // so it is found there, removed from the old folder and added to the new one.
        void UpdateProjectTree()
        {
            var catalogFile = Project.FindItem(sourceCatalogPath);
            previousContainer.RemoveMember(catalogFile.Name);
            container.AddMember(catalogFile);
        }
        
        
        if (!FilePath.FileExists(sourceCatalogPath))
        {
            return;
        }
        
        var destinationCatalogPath = ResourceCatalogPathHandler.GetCatalogFilePath(destinationPath);

        FilePath.Move(sourceCatalogPath, destinationCatalogPath, JaldaLinContext.GLobalFileContext);
        UpdateProjectTree();
    }

    /// <summary>
    /// Derives the namespace from the catalog's path and the current project path, and saves only
    /// when it differs and the namespace is not locked.
    /// </summary>
    private void RenameCatalogNamespace(ProjectItem item)
    {
        var filePath = GetCatalogFilePath(item);

        if (!FilePath.FileExists(filePath) || string.IsNullOrEmpty(filePath))
        {
            return;
        }

        var document = CatalogDocument.Load(filePath, ProjectController.GetProjectContext());
        var resourceCatalogPathHandler = new ResourceCatalogPathHandler();
        var newNamespace = resourceCatalogPathHandler.GetValidArtifactNamespace(filePath, ProjectController.CurrentProjectPath);
        
        if (document.Namespace == newNamespace)
        {
            return;
        }
        
        if (!document.IsNamespaceLocked)
        {
            document.Namespace = resourceCatalogPathHandler.GetValidArtifactNamespace(filePath, ProjectController.CurrentProjectPath);
            document.Save(filePath, ProjectController.GetProjectContext());
        }
    }

    /// <summary>
    /// Cancels pending work before disposing the token source and the semaphore that this work
    /// uses.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _cts.Cancel();
            _cts.Dispose();
            _semaphore.Dispose();
        }

        base.Dispose(disposing);
    }
}
