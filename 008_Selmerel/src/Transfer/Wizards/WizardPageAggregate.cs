/*
 * Wizard page that puts one aggregate transformation editor across the whole page. Whenever the
 * page's action changes, it passes the current item to that editor. Moving back and next is left
 * to the base page.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Aggregate Transformation Properties", Tooltip = "Aggregate Transformation Properties")]
    public class WizardPageAggregate : WizardPageBase
    {
        private AggregateTransformationEditorControl distinctEditorControl;

        public WizardPageAggregate()
        {
            InitializeComponent();
        }

        public override bool CanMoveBack
        {
            get { return base.CanMoveBack; }
        }

        public override bool CanMoveNext
        {
            get { return base.CanMoveNext; }
        }

        protected override void OnActionChanged()
        {
            // If the item is not a DataflowItemDataWithLayout, nothing happens and the editor
            // stays bound to its previous action.
            DataflowItemDataWithLayout item = ItemData as DataflowItemDataWithLayout;
            if (item == null)
                return;

            distinctEditorControl.Action = item;
        }
        private void InitializeComponent()
        {
            this.distinctEditorControl = new AggregateTransformationEditorControl();
            this.SuspendLayout();
            // 
            // distinctEditorControl
            // 
            this.distinctEditorControl.AllowSkinning = true;
            this.distinctEditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.distinctEditorControl.DesignerContext = null;
            this.distinctEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.distinctEditorControl.Location = new System.Drawing.Point(0, 0);
            this.distinctEditorControl.Name = "distinctEditorControl";
            this.distinctEditorControl.Size = new System.Drawing.Size(529, 364);
            this.distinctEditorControl.TabIndex = 0;
            this.distinctEditorControl.Title = null;
            // 
            // WizardPageAggregate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.distinctEditorControl);
            this.Name = "WizardPageAggregate";
            this.Size = new System.Drawing.Size(529, 364);
            this.ResumeLayout(false);

        }
    }
}
