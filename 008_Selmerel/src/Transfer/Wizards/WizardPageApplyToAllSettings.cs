/*
 * Hosts a single ApplyToAllSettingsControl as a wizard page and hands it the current item's data
 * whenever the wizard changes the action being edited; the control itself does all the editing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Data Cleanse Transformation Properties",ImageName = "MapPage", Tooltip = "Data Cleanse Transformation Properties")]
    public class WizardPageApplyToAllSettings : WizardPageBase
    {
        private System.ComponentModel.IContainer components;
        private ApplyToAllSettingsControl applyToAllSettingsControl1;

        public WizardPageApplyToAllSettings()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only item data of type DataflowItemDataApplyToAll is passed on; any other type, or null,
        /// leaves the control holding whatever action it had before.
        /// </summary>
        protected override void OnActionChanged()
        {
            var ApplyToAllSettingsAction = ItemData as Dataflow.DataflowItemDataApplyToAll;
            if (ApplyToAllSettingsAction == null) return;
            applyToAllSettingsControl1.Action = ApplyToAllSettingsAction;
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
            applyToAllSettingsControl1 = new ApplyToAllSettingsControl();
            SuspendLayout();
            applyToAllSettingsControl1.AllowSkinning = true;
            applyToAllSettingsControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            applyToAllSettingsControl1.ApplyControlFormatting = false;
            applyToAllSettingsControl1.AutoSize = true;
            applyToAllSettingsControl1.BackColor = SystemColors.Window;
            applyToAllSettingsControl1.DesignerContext = null;
            applyToAllSettingsControl1.Location = new Point(0, 0);
            applyToAllSettingsControl1.Name = "applyToAllSettingsControl1";
            applyToAllSettingsControl1.Size = new Size(512, 614);
            applyToAllSettingsControl1.TabIndex = 0;
            applyToAllSettingsControl1.Title = null;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(applyToAllSettingsControl1);
            Name = "WizardPageApplyToAllSettings";
            Size = new Size(495, 302);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
