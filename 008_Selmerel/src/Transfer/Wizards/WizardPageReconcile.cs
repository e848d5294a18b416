/*
 * Wizard page for a reconcile transformation; its mergeEditorControl field holds a
 * ReconcileEditorControl docked over the page, which receives the current item data on each action
 * change.
 */
using Selmerel.TransferControls;
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Reconcile Transformation Properties", ImageName = "MapPage", Tooltip = "Reconcile Transformation Properties")]
    public class WizardPageReconcile : WizardPageBase
    {
        private ReconcileEditorControl mergeEditorControl;
        public WizardPageReconcile()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // Only DataflowItemDataWithLayout items reach the editor; others are ignored.
            var action = this.ItemData as DataflowItemDataWithLayout;
            if (action == null) return;
            mergeEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            mergeEditorControl = new ReconcileEditorControl();
            SuspendLayout();
            mergeEditorControl.BackColor = SystemColors.Window;
            mergeEditorControl.Dock = DockStyle.Fill;
            mergeEditorControl.Location = new Point(0, 0);
            mergeEditorControl.Name = "mergeEditorControl";
            mergeEditorControl.Size = new Size(529, 302);
            mergeEditorControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(mergeEditorControl);
            Name = "WizardPageMerge";
            ResumeLayout(false);
        }
    }
}
