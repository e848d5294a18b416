/*
 * Fills the wizard page with one staging-table editor, and gives that editor the page's item data
 * whenever the action changes, but only if that data is a staging-table item.
 */
using System.Windows.Forms;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
        ImageName = "MapPage",
        Title = "Staging Table Properties",
        Tooltip = "Staging Table Properties")]
    public class WizardPageStagingTable : WizardPageBase
    {
        /// <summary>
        /// Created in InitializeComponent, so it is set once the constructor returns.
        /// </summary>
        private StagingTableEditorControl stagingTableEditorControl;

        public WizardPageStagingTable()
        {
            InitializeComponent();
        }

        protected override void OnActionChanged()
        {
            // A null item or any other item type fails the pattern match and leaves the editor's
            // current Action untouched.
            if (!(ItemData is DataflowItemDataStagingTable stagingTableDataItem))
            {
                return;
            }

            stagingTableEditorControl.Action = stagingTableDataItem;
        }

        /// <summary>
        /// Initializes the layout and properties of this control.
        /// </summary>
        private void InitializeComponent()
        {
            stagingTableEditorControl = new StagingTableEditorControl
                {BackColor = System.Drawing.SystemColors.Window, Dock = DockStyle.Fill, Location = new System.Drawing.Point(0, 0), Name = "joinEditorControl", Size = new System.Drawing.Size(529, 302), TabIndex = 0};
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(stagingTableEditorControl);
            Name = "WizardPageJoin";
            ResumeLayout(false);
        }
    }
}
