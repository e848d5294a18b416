/*
 * Puts a dimension table info editor on a wizard page and forwards the entity table from ItemData
 * to it whenever the action changes. The page and the control share the same 529 by 365 size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [Selmerel.Core.PageProperties(ImageName = "DataModelPage", Title = "Dimension Table Info", Tooltip = "Edit the dimension table info")]
    public class WizardPageDimensionTableInfo : WizardPageBase
    {
        private System.ComponentModel.IContainer components;
        private DimensionTableInfoEditorControl dimensionTableInfoEditorControl1;

        public WizardPageDimensionTableInfo()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            if (!(ItemData is DataModelItemDataEntityTable action))
                return;

            dimensionTableInfoEditorControl1.Action = action;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Must run before OnActionChanged, which dereferences the control field; the constructor
        /// calls it first to ensure this.
        /// </summary>
        private void InitializeComponent()
        {
            dimensionTableInfoEditorControl1 = new DimensionTableInfoEditorControl();
            SuspendLayout();
            dimensionTableInfoEditorControl1.AllowSkinning = true;
            dimensionTableInfoEditorControl1.BackColor = SystemColors.Window;
            dimensionTableInfoEditorControl1.DesignerContext = null;
            dimensionTableInfoEditorControl1.Dock = DockStyle.Fill;
            dimensionTableInfoEditorControl1.Location = new Point(0, 0);
            dimensionTableInfoEditorControl1.Name = "dimensionTableInfoEditorControl1";
            dimensionTableInfoEditorControl1.Size = new Size(529, 365);
            dimensionTableInfoEditorControl1.TabIndex = 0;
            dimensionTableInfoEditorControl1.Title = null;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dimensionTableInfoEditorControl1);
            Name = "WizardPageDimensionTableInfo";
            Size = new Size(529, 365);
            ResumeLayout(false);
        }
    }
}
