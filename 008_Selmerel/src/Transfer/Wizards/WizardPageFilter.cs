/*
 * Wizard page for a filter transformation: it docks a FilterControl over the whole page, sets two
 * of its options once in the constructor and passes it the current item data on each action
 * change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Filter Transformation Properties", ImageName="MapPage", Tooltip = "Filter Transformation Properties")]
    public class WizardPageFilter : WizardPageBase
    {
        protected FilterControl filterEditorControl;

        public WizardPageFilter()
        {
            InitializeComponent();
            // These options are applied after InitializeComponent because the control only exists
            // from that point.
            filterEditorControl.ShowRuntimeError = false;
            filterEditorControl.ShowPushdownFunctionsCombo = true;
        }

        protected override void OnActionChanged()
        {
            var action = this.ItemData as DataflowItemDataWithLayout;
            if (action == null) return;
            filterEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            filterEditorControl = new FilterControl();
            SuspendLayout();
            filterEditorControl.BackColor = SystemColors.Window;
            filterEditorControl.Dock = DockStyle.Fill;
            filterEditorControl.Location = new Point(0, 0);
            filterEditorControl.Name = "filterEditorControl";
            filterEditorControl.Size = new Size(529, 302);
            filterEditorControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(filterEditorControl);
            Name = "WizardPageFilter";
            ResumeLayout(false);
        }
    }
}
