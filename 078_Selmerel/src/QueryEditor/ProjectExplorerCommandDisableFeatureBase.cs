/*
 * Provides the shared logic for project-explorer folder commands that change flow files in place.
 * It lists every non-directory file under the current item, loads each one as a flow document, and
 * passes each destination item of an item action to the subclass's OnItemAction. A document is
 * saved only if at least one such item was passed. All files are processed concurrently. The
 * subclass's SuccessMessage then appears as a toast, or the failing exception in an error box.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using sysIO = System.IO;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.QueryEditor
{
    internal abstract class ProjectExplorerCommandDisableFeatureBase : ProjectExplorerFolderCommandBase
    {
        protected abstract string SuccessMessage { get; }

        protected abstract void OnItemAction(DataflowItemDataDestination destinationItemData);

        /// <summary>
        /// The command stays disabled when the selected folder has no members, so the concurrent
        /// walk never starts on an empty folder.
        /// </summary>
        public override bool Enabled => base.Enabled && FolderContainItems();

        protected ProjectExplorerCommandDisableFeatureBase()
        {
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                await DisableFeatureForFolderItemsAsync();
                // Shown through the dispatcher because the continuation after the awaited
                // pool-thread work may not be on the UI thread.
                Application.Current.Dispatcher.Invoke(() => { ToastNotification.ShowSuccess(SuccessMessage); });
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() => { InfoBoxWPF.ShowError(ex); });
            }
        }

        private async Task DisableFeatureForFileAsync(string filePath)
        { 
            // A path that no longer exists is skipped without error, so one vanished file does not
            // fail the whole batch.
            if (!await FilePath.FileExistsAsync(filePath))
                return;

            // Loading runs on a pool thread so that many files can be parsed at the same time.
            var document = await Task.Run(() => FlowDocument.Load(filePath, Controller.GetProjectContext()));

            if (document == null || document.Actions.Count == 0)
                return;

            bool documentModified = false;


            foreach (var task in document.Actions.OfType<FlowDocumentItemAction>())
            {
                // Only item actions whose data is a destination are passed on. The flag is set
                // whether or not the subclass actually changed anything, so any such item causes a
                // save.
                if (task.ItemData is DataflowItemDataDestination itemData)
                {
                    OnItemAction(itemData);
                    documentModified = true;
                }
            }

            if (documentModified)
            {
                await SaveDocument(filePath, document);
            }
        }

        private async Task SaveDocument(string filePath, FlowDocument document)
        {
            if (CloudPath.IsCloudPath(filePath))
            {
                // Cloud files are first saved to a temp file with the same file name and then
                // uploaded into the original file's directory.
                string tempFile = FilePath.Combine(TempFileManager.TempDirectory, FilePath.GetFileName(filePath));
                try
                {
                    await Task.Run(() => document.Save(tempFile, Controller.GetProjectContext()));
                    await Task.Run(() => CloudPath.Upload(tempFile, FilePath.GetDirectoryName(filePath, true), FilePath.GetFileName(filePath), Controller.GetProjectContext()));
                }
                finally
                {
                    try
                    {
                        // The temp file is removed whether the save or upload succeeded. Delete
                        // errors are swallowed so they cannot replace the upload's exception.
                        sysIO.File.Delete(tempFile);
                    }
                    catch { }
                }
            }
            else
            {
                await Task.Run(() => document.Save(filePath, Controller.GetProjectContext()));
            }
        }

        private async Task DisableFeatureForFolderItemsAsync()
        {
            // Directory entries are dropped so that only files reach the loader.
            var filePaths = GetFilePaths(CurrentItem)
                .Where(filePath => filePath.GetFileType() != FileType.Directory)
                .ToList();

            // Select is lazy, so the per-file tasks start when WhenAll enumerates them. Any
            // failure surfaces from the await and reaches the catch in PerformAsync.
            var disableTasks = filePaths.Select(DisableFeatureForFileAsync);

            await Task.WhenAll(disableTasks);
        }

        private bool FolderContainItems()
        {
            return SelectedFolder.Members.Count > 0;
        }
    }
}
