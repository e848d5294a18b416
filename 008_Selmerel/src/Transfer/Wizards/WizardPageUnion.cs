/*
 * Wizard pages for union and tree join transformations. Each page builds its own docked editor in
 * InitializeComponent. When the action changes, the page hands ItemData to that editor, provided
 * it is a DataflowItemDataWithLayout.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Union Transformation Properties", Tooltip = "Union Transformation Properties")]
    public class WizardPageUnion : WizardPageBase
    {
        private UnionEditorControl unionEditorControl;

        public WizardPageUnion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When the item is not a DataflowItemDataWithLayout, the method returns and the union
        /// editor keeps its previous Action.
        /// </summary>
        protected override void OnActionChanged()
        {
            DataflowItemDataWithLayout action = ItemData as DataflowItemDataWithLayout;
            if (action == null)
                return;
            unionEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            this.unionEditorControl = new Selmerel.TransferControls.UnionEditorControl();
            this.SuspendLayout();
            // 
            // joinEditorControl
            // 
            this.unionEditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.unionEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.unionEditorControl.Location = new System.Drawing.Point(0, 0);
            this.unionEditorControl.Name = "joinEditorControl";
            this.unionEditorControl.Size = new System.Drawing.Size(529, 302);
            this.unionEditorControl.TabIndex = 0;
            // 
            // WizardPageJoin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.unionEditorControl);
            this.Name = "WizardPageJoin";
            this.ResumeLayout(false);

        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Tree Join Transformation Properties", Tooltip = "Tree Join Transformation Properties")]
    public class WizardPageTreeJoin : WizardPageBase
    {
        private TreeJoinEditorControl treeJoinEditorControl;

        public WizardPageTreeJoin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This follows the same pattern as the union page: a matching item goes to the tree join
        /// editor, and anything else is ignored.
        /// </summary>
        protected override void OnActionChanged()
        {
            DataflowItemDataWithLayout action = ItemData as DataflowItemDataWithLayout;
            if (action == null)
                return;
            treeJoinEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            this.treeJoinEditorControl = new TreeJoinEditorControl();
            this.SuspendLayout();
            // 
            // joinEditorControl
            // 
            this.treeJoinEditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.treeJoinEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeJoinEditorControl.Location = new System.Drawing.Point(0, 0);
            this.treeJoinEditorControl.Name = "joinEditorControl";
            this.treeJoinEditorControl.Size = new System.Drawing.Size(529, 302);
            this.treeJoinEditorControl.TabIndex = 0;
            // 
            // WizardPageJoin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.treeJoinEditorControl);
            this.Name = "WizardPageJoin";
            this.ResumeLayout(false);

        }
    }
}
