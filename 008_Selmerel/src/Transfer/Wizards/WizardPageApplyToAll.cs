/*
 * Wizard page that shows an apply-to-all editor bound to the current layout-bearing item. The
 * constructor turns off the editor's return type, boolean mode, pushdown function combo and
 * runtime error display.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Apply To All Transformation Properties", Tooltip = "Apply To All Transformation Properties")]
    public class WizardPageApplyToAll : WizardPageBase
    {
        #region fields
        protected ApplyToAllControl EditorControl;
        #endregion

        #region CTOR
        public WizardPageApplyToAll()
        {
            InitializeComponent();

            // These settings must come after InitializeComponent, because that call is what
            // creates EditorControl.
            EditorControl.ReturnType = null;
            EditorControl.IsBoolean = false;
            EditorControl.ShowPushdownFunctionsCombo = false;
            EditorControl.ShowRuntimeError = false;
        }
        #endregion
        protected override void OnActionChanged()
        {
            // If the item is not a layout-bearing item, it is skipped and the editor keeps its
            // previous action.
            DataflowItemDataWithLayout item = ItemData as DataflowItemDataWithLayout;
            if (item == null)
                return;

            EditorControl.Action = item;
        }

        private void InitializeComponent()
        {
            this.EditorControl = new ApplyToAllControl();
            this.SuspendLayout();
            // 
            // filterEditorControl
            // 
            this.EditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.EditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EditorControl.Location = new System.Drawing.Point(0, 0);
            this.EditorControl.Name = "filterEditorControl";
            this.EditorControl.Size = new System.Drawing.Size(529, 302);
            this.EditorControl.TabIndex = 0;
            // 
            // WizardPageFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.EditorControl);
            this.Name = "WizardPageFilter";
            this.ResumeLayout(false);

        }
    }
}
