/*
 * Document window that edits a DataModelSyncSetting in a docked SyncMapControl. CurrentInstance
 * and the control's SyncSettings are kept in step both ways: a new instance is pushed into the
 * control, and edits in the control are copied back into CurrentInstance. Any change of the IDE's
 * selected document pushes the instance again, with DoRefresh set first.
 */
using System;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public partial class DocumentWindowLoadSettings : DocumentWindowPersistableBase, ISupportsVerify
    {
       
        public DocumentWindowLoadSettings()
        {
            InitializeComponent();

            FileTypes = FileTypes.dls;
            FileType = Localizable.Strings.LoadSetting;

            CurrentInstanceChanged += DocumentWindowLoadSettings_CurrentInstanceChanged;
            syncMapControl.SyncSettingsModified += CtrlSyncMap_SyncSettingsModified;

            // This handler runs on every change of the selected document in the IDE, not only when
            // this window is involved.
            IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;

            MruTag = "&Load Setting";
        }

        private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            syncMapControl.DoRefresh = true;
            // CurrentInstance must be a DataModelSyncSetting, or this cast throws.
            syncMapControl.SyncSettings = (DataModelSyncSetting)CurrentInstance;
        }

        private void DocumentWindowLoadSettings_CurrentInstanceChanged(object sender, EventArgs e)
        {
            syncMapControl.SyncSettings = (DataModelSyncSetting)CurrentInstance;
        }

        private void CtrlSyncMap_SyncSettingsModified(object sender, EventArgs e)
        {
            // Besides taking the edited settings back, the control is given this window's file
            // Context.
            CurrentInstance = syncMapControl.SyncSettings;
            syncMapControl.FileContext = Context;
        }

        protected override IObjectPersister CreatePersister()
        {
            return new LoadSettingsDocumentPersister();
        }

        #region Verification
        /// <summary>
        /// Verification gets what the persister's CloneObject returns for CurrentInstance, not
        /// CurrentInstance itself.
        /// </summary>
        public object VerifyObject => GetPersister().CloneObject(CurrentInstance);
        #endregion
    }
}
