/*
 * Shows a table info editor control docked across the wizard page and passes it the entity table
 * from ItemData each time the action changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [Selmerel.Core.PageProperties(ImageName = "DataModelPage", Title = "Data Model Table Info Properties", Tooltip = "Set general properties for data model entity table info")]
    public class WizardPageDataModelTableInfo : WizardPageBase
    {
        private System.ComponentModel.IContainer components;
        private DataModelTableInfoControl dataModelTableInfoControl1;

        public WizardPageDataModelTableInfo()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // ItemData that isn't an entity table, null included, leaves the control's Action
            // untouched.
            if (!(ItemData is DataModelItemDataEntityTable action))
                return;

            dataModelTableInfoControl1.Action = action;
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose call with disposing
            // set to true, not on the finalizer path.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dataModelTableInfoControl1 = new DataModelTableInfoControl();
            SuspendLayout();
            dataModelTableInfoControl1.AllowSkinning = true;
            dataModelTableInfoControl1.BackColor = SystemColors.Window;
            dataModelTableInfoControl1.DesignerContext = null;
            dataModelTableInfoControl1.Dock = DockStyle.Fill;
            dataModelTableInfoControl1.Location = new Point(0, 0);
            dataModelTableInfoControl1.Name = "dataModelTableInfoControl1";
            dataModelTableInfoControl1.Padding = new Padding(10);
            dataModelTableInfoControl1.Size = new Size(529, 302);
            dataModelTableInfoControl1.TabIndex = 0;
            dataModelTableInfoControl1.Title = null;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataModelTableInfoControl1);
            Name = "WizardPageDataModelTableInfo";
            ResumeLayout(false);
        }
    }
}
