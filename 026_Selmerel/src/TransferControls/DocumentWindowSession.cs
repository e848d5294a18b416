/*
 * Document window for session files, the window type DocumentTemplateSession names;
 * SessionPersister handles its persistence and the designer adds no child controls. Beyond the
 * base window it exposes the loaded instance as a Session and binds one extra command for running
 * the session.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
    public class DocumentWindowSession : DocumentWindowPersistableBase, ISupportsVerify
    {
        public DocumentWindowSession()
        {
            InitializeComponent();
            this.FileType = Localizable.DocDesc.Session.DocWinStr;
            this.FileTypes = FileTypes.Session;
            this.MruTag = "Session";
            Image = IconManager.MissingIconImage;
        }

        /// <summary>
        /// Null when nothing is loaded or the current instance is not a Session, because it uses an
        /// as-cast.
        /// </summary>
        public Session SessionDocument => CurrentInstance as Session;

        /// <summary>
        /// Always null, so this window supplies no object for verification.
        /// </summary>
        public object VerifyObject => null;

        protected override IObjectPersister CreatePersister()
        {
            return new SessionPersister();
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();
            // Bound after the base commands are in place; Session.RunSession is the same command
            // name that AddDataflowCommands in SessionToolbarBuilder adds as a link.
            this.AttachCommand("Wizard.RunSetting", "Session.RunSession");
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
