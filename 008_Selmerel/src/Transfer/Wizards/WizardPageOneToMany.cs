/*
 * Wizard page for a normalize (one to many) transformation; it docks a OneToManyEditorControl over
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
    [PageProperties(Title = "Normalize (One to Many) Transformation Properties",ImageName = "MapPage", Tooltip = "Normalize (One to Many) Transformation Properties")]
    public class WizardPageOneToMany : WizardPageBase
    {
        private OneToManyEditorControl oneToManyEditorControl;

        public WizardPageOneToMany()
        {
            InitializeComponent();
        }
        
        protected override void OnActionChanged()
        {
            // Item data of any other type, or null, is ignored, and the editor keeps its previous
            // action.
            var action = this.ItemData as DataflowItemDataWithLayout;
            if (action == null) return;
            oneToManyEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            oneToManyEditorControl = new OneToManyEditorControl();
            SuspendLayout();
            oneToManyEditorControl.BackColor = SystemColors.Window;
            oneToManyEditorControl.Dock = DockStyle.Fill;
            oneToManyEditorControl.Location = new Point(0, 0);
            oneToManyEditorControl.Name = "joinEditorControl";
            oneToManyEditorControl.Size = new Size(529, 302);
            oneToManyEditorControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(oneToManyEditorControl);
            Name = "WizardPageManyToOne";
            ResumeLayout(false);
        }
    }
}
