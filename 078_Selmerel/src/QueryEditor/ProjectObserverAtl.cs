/*
 * Keeps a shared-items manager in step with project item events. Added, moved, renamed, modified,
 * deleted and excluded items are forwarded to it, and folders are walked member by member. Added
 * refreshes each file's shared info in parallel and then registers SPT, DYF and FFS shared
 * sources. ProjectChanged starts a background pass that refreshes shared info for every
 * shared-source file present on disk under the project directory, then saves quietly unless the
 * project is still loading. One cancellation source is shared by Added and ProjectChanged, and a
 * one-slot semaphore stops refresh passes from overlapping.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Files;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Extensions;
using Selmerel.Versioning;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public class ProjectObserverAtl : ProjectObserverBase
    {
        /// <summary>
        /// Shared by Added and ProjectChanged, so each new run cancels whatever run the previous
        /// source belonged to; Added resets it to null when it finishes.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// One slot, so a second UpdateSharedItemsInfosAsync call waits until the first releases it
        /// in its finally block.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new(1, 1);

        /// <summary>
        /// Resolved on every access and null when there is no project controller, which is why
        /// every call through it uses the null-conditional operator.
        /// </summary>
        private SharedItemsManager SharedItemsManager => (SharedItemsManager)JaldaLinContext.ProjectController?.GetSharedItemsProvider();

        private IProjectContext ProjectContext => JaldaLinContext.ProjectController.GetProjectContext();

        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                // Pending work is cancelled before its source and the semaphore are disposed.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                _semaphore.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool Saved(ProjectItemFile item)
        {
            return true;
        }
    
        public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            MoveItem(item);
            return true;
        }

        public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            var filePath = Project.Current.GetPath(item);
            // An item without a path reports false and nothing is forwarded.
            if (string.IsNullOrEmpty(filePath)) return false;
            // Example: filePath "C:\p\q\new.spt" with previousName "old.spt" gives
            // "C:\p\q\old.spt"; for a folder this is the folder's former path, which RenameItem
            // extends for each member.
            var oldFilePath = Path.Combine(Path.GetDirectoryName(filePath), previousName);
            RenameItem(item, oldFilePath);
            return true;
        }

        public override bool Modified(ProjectItem item)
        {
            UpdateItem(item);
            return true;
        }

        public override bool Added(ProjectItem[] items, ProjectItemFolder container)
        {
            // Cancelling here also stops a ProjectChanged refresh or an earlier Added run that
            // still holds the shared source.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            
            try
            {
                // Every file in the batch is refreshed, whatever its type; cancellation makes the
                // loop throw OperationCanceledException, which is caught below.
                Parallel.ForEach(items.OfType<ProjectItemFile>(), new ParallelOptions
                {
                    CancellationToken = _cancellationTokenSource.Token,
                    MaxDegreeOfParallelism = Environment.ProcessorCount
                }, item => item.UpdateSharedItemInfo(ProjectContext));

                // Only SPT, DYF and FFS files that also count as shared sources are registered,
                // each with both AddItem and AddAtlInfo.
                foreach (var item in items.OfType<ProjectItemFile>().Where(item => item.Name.GetFileType() is FileType.SPT or FileType.DYF or FileType.FFS)
                                            .Where(IsItemSharedSource))
                {
                    // Checked between items, so a cancel from another call stops registration
                    // partway; items already added stay registered.
                    _cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    SharedItemsManager?.AddItem(item);
                    SharedItemsManager?.AddAtlInfo(item);
                }
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            finally
            {
                // Set to null so a later Cancel or Dispose through the null-conditional operator
                // finds nothing rather than a disposed source.
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
            }
            return true;
        }

        public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
        {
            RemoveAtlItems(items);
            return true;
        }

        public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
        {
            RemoveAtlItems(items);
            return true;
        }

        public override void ProjectChanged(Project newProject)
        {
            // With auto-save suspended the existing source is left running and no refresh starts.
            if (SuspendAutoSave)
                return;

            // Runs before the null check, so unloading a project still stops any pending refresh.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();

            //If the project is being unloaded, don't do anything
            if (newProject is null)
            {
                return;
            }

            //Fire and forget because we don't want to block the UI thread
            _ = Task.Run(async () =>
            {
                // Failures from the refresh or the save are written to the output window and do
                // not escape the task.
                try
                {
                    await UpdateSharedItemsInfosAsync();
            
                    if(!JaldaLinContext.ProjectController.ProjectLoading)
                    {
                        JaldaLinContext.ProjectController.SaveProjectSilently();
                    }
                }
                catch (Exception e)
                {
                    IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.Atl, e.Message, new TraceItem(e.Message, TraceSeverity.Error), TraceSeverity.Error);
                }
            }, _cancellationTokenSource.Token);
        }
        
        private static bool IsItemSharedSource(ProjectItemFile item) => item.Name.GetFileType().IsSharedSource();

        /// <summary>
        /// Files that are not shared sources and items that are neither files nor folders match no
        /// case and are ignored; all three callers pass a folder action that recurses over members.
        /// </summary>
        private static void PerformSharedItemManagerAction(ProjectItem item, Action<ProjectItemFile> itemFileAction, Action<ProjectItemFolder> itemFolderAction)
        {
            switch (item)
            {
                case ProjectItemFile itemFile when IsItemSharedSource(itemFile):
                    itemFileAction(itemFile);
                    break;
                case ProjectItemFolder itemFolder:
                    itemFolderAction(itemFolder);
                    break;
            }
        }

        private void MoveItem(ProjectItem item) => PerformSharedItemManagerAction(item, itemFile => SharedItemsManager?.MoveAtlItem(itemFile), itemFolder => itemFolder.Members.ForEach(MoveItem));
        /// <summary>
        /// Each member of a renamed folder gets its old path under the folder's old path.
        /// </summary>
        private void RenameItem(ProjectItem item, string oldFilePath) => PerformSharedItemManagerAction(item, itemFile =>
        {
            SharedItemsManager?.RenameAtlInfo(itemFile);
            SharedItemsManager?.RenameFile(itemFile, oldFilePath);
        }, itemFolder => itemFolder.Members.ForEach(projectFolderMember => RenameItem(projectFolderMember, Path.Combine(oldFilePath, projectFolderMember.Name))));

        private void UpdateItem(ProjectItem item) => PerformSharedItemManagerAction(item, ModifyItem, itemFolder => itemFolder.Members.ForEach(UpdateItem));
        private void ModifyItem(ProjectItemFile itemFile)
        {
            itemFile.UpdateSharedItemInfo(ProjectContext);
            
            SharedItemsManager?.ModifyItem(itemFile);
            SharedItemsManager?.ModifyAtlItem(itemFile);

            // Only APL files with at least one property trigger a silent save; a null FileInfo or
            // Properties makes the comparison false.
            if (itemFile.FileInfo?.FileType == FileType.APL && itemFile.FileInfo?.Properties?.Count > 0)
                JaldaLinContext.ProjectController?.SaveProjectSilently();
        }
        
        private void RemoveAtlItems(ProjectItem[] items)
        {
            // Every folder in the array is walked recursively, and loose files in the same
            // array are removed as well.
            var itemsToDelete = items.OfType<ProjectItemFile>().Where(IsItemSharedSource);

            foreach (var folderToDelete in items.OfType<ProjectItemFolder>())
            {
                RemoveAtlItems(folderToDelete.Members.ToArray());
            }

            itemsToDelete.ForEach(item =>
            {
                // The key is the extension-stripped name, matching the one used when adding.
                SharedItemsManager?.RemoveItem(Path.GetFileNameWithoutExtension(item.Name));
                SharedItemsManager?.RemoveAtlInfo(item);
            });
        }

        private async Task UpdateSharedItemsInfosAsync()
        {
            // Cloud deployments list files through the resource catalog context and others through
            // the project context; the updates themselves always use ProjectContext.
            var fileContext = JaldaLinContext.IsCloudDeployment ? JaldaLinContext.Client.ResourceCatalogContext : ProjectContext;

            var project = Project.Current;
            
            // Returns before taking the semaphore, so there is nothing to release.
            if (project is null || ProjectContext is null)
                return;
            
            await _semaphore.WaitAsync();
            
            System.Collections.Generic.Dictionary<string, Core.Files.FSItem> files;
            try
            {
                var directoryInfo = DirectoryInfoFactory.Create(project.Directory, fileContext);
                // Keyed by full path so that project.GetPath results can be matched directly; a
                // duplicate path makes ToDictionary throw, and the finally block still releases
                // the semaphore.
                files = directoryInfo.GetFiles("*.*", SearchOption.AllDirectories).ToDictionary(key => key.FullName, value => value);

                // Keeps files that are non-null, have a path, exist on disk and are shared
                // sources.
                var itemsWithSharedInfo = project.GetFileItems(Project.TopFolder, true).Where(item => FilterItems(item) && files.ContainsKey(project.GetPath(item))).ToList();
    
                if (itemsWithSharedInfo.Count != 0)
                {
                    // The first item is updated on this thread before the rest; its failure is
                    // logged and the others still run.
                    var memberToUpdateSharedInfo = itemsWithSharedInfo.First();
                    
                    try
                    {
                        memberToUpdateSharedInfo.UpdateSharedItemInfo(ProjectContext, files[project.GetPath(memberToUpdateSharedInfo)]);
                    }
                    catch (Exception e)
                    {
                        IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.Atl, e.Message, new TraceItem(e.Message, TraceSeverity.Error), TraceSeverity.Error);
                    }
                    
                    var restItems = itemsWithSharedInfo.Skip(1);
                    // Awaited inside the try, so the semaphore stays held until every item has
                    // been processed.
                    await Task.Run(() => Parallel.ForEach(restItems, UpdateSharedItemsInfo));
                }
            }
            finally
            {
                _semaphore.Release();
            }

            return;
            
            // Each item logs its own failure, so one bad file does not stop the parallel loop.
            void UpdateSharedItemsInfo(ProjectItemFile item)
            {
                try
                {
                    item.UpdateSharedItemInfo(ProjectContext, files[project.GetPath(item)]);
                }
                catch (Exception e)
                {
                    IdeManager.Instance.OutputWindow?.Add(Localizable.Strings.Atl, e.Message, new TraceItem(e.Message, TraceSeverity.Error), TraceSeverity.Error);
                }
            }

            // Null items, items without a path and items not found in the disk listing are dropped
            // before the file type is checked.
            bool FilterItems(ProjectItemFile pif)
            {
                if (pif is null)
                    return false;
                
                var filePath = project.GetPath(pif);
                if (string.IsNullOrEmpty(filePath))
                    return false;
                
                if (!files.ContainsKey(filePath))
                    return false;

                return filePath.GetFileType().IsSharedSource();
            }
        }
    }
}
