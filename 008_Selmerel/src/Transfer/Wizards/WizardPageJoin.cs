/*
 * Wizard page for a relational join transformation; it docks a RelationalJoinEditorControl over
 * the page and hands it the current item data whenever the action changes.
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
    [PageProperties(Title = "Relational Join Transformation Properties",ImageName = "MapPage", Tooltip = "Relational Join Transformation Properties")]
    public class WizardPageJoin : WizardPageBase
    {
        private RelationalJoinEditorControl relationalJoinEditorControl;

        public WizardPageJoin()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // Item data of any other type, or null, is ignored, and the editor keeps its previous
            // action.
            var action = this.ItemData as DataflowItemDataWithLayout;
            if (action == null) return;
            relationalJoinEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            relationalJoinEditorControl = new RelationalJoinEditorControl();
            SuspendLayout();
            relationalJoinEditorControl.BackColor = SystemColors.Window;
            relationalJoinEditorControl.Dock = DockStyle.Fill;
            relationalJoinEditorControl.Location = new Point(0, 0);
            relationalJoinEditorControl.Name = "joinEditorControl";
            relationalJoinEditorControl.Size = new Size(529, 302);
            relationalJoinEditorControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(relationalJoinEditorControl);
            Name = "WizardPageJoin";
            ResumeLayout(false);
        }
    }
}
