/*
 * Wizard page for a tree node query transformation; the page fills itself with a
 * TreeNodeQueryEditorControl and passes it the current item.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Tree Node Query Transformation Properties", Tooltip = "Tree Node Query Transformation Properties")]
    public class WizardPageTreeNodeQuery : WizardPageBase
    {
        private TreeNodeQueryEditorControl treeFLWOREditorControl;

        public WizardPageTreeNodeQuery()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a DataflowItemDataWithLayout is passed on; any other item leaves the editor as it
        /// was.
        /// </summary>
        protected override void OnActionChanged()
        {
            DataflowItemDataWithLayout action = ItemData as DataflowItemDataWithLayout;
            if (action == null)
                return;
            treeFLWOREditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            this.treeFLWOREditorControl = new TreeNodeQueryEditorControl();
            this.SuspendLayout();
            // 
            // joinEditorControl
            // 
            this.treeFLWOREditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.treeFLWOREditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeFLWOREditorControl.Location = new System.Drawing.Point(0, 0);
            this.treeFLWOREditorControl.Name = "treeFLWOREditorControl";
            this.treeFLWOREditorControl.Size = new System.Drawing.Size(529, 302);
            this.treeFLWOREditorControl.TabIndex = 0;
            // 
            // WizardPageTreeFLWOR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.treeFLWOREditorControl);
            this.Name = "WizardPageTreeFLWOR";
            this.ResumeLayout(false);

        }
    }
}
