/*
 * A dialog whose body panel is filled by a single sync map control, with the control's sync
 * settings passed straight through a property so callers can assign and read them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FormDataModelSyncMap : OKCancelDialogForm
    {
        private IContainer components;
        private SyncMapControl syncMapControl1;

        /// <summary>
        /// Hidden from the designer's property grid.
        /// </summary>
        [Browsable(false)]
        public DataModelSyncSetting DataModelSyncSettings
        {
            get { return syncMapControl1.SyncSettings; }
            set
            {
                // Null is ignored and the control keeps its current settings, but the getter can
                // still return the null assigned during initialization.
                if (value == null) return;
                syncMapControl1.SyncSettings = value;
            }
        }

        public FormDataModelSyncMap()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates components, so it can be null here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            syncMapControl1 = new SyncMapControl();
            panelBody.SuspendLayout();
            SuspendLayout();
            // 
            // panelBody
            // 
            panelBody.Controls.Add(syncMapControl1);
            panelBody.Size = new Size(944, 479);
            // 
            // syncMapControl1
            // 
            syncMapControl1.AllowSkinning = true;
            syncMapControl1.BackColor = SystemColors.Window;
            syncMapControl1.Dock = DockStyle.Fill;
            syncMapControl1.Location = new Point(0, 0);
            syncMapControl1.Name = "syncMapControl1";
            syncMapControl1.Size = new Size(944, 479);
            syncMapControl1.SyncSettings = null;
            syncMapControl1.TabIndex = 0;
            // 
            // FormDataModelSyncMap
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(944, 502);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Name = "FormDataModelSyncMap";
            ShowCancel = true;
            helpProvider.SetShowHelp(this, true);
            Text = "Data Load Settings";
            panelBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
