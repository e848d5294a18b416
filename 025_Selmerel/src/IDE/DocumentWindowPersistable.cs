/*
 * Document windows whose content is an IPersistable object read from and written to XML by an
 * IObjectPersister that subclasses supply through CreatePersister. GetPersister builds a fresh
 * persister on each call and points its archive path at the current project. ReadFromFile checks
 * version compatibility, clears that archive path for files the project does not list, loads the
 * instance and clears its dirty flag. Dirty state is always queried from the persister, and
 * closing a dirty window asks whether to save, discard or cancel. DocumentWindowPersistable adds
 * nothing to its base.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public class DocumentWindowPersistable : DocumentWindowPersistableBase
    {

    }

    public class DocumentWindowPersistableBase : DocumentWindowFile, ISupportsSaveAs, ISupportsSave
    {
        private IPersistable _CurrentInstance;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IPersistable CurrentInstance
        {
            get { return _CurrentInstance; }
            // Assigning the same instance does nothing. Otherwise the old instance is disposed if
            // it is disposable, so no caller may keep using it, and CurrentInstanceChanged is
            // raised.
            set
            {
                if (_CurrentInstance == value)
                    return;

                if (_CurrentInstance is IDisposable)
                    ((IDisposable)_CurrentInstance).Dispose();
                _CurrentInstance = value;
                RaiseCurrentInstanceChangedEvent();
            }
        }

        /// <summary>
        /// When set, CanCloseWindow allows closing without prompting or saving.
        /// </summary>
        public bool IsDeleting { get; set; }

        public event EventHandler<EventArgs> CurrentInstanceChanged;
        private void RaiseCurrentInstanceChangedEvent()
        {
            if (CurrentInstanceChanged != null)
                CurrentInstanceChanged(this, EventArgs.Empty);
        }


        public override bool CanCloseWindow
        {
            // Cancel keeps the window open. No clears the dirty flag, which discards the changes,
            // and allows closing. Yes allows closing only if Save succeeds. The third button is
            // the default.
            get
            {
                if (IsDeleting)
                {
                    return true;
                }
              
                
                if (IsDirty && !IsDeleting)
                {
                    string question = string.Format(Localizable.Messages.DoYouWantToSaveChangesToP0.Text, Text);
                    DialogResult result = InfoBox.ShowYesNoWithCancel(FindForm(), question, MessageBoxDefaultButton.Button3);
                    if (result == DialogResult.Cancel)
                        return false;
                    if (result == DialogResult.No)
                    {
                        GetPersister().ResetDirtyFlag(CurrentInstance);
                        return true;
                    }
                    else
                        return Save();
                }
                else
                    return !IsDirty;
            }
        }

        public override bool IsDirty
        {
            // Asks the persister on every read; with no instance the window is never dirty.
            get
            {
                if (CurrentInstance != null)
                {
                    return GetPersister().CheckIfDirty(CurrentInstance);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The dirty flag is cleared only after a successful save, so a cancelled dialog or a
        /// failed write keeps the changes marked.
        /// </summary>
        public override bool SaveAs()
        {
            var result = base.SaveAs();
            if (result && (CurrentInstance != null))
            {
                GetPersister().ResetDirtyFlag(CurrentInstance);
            }

            return result;
        }

        public override bool Save()
        {
            bool result = base.Save();
            if (result && (CurrentInstance != null))
            {
                GetPersister().ResetDirtyFlag(CurrentInstance);
            }
            return result;
        }

        /// <summary>
        /// Each call creates a new persister. CreatePersister returns null here, so a subclass that
        /// does not override it fails when ArchivePath is set.
        /// </summary>
        protected IObjectPersister GetPersister()
        {
            var result = CreatePersister();
            result.ArchivePath = JaldaLinContext.ProjectController?.CurrentProjectPath;
            return result;
        }

        protected virtual IObjectPersister CreatePersister()
        {
            return null;
        }

        /// <summary>
        /// The version check runs first and may throw before anything is loaded. A file counts as
        /// part of the project only if a project file with the same extension has an exactly equal
        /// UncPath. This method always returns true, and load failures surface as exceptions.
        /// </summary>
        protected override bool ReadFromFile(string filePath, IFileContext context = null)
        {
            var persister = this.GetPersister();
            this.CheckVersion(persister, filePath);

            if (filePath != null)
            {
                var projectResourcePaths = IdeManager.Instance.ProjectController?.FindFilesForExtension(Selmerel.Core.FilePath.GetExtension(filePath));

                var findOutOfProject = true;
                if (projectResourcePaths != null)
                {
                    foreach (var projectResourcePath in projectResourcePaths)
                    {
                        if (projectResourcePath.UncPath == filePath)
                        {
                            findOutOfProject = false;
                            break;
                        }
                    }
                }

                if (findOutOfProject)
                {
                    // Setting archive Path to null will ensure the correct xsd is loaded. This is usefull in cases where a resource is out of project or actual file is required to be loaded.
                    // This will eventually result in shared path finding to fail.
                    persister.ArchivePath = null;
                }
            }
            
            this.CurrentInstance = persister.LoadXmlFromFile(filePath, context);
            CurrentInstance.Name = filePath;
            persister.ResetDirtyFlag(CurrentInstance);
            return true;
        }

        /// <summary>
        /// Persisters that do not support versioning skip the check. An incompatible file throws. A
        /// "maybe" result asks the user, and any answer other than Yes throws
        /// UserCancelLoadException, which the asynchronous load treats as a cancel and closes the
        /// window.
        /// </summary>
        private void CheckVersion(IObjectPersister persister, string filePath)
        {
            var verPersister = persister as ISupportVersioning;
            if (verPersister == null) return;

            var status = verPersister.GetCompatibility(filePath);
            if (status == Compatibility.Incompatiable)
            {
                throw new ApplicationException(Localizable.Messages.ThisDocumentIsIncompatibleWithThisVersionOfTheSoftware.Text);
            }
            
            if (status == Compatibility.Maybe)
            {
                var confirm = InfoBox.ShowYesNo(Localizable.Messages.ThisdocumentwascreatedwithamorerecentversionoftheproductItmaynotloadcorrectlyProceed.Text);
                if (confirm != DialogResult.Yes)
                {
                    throw new UserCancelLoadException(Localizable.Messages.DocumentLoadingCancelledByUser.Text);
                }
            }
        }

        /// <summary>
        /// Returns false with no instance; otherwise persister exceptions propagate to the error
        /// handling in Save or SaveAs.
        /// </summary>
        protected override bool WriteToFile(string filePath, IFileContext context = null)
        {
            if (CurrentInstance == null)
            {
                return false;
            }
            this.GetPersister().SaveXmlToFile(CurrentInstance, filePath, context);
            return true;
        }
    }
}
