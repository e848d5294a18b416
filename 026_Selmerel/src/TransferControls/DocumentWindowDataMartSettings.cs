/*
 * Document window that shows data mart settings in a DataMartSettingsControl that fills the
 * window. It sets the file types and the recent-files tag, and it supplies
 * DataMartSettingsDocumentPersister for loading and saving. Whenever CurrentInstance changes, that
 * instance is passed to the control, so the control always edits the settings object held by the
 * window.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using QuaneniaSoftware.UIStudio;
using Selmerel.IDE;
using Selmerel.Transfer;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDataMartSettings : DocumentWindowPersistableBase
    {
        private IContainer components;
        private DataMartSettingsControl ctrlDataMart;

        public DocumentWindowDataMartSettings()
        {
            InitializeComponent();
            FileTypes = FileTypes.DatamartSettings;
            FileType = Strings.DataMartSettings;
            CurrentInstanceChanged += DocumentWindowDataMartSettings_CurrentInstanceChanged;
            MruTag = "&Data Mart";
        }

        void DocumentWindowDataMartSettings_CurrentInstanceChanged(object sender, EventArgs e)
        {
            // The cast throws if CurrentInstance is anything other than DataMartSettings.
            ctrlDataMart.DataMartSettings = (DataMartSettings)CurrentInstance;
        }
        protected override IObjectPersister CreatePersister()
        {
            return new DataMartSettingsDocumentPersister();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ctrlDataMart = new DataMartSettingsControl();
            SuspendLayout();
            // 
            // ctrlDataMart
            // 
            ctrlDataMart.Dock = DockStyle.Fill;
            ctrlDataMart.Location = new Point(0, 0);
            ctrlDataMart.Name = "ctrlDataMart";
            ctrlDataMart.Size = new Size(618, 459);
            ctrlDataMart.TabIndex = 0;
            // 
            // DocumentWindowDataMartSettings
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ctrlDataMart);
            Name = "DocumentWindowDataMartSettings";
            Size = new Size(618, 459);
            ResumeLayout(false);
        }
    }
}
