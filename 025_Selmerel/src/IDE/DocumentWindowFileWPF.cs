/*
 * A dockable WPF document window bound to one file, supplying the open, save, save-as, auto-save
 * and close flow. Subclasses complete it by overriding ReadFromFile, ReadFromFileAsync and
 * WriteToFile, which report failure by default. Opening sets ChangingFile, which mirrors into the
 * parent window's IsLoading flag, reads the file, updates the MRU list and, on success, registers
 * the path with the IDE file monitor. The background path BeginOpenAsync returns at once and
 * finishes in EndOpenAsync, which LoadDataAsync posts back to the dispatcher through the stored
 * _LoadDelegate. Saving disables all file monitors around the write, raises Saving and Saved, and
 * records the saved directory as the next file-open default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Docking;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.IDE
{
    public class DocumentWindowFileWPF : DocumentWindowBaseWPF, IDocumentWindowFile, IDocumentWindowContentControl, ISupportsSave, ISupportsAutoSave
    {
        public FileType[] FileTypes { get; set; } = Array.Empty<FileType>();
        /// <summary>
        /// Fallback context for Save when Open was given none; the FileContext field below holds
        /// the context from the last open call and may be null.
        /// </summary>
        public IFileContext Context { get; set; } = JaldaLinContext.GLobalFileContext;
        /// <summary>
        /// Key under which the directory of the last saved file is stored, and which the cloud file
        /// browser reads as its default directory.
        /// </summary>
        public const string FileOpenDefaultTag = "_FileOpenDefaultTag";

        /// <summary>
        /// Set when the user cancels a background load, so that EndOpenAsync closes the holder
        /// instead of leaving an empty window.
        /// </summary>
        private bool _CancelLoad = false;
        private bool _ChangingFile;
        private string _FilePath;
        /// <summary>
        /// Completion callback for BeginOpenAsync, assigned EndOpenAsync before the load starts and
        /// posted to the dispatcher when it ends.
        /// </summary>
        private LoadObject _LoadDelegate;
        private IFileContext FileContext;

        public DocumentWindowFileWPF()
            : base(null)
        {
        }

        public DocumentWindowFileWPF(IDocumentWindow holder)
            : base(holder)
        {
        }

        public virtual string FilePath
        {
            get { return _FilePath; }
            // A non-empty path updates the tab text to the bare file name and the tooltip to the
            // full path, but only when Common.IsFilePathValid accepts it. A non-empty invalid path
            // is stored while Text stays as it was, and a null or empty path also sets Text to
            // that value.
            set
            {
                _FilePath = value;
                if (!string.IsNullOrEmpty(_FilePath))
                {
                    if (Common.IsFilePathValid(_FilePath))
                    {
                        Text = Selmerel.Core.FilePath.GetFileName(_FilePath);
                        ToolTipText = _FilePath;
                    }
                }
                else
                    Text = value;
            }
        }

        public string MruTag { get; set; }

        public bool ChangingFile
        {
            get { return _ChangingFile; }
            // Each change is pushed to the parent window's IsLoading, so the parent reports
            // loading during opens and saves alike.
            protected set
            {
                _ChangingFile = value;
                ParentDocumentWindow.IsLoading = value;
            }
        }

        protected bool LastLoadSuccessful { get; set; }

        public override bool CanCloseWindow
        {
            // Gives the window a chance to save before it closes and allows the close only if
            // nothing is left dirty; with the default IsDirty of false this always allows it.
            get
            {
                if (IsDirty)
                    Save();

                return !IsDirty;
            }
        }

        public virtual bool IsDirty => false;

        public bool AutoSave(string targetFile) => WriteToFile(targetFile);

        /// <summary>
        /// Restores from a recovery copy: the data is read from FileContainingData, but the window
        /// is bound to ActualFilePath unless the document had never been saved. In that case
        /// FilePath stays empty, so the next Save prompts for a location. A failed read closes the
        /// holder and returns false.
        /// </summary>
        public bool LoadAutoSaved(AutoSaveFileInfo info)
        {
            var loaded = ReadFromFile(info.FileContainingData);

            if (!loaded)
            {
                CloseHolder(); return loaded;
            }

            if (!info.WasNewFile)
                FilePath = info.ActualFilePath;

            // Runs after the FilePath setter so that the recovered suffix replaces the plain file
            // name that setter put into Text.
            Text = Selmerel.Core.FilePath.GetFileName(info.ActualFilePath) + Messages.Recovered.Text;

            return loaded;
        }

        public virtual bool CanSave => true;

        public virtual void NewObject()
        {
        }

        private void RegisterMonitor(string filePath)
        {
            IdeManager.Instance.FileMonitor.AddMonitor(filePath);
        }

        /// <summary>
        /// Synchronous open: exceptions from the reader are shown to the user and turned into
        /// false, and the finally block clears ChangingFile on every path.
        /// </summary>
        public virtual bool Open(string filePath, IFileContext context = null)
        {
            try
            {
                FileContext = context;
                ChangingFile = true;
                var result = ReadFromFile(filePath, context);
                FileName = FilePath;
                // A failed read removes the path from the MRU list, so an entry drops out once its
                // file can no longer be opened.
                ManageMru(filePath, result);

                if (result)
                {
                    RegisterMonitor(filePath);
                }

                return result;
            }
            catch (Exception exc)
            {
                InfoBoxWPF.ShowError(this, exc);
            }
            finally
            {
                ChangingFile = false;
            }

            return false;
        }
        
        /// <summary>
        /// Same sequence as Open but awaits ReadFromFileAsync, so ChangingFile stays true until the
        /// await completes.
        /// </summary>
        public virtual async Task<bool> OpenAsync(string filePath, IFileContext context = null)
        {
            try
            {
                FileContext = context;
                ChangingFile = true;
                var result = await ReadFromFileAsync(filePath, context);
                FileName = FilePath;
                ManageMru(filePath, result);

                if (result)
                {
                    RegisterMonitor(filePath);
                }

                return result;
            }
            catch (Exception exc)
            {
                InfoBoxWPF.ShowError(this, exc);
            }
            finally
            {
                ChangingFile = false;
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as the background load is scheduled, not when it succeeds;
        /// ChangingFile remains true until EndOpenAsync resets it on the UI thread.
        /// </summary>
        public virtual bool BeginOpenAsync(string filePath, IFileContext context = null)
        {
            try
            {
                FileContext = context;
                ChangingFile = true;
                // Must be assigned before the load starts, because LoadDataAsync posts this
                // delegate when it finishes.
                _LoadDelegate = EndOpenAsync;
                FileName = FilePath;
                AsyncHelpers.Start(() => LoadDataAsync(filePath, context),JaldaLinContext.MasterCancellationToken.Token);

                return true;
            }
            catch (Exception exc)
            {
                InfoBoxWPF.ShowError(this, exc);
            }

            return false;
        }

        /// <summary>
        /// Runs on the dispatcher thread after LoadDataAsync. A user cancellation closes the holder
        /// first, and LastLoadSuccessful decides whether the file is monitored and added to the MRU
        /// list.
        /// </summary>
        public virtual void EndOpenAsync(string filePath)
        {
            if (_CancelLoad)
                CloseHolder();

            ChangingFile = false;
            if (LastLoadSuccessful)
            {
                RegisterMonitor(filePath);
                ManageMru(filePath, true);
            }
        }

        /// <summary>
        /// Runs off the UI thread. Every outcome ends by posting EndOpenAsync to the dispatcher,
        /// except InvalidOperationException, which is swallowed without posting.
        /// UserCancelLoadException marks the load as cancelled rather than failed, so the window is
        /// closed; any other exception first refreshes an empty view and shows the error.
        /// </summary>
        protected virtual async Task LoadDataAsync(string filePath, IFileContext context = null)
        {
            try
            {
                LastLoadSuccessful = await ReadFromFileAsync(filePath, context);
                InvokeUIOperationsDelegate(filePath);
            }
            catch (InvalidOperationException)
            {
            }
            catch (UserCancelLoadException)
            {
                LastLoadSuccessful = false;
                _CancelLoad = true;
                InvokeUIOperationsDelegate(filePath);
            }
            catch (Exception ex)
            {
                LastLoadSuccessful = false;
                PerformEmptyDiagramRefresh();
                InfoBoxWPF.ShowError(ex);
                InvokeUIOperationsDelegate(filePath);
            }
        }

        public virtual void PerformEmptyDiagramRefresh() {}

        /// <summary>
        /// BeginInvoke queues the callback without waiting, so the background task finishes while
        /// the UI thread runs the callback later.
        /// </summary>
        protected void InvokeUIOperationsDelegate(string filePath)
        {
            Dispatcher.BeginInvoke(_LoadDelegate, filePath);
        }

        protected void ManageMru(string filePath, bool success)
        {
            if (success)
                AddToMruList(filePath);
            else
                RemoveFromMruList(filePath);
        }

        public virtual void PerformPostOpen()
        {
        }

        protected void AddToMruList(string filePath)
        {
            // Windows with an empty MruTag, such as the system-file windows, never enter the MRU
            // list.
            if (string.IsNullOrEmpty(MruTag))
                return;

            if (!Common.IsFilePathValid(filePath))
                return;

            var controller = JaldaLinContext.ProjectController;
            // The project path is attached only when the project controller reports that the file
            // exists in the current project, and Dp files without such a project are skipped
            // below. DbInfo is passed only when this window is a query editor.
            var projectPath = (controller != null && controller.FileExists(filePath)) 
                ? controller.CurrentProjectPath : null;

            if (projectPath is null && filePath.GetFileType() == Selmerel.Core.FileType.Dp)
            {
                // Do not manage MRU for dataprep files when not in a project
                return;
            }
 
            JaldaLinContext.Client
                .UserContext.AddMruInstance(MruTag, filePath, string.Empty, projectPath, (this as IQueryEditorWindow)?.DbInfo);
        }

        protected void RemoveFromMruList(string filePath)
        {
            if (string.IsNullOrEmpty(MruTag))
                return;

            JaldaLinContext.Client.UserContext.RemoveMruInstance(MruTag, filePath);
        }

        public event EventHandler Saving;
        protected virtual void OnSaving() { Saving?.Invoke(this, EventArgs.Empty); }

        public event EventHandler Saved;

        /// <summary>
        /// With no FilePath yet, the call goes to SaveAs with a sanitized form of the tab text as
        /// the suggested name. On that route SaveAs raises Saving and Saved as well, and this
        /// method's finally block still re-enables the monitors and reports OnSaved(false).
        /// </summary>
        public virtual bool Save()
        {
            bool success = false;
            try
            {
                ChangingFile = true;
                OnSaving();
                IdeManager.Instance.FileMonitor.DisableAll();

                if (string.IsNullOrEmpty(FilePath))
                    return SaveAs(GetValidText(Text));

                OnBeforeWriteToFile(FilePath);
                // Prefers the context the file was opened with and falls back to the Context
                // property.
                success = WriteToFile(FilePath, FileContext?? Context);

                if (success)
                {
                    AddToMruList(FilePath);
                    SetFilePathAndDefault();
                }

                return success;
            }
            catch (Exception exc)
            {
                InfoBoxWPF.ShowError(this, exc);
                return false;
            }
            finally
            {
                IdeManager.Instance.FileMonitor.EnableAll();
                OnSaved(success);
                ChangingFile = false;
            }
        }

        /// <summary>
        /// Called only after a successful write. SetNextTimeDefault stores the file's directory so
        /// the next file dialog starts there.
        /// </summary>
        private void SetFilePathAndDefault()
        {
            FileName = FilePath;
            ChangingFile = false;
            SetNextTimeDefault();
        }

        /// <summary>
        /// Strips the recovered marker and then every character other than letters, digits,
        /// underscore, hyphen and dot; for example, 'my report.v2*' becomes 'myreport.v2'.
        /// </summary>
        protected string GetValidText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            text = text.RemoveString(Messages.Recovered.Text, StringComparison.CurrentCulture);

            // Replaces unsupported characters in a file path with an empty string
            var modifiedFileName = Regex.Replace(text, "[^0-9a-zA-Z_\\-.]+", "");
            var asteriskIndex = modifiedFileName.LastIndexOf('*');

            // The last character is not an asterisk (*)
            if (asteriskIndex < 0 || asteriskIndex < modifiedFileName.Length - 1)
            {
                return modifiedFileName;
            }

            // Removes the trailing asterisk
            return modifiedFileName.Remove(asteriskIndex);
        }

        public virtual bool SaveAs()
        {
            // Suggests the current path, or the tab text when the document has never been saved.
            var filePath = string.IsNullOrEmpty(FilePath) ? Text : FilePath;

            return SaveAs(filePath);
        }

        public bool SaveAs(string filePath)
        {
            bool success = false;

            try
            {
                OnSaving();
                IdeManager.Instance.FileMonitor.DisableAll();

                // The dialog is seeded with the suggested path and filtered by FileTypes. An empty
                // result means the user cancelled, which returns false while the finally block
                // still re-enables the monitors and raises Saved.
                filePath = Selmerel.BaseControls.GetFilePathUIWPF.GetFilePath(Window.GetWindow(this), FileTypes, FileUsage.Write, filePath, false, null);

                if (string.IsNullOrEmpty(filePath))
                {
                    return false;
                }
                OnBeforeWriteToFile(FilePath);
                // Writes with no file context, unlike Save. The window adopts the new path only
                // after a successful write, so a failed Save As leaves it bound to its old file.
                success = WriteToFile(filePath, null);

                if (success)
                {
                    FilePath = filePath;
                    AddToMruList(FilePath);
                    FileName = FilePath;
                }

                return success;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
                return false;
            }
            finally
            {
                IdeManager.Instance.FileMonitor.EnableAll();
                OnSaved(success);
            }
        }
            
        /// <summary>
        /// Stops monitoring the file when the window closes; a window that never had a path
        /// registered nothing.
        /// </summary>
        public override void Closed()
        {
            if (string.IsNullOrWhiteSpace(FilePath)) return;
            IdeManager.Instance.FileMonitor.RemoveMonitor(FilePath);
        }

        /// <summary>
        /// The default readers and writer report failure, so a subclass must override them for open
        /// and save to succeed.
        /// </summary>
        protected virtual bool WriteToFile(string filePath, IFileContext context = null) => false;
        
        protected virtual bool ReadFromFile(string filePath, IFileContext context = null) => false;

        protected virtual async Task<bool> ReadFromFileAsync(string filePath, IFileContext context = null) => false;

        protected virtual void OnSaved(bool savedSuccessfully = true)
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Uses the directory of FileName rather than FilePath, so callers assign FileName first.
        /// </summary>
        protected void SetNextTimeDefault()
        {
            if (string.IsNullOrEmpty(FileName))
                return;

            string dir = Selmerel.Core.FilePath.GetDirectoryName(FileName, true);
            if (!string.IsNullOrEmpty(dir))
                DefaultManager.SetDefault(FileOpenDefaultTag, dir);
        }

        internal void CopyFullPath()
        {
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    System.Windows.Clipboard.SetText(FilePath);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }

        /// <summary>
        /// In a cloud deployment a read-mode file browser opened at FilePath is shown; otherwise
        /// the containing folder is opened through the IDE manager.
        /// </summary>
        internal async Task OpenContainingFolder()
        {
            if (JaldaLinContext.IsCloudDeployment)
            {
                await OpenContainingFolderInCloud();
            }
            else
            {
                IdeManager.Instance.OpenFolderInExplorer(FilePath, false);
            }
        }

        private async Task OpenContainingFolderInCloud()
        {
            var filePathOptions = new FileBrowserOptions
            {
                Context = JaldaLinContext.Client.ResourceCatalogContext,
                Usage = FileUsage.Read,
                IsDirectory = false,
                FileTypes = [Selmerel.Core.FileType.All],
                DirectoryDefaultTag = FileOpenDefaultTag,
                FilePath = FilePath
            };

            await Selmerel.BaseControls.GetFilePathUIWPF.FileBrowserInvoker.GetFilePathAsync(filePathOptions);
        }

        protected virtual void OnBeforeWriteToFile(string filePath)
        {
            
        }

        /// <summary>
        /// Its signature matches EndOpenAsync, so the dispatcher can invoke it with the file path
        /// as the single argument.
        /// </summary>
        private delegate void LoadObject(string filePath);
    }
}
