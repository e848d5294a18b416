/*
 * Shows an FTP workflow item's download options in a property grid. RefreshView points the grid at
 * Action.DownloadOptions, so edits made in the grid change that object directly.
 */
using System.Windows.Forms;

using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
    public partial class FtpActionOptionsControl : FlowActionControlBase
    {
        public FtpActionOptionsControl()
        {
            InitializeComponent();
        }

        public WorkflowItemDataFtp Action
        {
            get { return base.Action as WorkflowItemDataFtp; }
            set { base.Action = value; }
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            propertyGridOptions.SelectedObject = Action.DownloadOptions;
        }
    }
}
