/*
 * Hosts a general-properties editor control that fills a wizard page. Whenever the action changes,
 * the page passes the control the entity table held in ItemData. The constructor builds the
 * control first, so OnActionChanged always has it to feed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [Selmerel.Core.PageProperties(ImageName = "DataModelPage", Title = "Data Model Entity General Properties", Tooltip = "Set general properties for data model entity")]
    public class WizardPageDataModelEntityGeneral : WizardPageBase
    {
        private System.ComponentModel.IContainer components;
        private DataModelEntityGeneralControl dataModelEntityGeneralControl;

        private DataModelItemDataEntityTable EntityItemData => ItemData as DataModelItemDataEntityTable;

        public WizardPageDataModelEntityGeneral()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // The pattern match fails for null and for any other item type, so the control keeps
            // whatever entity it last received.
            if (!(ItemData is DataModelItemDataEntityTable action))
                return;

            dataModelEntityGeneralControl.Action = action;
            var layoutFields = action.Layout.Fields;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            dataModelEntityGeneralControl = new DataModelEntityGeneralControl();
            SuspendLayout();
            dataModelEntityGeneralControl.AllowSkinning = true;
            dataModelEntityGeneralControl.BackColor = SystemColors.Window;
            dataModelEntityGeneralControl.DesignerContext = null;
            dataModelEntityGeneralControl.Dock = DockStyle.Fill;
            dataModelEntityGeneralControl.Location = new Point(0, 0);
            dataModelEntityGeneralControl.Name = "dataModelEntityGeneralControl";
            dataModelEntityGeneralControl.Size = new Size(529, 302);
            dataModelEntityGeneralControl.TabIndex = 0;
            dataModelEntityGeneralControl.Title = null;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataModelEntityGeneralControl);
            Name = "WizardPageDataModelEntityGeneral";
            ResumeLayout(false);
        }
    }
}
