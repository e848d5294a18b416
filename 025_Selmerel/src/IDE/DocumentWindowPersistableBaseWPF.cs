/*
 * Binds a file window to one persistable object: reading parses the file into CurrentInstance
 * through an object persister, and writing serializes CurrentInstance back. The persister comes
 * from the overridable CreatePersister, and GetPersister builds a fresh one on every call, stamped
 * with the current user and project archive. Dirty state lives in the persister. It is reset after
 * a load, after a successful save or save-as, and when the user declines to save on close. Before
 * reading, a versioning persister can reject the file or ask the user whether to continue, and a
 * refusal surfaces as UserCancelLoadException.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public class DocumentWindowPersistableBaseWPF :
        DocumentWindowFileWPF, IDocumentWindowPersistableBase, IDocumentWindowFile, IDocumentWindowContentControl, ISupportsSaveAs, ISupportsSave, ISupportsFlowToolbox
    {
        public DocumentWindowPersistableBaseWPF()
            : base(null)
        {
        }

        public DocumentWindowPersistableBaseWPF(IDocumentWindow holder)
            : base(holder)
        {
        }

        private IPersistable _CurrentInstance;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IPersistable CurrentInstance
        {
            get => _CurrentInstance;
            // Replacing the instance disposes the previous one when it is disposable, so nothing
            // may keep using the old object afterwards. Assigning the same reference does nothing
            // and raises no event.
            set
            {
                if (_CurrentInstance == value)
                    return;
                
                (_CurrentInstance as IDisposable)?.Dispose();
                _CurrentInstance = value;
                RaiseCurrentInstanceChangedEvent();
            }
        }

        public bool IsDeleting { get; set; }

        public override bool CanCloseWindow
        {
            // Deletion skips the prompt. Otherwise a dirty document asks Yes, No or Cancel. Cancel
            // keeps the window open. No clears the dirty flag, so the discarded changes are not
            // reported again, and allows the close. Yes closes only if Save succeeds.
            get
            {
                if (IsDeleting) // if the file is being deleted then CanCloseWindow doesn't need to ask about the 'save/don't save'
                    return true;

                if (IsDirty && !IsDeleting)
                {
                    string s = string.Format(Messages.DoYouWantToSaveChangesToP0.Text, Text);
                    var result = InfoBoxWPF.ShowYesNoWithCancel(Window.GetWindow(this), s, MessageBoxResult.Cancel);

                    if (result == MessageBoxResult.Cancel)
                        return false;
                    
                    if (result == MessageBoxResult.No)
                    {
                        GetPersister()
                            .ResetDirtyFlag(CurrentInstance);
                        return true;
                    }
                    else
                        return Save();
                }
                else
                    return !IsDirty;
            }
        }

        /// <summary>
        /// Also false when no instance is loaded, so an empty window never prompts.
        /// </summary>
        public override bool IsDirty => CurrentInstance is not null && GetPersister().CheckIfDirty(CurrentInstance);

        /// <summary>
        /// Unlike Save, this sends no modification notice to the project.
        /// </summary>
        public override bool SaveAs()
        {
            var result = base.SaveAs();

            if (result && CurrentInstance is not null)
                GetPersister().ResetDirtyFlag(CurrentInstance);

            return result;
        }

        public bool SupportsToolbox => CurrentInstance is ISupportsToolbox;

        /// <summary>
        /// After a successful write the dirty flag is cleared, and the project controller, when
        /// there is one, is told the file changed.
        /// </summary>
        public override bool Save()
        {
            var result = base.Save();

            if (result && CurrentInstance is not null)
            {
                GetPersister().ResetDirtyFlag(CurrentInstance);
                
                var projectController = IdeManager.Instance.ProjectController;
                if (projectController is null)
                    return result;

                projectController.FileModified(FilePath);
            }
            return result;
        }

        /// <summary>
        /// Returns null when CreatePersister is not overridden, so a subclass must override it for
        /// loading, dirty checks and the close prompt to work.
        /// </summary>
        protected IObjectPersister GetPersister()
        {
            IObjectPersister persister = CreatePersister();

            if (persister != null)
            {
                persister.UserInfo = JaldaLinContext.Client.UserContext.ToUserInfo();
                persister.ArchivePath = JaldaLinContext.Client.ProjectController?.CurrentProjectPath;
                persister.Archive = JaldaLinContext.Client.ProjectController?.GetArchive();
            }
            
            return persister;
        }

        protected virtual IObjectPersister CreatePersister()
        {
            return null;
        }

        public event EventHandler<EventArgs> CurrentInstanceChanged;

        private void RaiseCurrentInstanceChangedEvent()
        {
            CurrentInstanceChanged?.Invoke(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Returns true whenever it completes. Any failure, including a rejected version or a user
        /// cancellation, surfaces as an exception for Open or LoadDataAsync to handle.
        /// </summary>
        protected override bool ReadFromFile(string filePath, IFileContext context = null)
        {
            IObjectPersister persister = GetPersister();
            CheckVersion(persister, filePath);

            // For OOTO packages, user selects a new file when attempting to edit a package item. In this case, 
            // the loader code below tries to load package as if it is in the archive, opening the file in read-only mode.
            // To avoid this, we check if the selected file is in the archive using the file extension, if the extension
            // is not present in the archive, the file is not in the archive, so we set the archive path to null. 
            if (filePath is not null)
            {
                var fileExt = Selmerel.Core.FilePath.GetExtension(filePath);
                // The ArchivePath set by GetPersister is kept only when a project file with the
                // same extension has a UncPath exactly equal to filePath. In every other case,
                // including when no project is open, it is cleared before loading.
                var filesInProj = IdeManager.Instance.ProjectController?.FindFilesForExtension(fileExt);
                var isInArchive = true;

                if (filesInProj is not null)
                    foreach (var fileInProj in filesInProj)
                    {
                        if (fileInProj.UncPath == filePath)
                        {
                            isInArchive = false;
                            break;
                        }
                    }

                if (isInArchive)
                    persister.ArchivePath = null;
            }
            

            CurrentInstance = persister.LoadXmlFromFile(filePath, context);

            OnAfter_LoadCurrentInstance(filePath);

            // Resetting here marks the freshly loaded object as clean, so opening never leaves the
            // window dirty.
            persister.ResetDirtyFlag(CurrentInstance);
            
            return true;
        }

        /// <summary>
        /// Mirrors ReadFromFile step for step but awaits the persister's asynchronous loader.
        /// </summary>
        protected override async Task<bool> ReadFromFileAsync(string filePath, IFileContext context = null)
        {
            var persister = GetPersister();
            CheckVersion(persister, filePath);

            // For OOTO packages, user selects a new file when attempting to edit a package item. In this case, 
            // the loader code below tries to load package as if it is in the archive, opening the file in read-only mode.
            // To avoid this, we check if the selected file is in the archive using the file extension, if the extension
            // is not present in the archive, the file is not in the archive, so we set the archive path to null. 
            if (filePath is not null)
            {
                var fileExt = Selmerel.Core.FilePath.GetExtension(filePath);
                var filesInProj = IdeManager.Instance.ProjectController?.FindFilesForExtension(fileExt);
                var isInArchive = true;

                if (filesInProj is not null)
                    foreach (var fileInProj in filesInProj)
                    {
                        if (fileInProj.UncPath == filePath)
                        {
                            isInArchive = false;
                            break;
                        }
                    }

                if (isInArchive)
                    persister.ArchivePath = null;
            }

            CurrentInstance = await persister.LoadXmlFromFileAsync(filePath, context);

            OnAfter_LoadCurrentInstance(filePath);

            persister.ResetDirtyFlag(CurrentInstance);

            return true;
        }
        
        /// <summary>
        /// Stamps the loaded object with its source path; OnBeforeWriteToFile does the same before
        /// each write.
        /// </summary>
        protected virtual void OnAfter_LoadCurrentInstance(string filePath)
        {
            CurrentInstance.Name = filePath;
        }

        /// <summary>
        /// Only persisters that implement ISupportVersioning are checked. Incompatible aborts the
        /// load with an error. Maybe asks the user, and any answer but Yes throws
        /// UserCancelLoadException, which LoadDataAsync turns into closing the window.
        /// </summary>
        private void CheckVersion(IObjectPersister persister, string filePath)
        {
            if (persister is not ISupportVersioning supportsVersioning)
            {
                return;
            }

            var version = supportsVersioning.GetCompatibility(filePath);

            if (version == Compatibility.Incompatiable)
            {
                throw new ApplicationException(Messages.ThisDocumentIsIncompatibleWithThisVersionOfTheSoftware.Text);
            }

            if (version == Compatibility.Maybe)
            {
                DisplayErrorOnUiThread(() => DisplayErrorMessage(filePath));
            }
        }

        private void DisplayErrorOnUiThread(Action action)
        {
            var form = IdeManager.Instance.Form;

            InvokeOnControl(action);
        }

        /// <summary>
        /// The prompt can be reached from a background load. Off the UI thread it runs
        /// synchronously through Dispatcher.Invoke, which holds the load until the user answers.
        /// </summary>
        private void InvokeOnControl(Action action)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(action);
                return;
            }

            action.Invoke();
        }

        private void DisplayErrorMessage(string filepath)
        {
            var fileName = TryGetFileName(filepath);
            string messagetext = Messages.ThisdocumentwascreatedwithamorerecentversionoftheproductItmaynotloadcorrectlyProceed.Text;
            var dr = InfoBoxWPF.ShowYesNoWithCaption(
                   messagetext, 
                   fileName);
            if (dr != MessageBoxResult.Yes)
            {
                throw new UserCancelLoadException(Messages.DocumentLoadingCancelledByUser.Text);
            }
        }

        /// <summary>
        /// Takes the text after the last backslash as the caption; for example, a path ending in
        /// \reports\q1.xyz gives q1.xyz, and a path without backslashes is returned whole.
        /// </summary>
        private static string TryGetFileName(string filepath)
        {
            var splittedPath = filepath.Split("\\");

            return !splittedPath.Any() ? string.Empty : splittedPath[^1];
        }

        /// <summary>
        /// Returns false without writing when there is no instance or no persister. Exceptions from
        /// the persister propagate to Save or SaveAs, which show them.
        /// </summary>
        protected override bool WriteToFile(string filePath, IFileContext context = null)
        {
            if (CurrentInstance == null)
                return false;

            var persister = GetPersister();

            if (persister == null)
                return false;

            persister.SaveXmlToFile(CurrentInstance, filePath, context);
            
            return true;
        }

        protected override void OnBeforeWriteToFile(string filePath)
        {
            CurrentInstance.Name = filePath;
        }
    }

    /// <summary>
    /// Signals that the user declined to load a document, which lets LoadDataAsync tell a
    /// cancellation apart from a real failure.
    /// </summary>
    public class UserCancelLoadException: ApplicationException
    {
        public UserCancelLoadException() { }
        public UserCancelLoadException(string message) : base(message) { }
        public UserCancelLoadException(string message, Exception innerException) : base(message, innerException) { }
    }
}
