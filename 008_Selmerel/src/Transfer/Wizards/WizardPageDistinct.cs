/*
 * Wizard page for a distinct transformation that fills itself with a
 * DistinctTransformationEditorControl and passes it the current item data whenever the action
 * changes.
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
    [PageProperties(Title = "Distinct Transformation Properties",ImageName = "MapPage", Tooltip = "Distinct Transformation Properties")]
    public class WizardPageDistinct : WizardPageBase
    {
        private DistinctTransformationEditorControl distinctEditorControl;
        public WizardPageDistinct()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // Item data that is not a DataflowItemDataWithLayout leaves the editor's previous
            // action in place.
            var distinctaction = ItemData as DataflowItemDataWithLayout;
            if (distinctaction == null) return;
            distinctEditorControl.Action = distinctaction;
        }


        /// <summary>
        /// Both navigation overrides just defer to the base page.
        /// </summary>
        public override bool CanMoveBack => base.CanMoveBack;



        public override bool CanMoveNext => base.CanMoveNext;

        private void InitializeComponent()
        {
            distinctEditorControl = new DistinctTransformationEditorControl();
            SuspendLayout();
            distinctEditorControl.BackColor = SystemColors.Window;
            distinctEditorControl.Dock = DockStyle.Fill;
            distinctEditorControl.Location = new Point(0, 0);
            distinctEditorControl.Name = "distinctEditorControl";
            distinctEditorControl.Size = new Size(529, 302);
            distinctEditorControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(distinctEditorControl);
            Name = "WizardPageDistinct";
            ResumeLayout(false);
        }
    }
}
