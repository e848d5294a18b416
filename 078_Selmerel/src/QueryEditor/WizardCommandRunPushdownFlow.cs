using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Wizard command to run a dataflow with pushdown.
	/// </summary>
	public class WizardCommandRunPushdownFlow : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the WizardCommandRunPushdownFlow class.
		/// </summary>
		public WizardCommandRunPushdownFlow() : base()
		{
			// Same Enabled rule as DataflowCommandExecute; only the start call differs.
			Name = "RunFlowPushDown";
            Descriptor = Localization.Localizable.Commands.WizardCommandRunFlowWithPushDown;
            MenuImage = ToolbarImage = IconManager.GetImage(Localization.Localizable.Images.RunPushdown16);
		}

		/// <summary>
		/// Returns a flag indicating if this type of Wizard can be run.
		/// </summary>
		public override bool Enabled => (IdeManager.SelectedDocument is DocumentWindowDataflow || IdeManager.SelectedDocument is DocumentWindowRDataflow) &&
                                        !IdeManager.SelectedDocument.IsLoading &&
                                        (!String.IsNullOrEmpty(JaldaLinContext.Servers.CurrentServerUri) ||
                                         JaldaLinContext.Servers.Embedded is { });

        /// <summary>
		/// Performs the action.
		/// </summary>
		protected override void Perform()
        {
            try
            {
                // The cast is valid because both enabled document types are handled through the
                // dataflow base type here.
                var doc        = (DocumentWindowDataflowBase)IdeManager.SelectedDocument;
                var path       = doc.FileName;
                // An unsaved document has no file name, so its window title is used as the job
                // path.
                if (String.IsNullOrEmpty(path))
                    path = doc.Text;

                TransferStarter.StartPushDown(doc.DataflowDocument, path, IdeManager.Instance?.Form);
            }
            catch (Exception ex)
            {
                // Every exception, not just transfer errors, is shown in a dialog.
                InfoBox.ShowError(Form, ex);
            }
        }
    }
}
