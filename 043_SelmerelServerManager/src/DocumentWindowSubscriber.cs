/*
 * Document window that opens, edits, saves, verifies and deploys an event subscriber document.
 * Opening loads the XML file into CurrentInstance through the persister that CreatePersister
 * supplies. A change of CurrentInstance refreshes the SubscriberEditor with the typed Subscriber.
 * Saving first lets the editor write its parameters and then defers to the base save. Verification
 * works from the persister, and deployment works from the file path.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DocumentWindowSubscriber : DocumentWindowPersistableBase, ISupportsVerify, ISupportsDeploy
    {
        #region Properties

        public SubscriberDocument Subscriber
        {
            // Yields null when CurrentInstance is not a SubscriberDocument, and the editor then
            // receives null.
            get { return CurrentInstance as SubscriberDocument; }
            set { CurrentInstance = value; }
        }

        #endregion

        #region Initialize

        public DocumentWindowSubscriber()
        {
            InitializeComponent();

            FileType = DocDesc.Subscriber.DocWinStr;
            Text = DocDesc.Subscriber.Description;
            MruTag = "Event Subscriber";
            CurrentInstanceChanged += this.DocumentWindowSubscriber_CurrentInstanceChanged;
        }

        private void DocumentWindowSubscriber_CurrentInstanceChanged(object sender, EventArgs e)
        {
            RefreshView();
        }

        #endregion

        #region DocumentWindowPersistableBase Implementation

        /// <summary>
        /// A missing file and a CPException both show an error, drop the path from the MRU list and
        /// return false; any other exception passes to the caller.
        /// </summary>
        public override bool Open(string filePath, IFileContext context = null)
        {
            try
            {
                // Check if file exists
                if (!Selmerel.Core.FilePath.FileExists(filePath, null))
                {
                    InfoBox.ShowError(this, string.Format(Messages.FileP0DoesNotExist.Text, filePath));
                    RemoveFromMruList(filePath);
                    return false;
                }

                // Load subscriber document
                CurrentInstance = GetPersister().LoadXmlFromFile(filePath);

                // Update document title
                Text = FilePath;

                // Update MRU
                AddToMruList(filePath);

                // Update file name
                FileName = FilePath;

                // Update IDE
                IdeManager.FileMonitor.AddMonitor(filePath);

                // The title and file name come from the FilePath property, not the filePath
                // argument, and the path is also added to the MRU list and to the IDE file
                // monitor.
                return true;
            }
            catch (CPException e)
            {
                RemoveFromMruList(filePath);
                InfoBox.ShowError(this, e);
                return false;
            }
        }

        protected override IObjectPersister CreatePersister()
        {
            return new SubscriberDocumentPersister();
        }

        private void RefreshView()
        {
            eventSubscriberEditorControl.CurrentInstance = Subscriber;
        }

        public override bool Save()
        {
            // Runs before base.Save, so parameter values held in the editor are part of what the
            // base writes.
            eventSubscriberEditorControl.SaveParameters();
            return base.Save();
        }

        #endregion

        #region ISupportsVerify Implementation

        /// <summary>
        /// Builds the object to verify with the persister's CloneObject for the current Subscriber.
        /// </summary>
        public object VerifyObject => GetPersister().CloneObject(Subscriber);

        #endregion

        #region ISupportsDeploy Implementation

        public void Deploy()
        {
            try
            {
                // Deploys by path, so it works from the file at FilePath; only a TransferException
                // is shown in an error box, and other exceptions propagate.
                SubscriberDocumentPersister.Deploy(FilePath);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.eventSubscriberEditorControl = new Selmerel.ServerManager.SubscriberEditor();
            this.SuspendLayout();
            // 
            // serverEventListControl
            // 
            this.eventSubscriberEditorControl.AllowSkinning = true;
            this.eventSubscriberEditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.eventSubscriberEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eventSubscriberEditorControl.Location = new System.Drawing.Point(0, 38);
            this.eventSubscriberEditorControl.Name = "serverEventListControl";
            this.eventSubscriberEditorControl.Size = new System.Drawing.Size(726, 396);
            this.eventSubscriberEditorControl.TabIndex = 0;
            // 
            // DocumentWindowServerEvents
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.eventSubscriberEditorControl);
            this.Name = "DocumentWindowServerEvents";
            this.Size = new System.Drawing.Size(726, 518);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;

        internal SubscriberEditor eventSubscriberEditorControl;
    }
}
