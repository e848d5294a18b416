/*
 * Sets up the start-job control to pick workflow or subflow files, with OverrideLocalRestriction
 * turned on for its file picker; everything else comes from StartJobControlBaseWPF.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.StartJobControl
{
	/// <summary>
	/// Interaction logic for StartWorkFlowJobWPF.xaml
	/// </summary>
	public partial class StartWorkFlowJobWPF : StartJobControlBaseWPF
	{
		#region Constructor

		public StartWorkFlowJobWPF()
		{
			InitializeComponent();
			filePathWithButtonFileLocation.OverrideLocalRestriction = true;
			filePathWithButtonFileLocation.FileTypes = new FileType[] { FileType.WorkflowFile, FileType.SubflowFile };
		}
		#endregion

	}
}
