/*
 * Hosts the editor for a named schedule document, with ScheduleDocumentPersister doing the reading
 * and writing. Whenever the window's current instance changes, or the IDE selects a different
 * document, the instance is cast to NamedSchedule and handed to the one ScheduleEditorControl that
 * fills the window. Saving is gated by the schedule's own verification and a required description
 * before the base class writes anything.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class DocumentWindowScheduleFile : DocumentWindowPersistableBase, ISupportsVerify
    {
        /// <summary>
        /// Gives verification whatever the persister's CloneObject returns for the current
        /// instance, not the instance reference itself.
        /// </summary>
        public object VerifyObject => GetPersister().CloneObject(CurrentInstance);

        public DocumentWindowScheduleFile()
        {
            InitializeComponent();

            this.FileTypes = FileTypes.Sched;
            this.FileType = Localizable.Strings.ScheduleFile;
            this.CurrentInstanceChanged += this.DocumentWindowSchedule_CurrentInstanceChanged;
            // A static event subscription. It is removed again in Dispose, so IdeManager does not
            // keep this window referenced.
            IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
            this.MruTag = "&Schedule";
        }

        /// <summary>
        /// Runs for any document selection in the IDE, not only this window's, and re-pushes this
        /// window's instance into the editor; the explicit cast throws if CurrentInstance is set to
        /// something other than a NamedSchedule.
        /// </summary>
        private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            scheduleEditorControl.CurrentInstance = (Core.NamedSchedule)CurrentInstance;
        }

        private void DocumentWindowSchedule_CurrentInstanceChanged(object sender, EventArgs e)
        {
            scheduleEditorControl.CurrentInstance = (Core.NamedSchedule)CurrentInstance;
        }

        public override bool Save()
        {
            var vc = new VerificationContext();
            this.scheduleEditorControl.CurrentInstance.Schedule.Verify(vc);

            // Any verification message, or a null or empty description, blocks the save: the user
            // sees one generic error, false is returned and base.Save is never reached.
            if (vc.Messages.Count > 0 || string.IsNullOrEmpty(this.scheduleEditorControl.CurrentInstance.Description))
            {
                InfoBox.ShowError(Localizable.Messages.ScheduleVerificationErrorsFound.Text);
                return false;
            }
            return base.Save();
        }

        protected override IObjectPersister CreatePersister()
        {
            return new ScheduleDocumentPersister();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ScheduleEditorControl scheduleEditorControl;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IdeManager.Instance.SelectedDocumentChanged -= IdeManager_SelectedDocumentChanged;
            }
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
            this.scheduleEditorControl = new ScheduleEditorControl();
            SuspendLayout();
            // 
            // scheduleEditorControl
            // 
            this.scheduleEditorControl.Dock = DockStyle.Fill;
            this.scheduleEditorControl.Location = new System.Drawing.Point(0, 0);
            this.scheduleEditorControl.Name = "ctrlSyncMap";
            this.scheduleEditorControl.Size = new System.Drawing.Size(618, 459);
            this.scheduleEditorControl.TabIndex = 0;
            // 
            // DocumentWindowLoadSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.scheduleEditorControl);
            this.Name = "DocumentWindowLoadSettings";
            this.Size = new System.Drawing.Size(618, 459);
            ResumeLayout(false);
        }

        #endregion
    }
}
