/*
 * Wizard page for a sort transformation: it builds a sort editor that fills the page.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using System;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Sort Transformation Properties", Tooltip = "Sort Transformation Properties")]
    public class WizardPageSort : WizardPageBase
    {
        private SortEditorControl sortEditorControl;

        public WizardPageSort()
        {
            InitializeComponent();
        }
               
        /// <summary>
        /// The editor receives the item only when it is a DataflowItemDataWithLayout; otherwise the
        /// editor keeps its previous Action.
        /// </summary>
        protected override void OnActionChanged()
        {
            DataflowItemDataWithLayout action = ItemData as DataflowItemDataWithLayout;
            if (action == null)
                return;
            sortEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            this.sortEditorControl = new Selmerel.TransferControls.SortEditorControl();
            this.SuspendLayout();
            // 
            // sortEditorControl
            // 
            this.sortEditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.sortEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sortEditorControl.Location = new System.Drawing.Point(0, 0);
            this.sortEditorControl.Name = "sortEditorControl";
            this.sortEditorControl.Size = new System.Drawing.Size(529, 302);
            this.sortEditorControl.TabIndex = 0;
            // 
            // WizardPageSort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.sortEditorControl);
            this.Name = "WizardPageSort";
            this.ResumeLayout(false);

        }
    }
}
