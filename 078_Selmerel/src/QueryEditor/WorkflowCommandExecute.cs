/*
 * Runs the selected workflow document asynchronously through TransferStarter.StartAsync, using its
 * file name as the path or, if the document is unsaved, the window text.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using DataTable = System.Data.DataTable;

namespace Selmerel.QueryEditor
{
    
	/// <summary>
	/// Command to run a Workflow.
	/// </summary>
	public class WorkflowCommandExecute : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the WorkflowCommandExecute class.
		/// </summary>
		public WorkflowCommandExecute() : base()
		{
			Category = "Workflow";
			Name = "RunWorkflow";
			Descriptor = Localization.Localizable.Commands.WorkflowCommandExecute;
            ToolbarImage = MenuImage = WindowsControls.IconManager.GetImage(Localization.Localizable.Images.Run16);
            // Marks the command as asynchronous, matching the PerformAsync override below instead
            // of a synchronous Perform.
            IsAsync = true;
		}

		/// <summary>
		/// Gets a value indicating if the command is currently enabled.
		/// </summary>
		public override bool Enabled
		{
			get 
			{
				return (IdeManager.SelectedDocument is DocumentWindowWorkflowBase);
			}
		}

        protected override async Task PerformAsync()
        {
            try
            {
                // Repeats the Enabled test so the cast below cannot fail; any other window makes
                // the command return silently.
                if (!(IdeManager.SelectedDocument is DocumentWindowWorkflowBase))
                    return;
                var doc  = (DocumentWindowWorkflowBase)IdeManager.SelectedDocument;
                var path = doc.FileName;
                if (String.IsNullOrEmpty(path))
                    path = doc.Text;

                // No job options are passed. Awaiting lets a TransferException from the started
                // task reach the catch, while other exceptions propagate.
                await TransferStarter.StartAsync(doc.WorkflowDocument, path, null, IdeManager.Instance?.Form);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(Form, ex);
            }
        }
	}
}
