/*
 * Wizard page for a denormalize (many to one) transformation; it docks a ManyToOneEditorControl
 * over the page and hands it the current item data whenever the action changes.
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
    [PageProperties(Title = "Denormalize (Many to One) Transformation Properties",ImageName = "MapPage", Tooltip = "Denormalize (Many to One) Transformation Properties")]
    public class WizardPageManyToOne : WizardPageBase
    {
        private ManyToOneEditorControl manyToOneEditorControl;

        public WizardPageManyToOne()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // Item data of any other type, or null, is ignored, and the editor keeps its previous
            // action.
            var action = this.ItemData as DataflowItemDataWithLayout;
            if (action == null) return;
            manyToOneEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            manyToOneEditorControl = new ManyToOneEditorControl();
            SuspendLayout();
            manyToOneEditorControl.BackColor = SystemColors.Window;
            manyToOneEditorControl.Dock = DockStyle.Fill;
            manyToOneEditorControl.Location = new Point(0, 0);
            manyToOneEditorControl.Name = "joinEditorControl";
            manyToOneEditorControl.Size = new Size(529, 302);
            manyToOneEditorControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(manyToOneEditorControl);
            Name = "WizardPageManyToOne";
            ResumeLayout(false);
        }
    }
}
