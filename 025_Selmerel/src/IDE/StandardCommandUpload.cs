/*
 * Uploads local files chosen by the user to cloud storage, into a DefaultUploads folder under the
 * shared "CloudStorage" connection. Perform collects the files and hands them to RunUpload, which
 * the folder subclass also uses. RunUpload shows a cancellable progress window, uploads the items
 * one by one on worker threads, then opens the data source browser at the target folder. On
 * failure it reports the error in a message box, through the ShowError callback and, when
 * available, in the output window's Upload category. The progress window and output window are
 * kept in fields, so each call replaces or reuses the state left by the previous one.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Authentication;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public class StandardCommandUpload : StandardCommand
    {
        private IOutputWindow _OutputWindow;
        private FormShowProgressTextWPF ProgressForm = null;
        public Action<Exception> ShowError { get; set; }

        public Action<string> ShowSuccess { get; set; }

        public StandardCommandUpload()
        {
            Category = "File";
            Name = "Upload";
            // Ctrl+U is added here; StandardCommandUploadFolder clears it because this constructor
            // runs before its own.
            ShortcutKeys.Add(AKeys.Control | AKeys.U);
            Descriptor = Localizable.Commands.FilePathBrowserControlUploadFiles;
            MenuImage = ToolbarImage = GetImage(Localizable.Images.UploadOnCloud);
        }

        /// <summary>
        /// Shown only in cloud deployments; Enabled is always true, so visibility is the only gate.
        /// </summary>
        public override bool Visible => JaldaLinContext.IsCloudDeployment;

        public override bool Enabled => true;

        /// <summary>
        /// Because this is async void, nothing may escape. RunUpload handles every exception itself
        /// except AuthenticationException, which it rethrows and which is caught below.
        /// </summary>
        protected override async void Perform()
        {
            // Open window for user to select file

            string[]? filesToUpload = GetLocalFiles("Upload Files", new[] { FileType.All }, FileUsage.Read, String.Empty, multiSelect:true, null, "Select Files");
            
            // A cancelled dialog or an empty selection returns before any window is opened.
            if (filesToUpload == null || filesToUpload.Length == 0)
                return;

            // Deferred query; the foreach in RunUpload enumerates it once.
            var itemsToUpload = filesToUpload.Select(file => new FSItem { FullName = file, IsDirectory = false });
            try
            {
                await RunUpload(itemsToUpload);
            }
            catch (AuthenticationException)
            {
                // Already shown to the user by RunUpload.
            }
        }

        
        protected async Task RunUpload(IEnumerable<FSItem> itemsToUpload)
        {
            // The target folder is resolved before the progress window opens, so a
            // missing-connection message appears first.
            string defaultDirectory = GetDefaultUploadDirectory();

            // The same source goes to the progress window and to every upload call, so cancelling
            // from the window ends the current upload and the remaining items.
            var cts = new CancellationTokenSource();
            try
            {
                // show upload progress window 
                ShowProgressWindow(cts);

                var cloudFileManager = new CloudFileManager();
                
                foreach (var itemToUpload in itemsToUpload)
                {
                    // Each item starts with a 50 ms pause and a cancellation check, so a cancel
                    // stops the loop before the next item begins.
                    await Task.Delay(50);
                    cts.Token.ThrowIfCancellationRequested();

                    // For example, C:\data\sales.csv becomes <default>/sales.csv; for a folder,
                    // the last path segment is used.
                    var destination = $"{defaultDirectory}/{Path.GetFileName(itemToUpload.FullName)}";
                    if (itemToUpload.IsDirectory)
                    {
                        // The folder callback reports progress already as a percentage, so it is
                        // shown directly in the progress window's text.
                        await Task.Run(() => cloudFileManager.UploadFolder(itemToUpload.FullName, destination, progress =>
                        {
                            ProgressForm.SetLoadingText(String.Format(Localizable.Strings.UploadProgressMessage, progress));
                        }, cts.Token)); 
                    }
                    else
                    {
                        // The file size is read before uploading so that byte progress from the
                        // callback can be scaled to a percentage.
                        long size = new FileInfo(itemToUpload.FullName).Length;

                        await Task.Run(() => cloudFileManager.UploadFile(itemToUpload.FullName, destination, prog =>
                        {
                            int progress = (int)(prog /size  * 100);
                            ProgressForm.SetLoadingText(String.Format(Localizable.Strings.UploadProgressMessage, progress));
                        }, cts.Token));
                    }
                }

                // The progress window is closed before the browser is focused and success is
                // reported.
                HideProgressWindow();
                
                //highlight the catalog explorer item
                SelectDefaultDirectory(defaultDirectory);

                ShowSuccess?.Invoke("Upload Successful!");
            }
            catch (Exception ex)
            {
                HideProgressWindow();

                string text = Localizable.Strings.UploadFailedMessage;

                // A cancellation is reported with its own message and does not reset the output
                // window; any other failure switches the output window to Upload and clears it
                // first.
                if (ex is TaskCanceledException or OperationCanceledException)
                    text = Localizable.Strings.UploadCancelledMessage;
                else
                    InitializeOutPutWindow();

                ShowError?.Invoke(ex);
                // _OutputWindow is only set by InitializeOutPutWindow, so after a cancellation the
                // log is written only if an earlier failure set the field.
                if (_OutputWindow != null)
                    AddErrorLogToOutputWindow(ex);
                
                // An authentication failure is shown as itself and rethrown, which lets callers
                // stop; StandardCommandUploadFolder skips its remaining folders.
                if (ex is AuthenticationException)
                {
                    text = ex.GetDetailsDeep();
                    InfoBoxWPF.ShowError(ex);
                    throw;
                }

                // The localized message becomes the shown text, with the original exception kept
                // as the inner exception.
                InfoBoxWPF.ShowError(new Exception(text, ex));
            }
        }

        /// <summary>
        /// Finds the file connection named "CloudStorage" and builds its DefaultUploads path. When
        /// none is found, an error box is shown, except on MonolithServer, and a path is still
        /// returned with nothing in place of the name.
        /// </summary>
        public static string GetDefaultUploadDirectory()
        {
            var info = JaldaLinContext.Client.ResourceCatalogContext.FileConnectionInfos.Values.FirstOrDefault(
                fileInfo => fileInfo.sharedConnectionName == "CloudStorage");

            if (info == null || string.IsNullOrWhiteSpace(info.sharedConnectionName))
            {
                if(JaldaLinContext.ProductType != ProductType.MonolithServer)
                    InfoBoxWPF.ShowError("Cloud storage connection not found");
            }

            return $"{UriPath.STR_Prot_Cp}{info?.sharedConnectionName}\\DefaultUploads";
        }

        private void SelectDefaultDirectory(string directory)
        {
            // The data source browser is activated before its inner control is fetched; if the
            // control does not support data browsing, nothing is selected.
            IdeManager.Instance.ActivateDockableWindow("DataSourceBrowser", false);

            var dataBrowser = IdeManager.Instance.GetDockableWindowInnerControl("DataSourceBrowser") as ISupportsDataBrowsing;
            dataBrowser?.BrowseCloudFile(directory);
        }

        private void ShowProgressWindow(CancellationTokenSource cancellationToken)
        {
            // Any progress window still open from an earlier run is closed first, so only one is
            // tracked.
            HideProgressWindow();
            ProgressForm = new FormShowProgressTextWPF(cancellationToken);
            ProgressForm.Show();
        }

        private void HideProgressWindow()
        {
            // Does nothing when no window was created or it has already been closed, for example
            // by the user.
            if (ProgressForm == null || ProgressForm.IsClosed)
                return;

            ProgressForm.Close();
        }

        private void InitializeOutPutWindow()
        {
            // Clearing the Upload category means the log shows only the latest failure.
            _OutputWindow = IdeManager.Instance.OutputWindow;

            var category = Localizable.Strings.Upload;
            _OutputWindow?.ChangeOutputType(category);
            _OutputWindow?.Clear(category);
        }

        private void AddErrorLogToOutputWindow(Exception ex)
        {
            // Requires _OutputWindow to be non-null; RunUpload checks it before calling.
            _OutputWindow.MakeActive(Localizable.Strings.Upload);
            var traceItem = new TraceItem
            {
                Message = ex.GetDetailsDeep(),
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            };

            _OutputWindow.Add(Localizable.Strings.Upload, ex.GetDetailsDeep(), traceItem, TraceSeverity.Error);
        }
    }
}
