/*
 * Runs the dataflow in the selected dataflow window by handing its document to TransferStarter.
 * The command is enabled only while a dataflow or R dataflow window is selected and finished
 * loading, and a server is reachable through either a current server URI or an embedded server.
 * Perform takes the document, resolves a display path and starts the transfer, showing any
 * exception in an error box.
 */
using System;
using System.Data;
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
	/// Command to run a Dataflow.
	/// </summary>
	public class DataflowCommandExecute : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the DataflowCommandExecute class.
		/// </summary>
		public DataflowCommandExecute() : base()
		{
			Category = "Dataflow";
			Name = "RunDataflow";
			Descriptor = Localization.Localizable.Commands.DataflowCommandExecute;
            ToolbarImage = MenuImage = WindowsControls.IconManager.GetImage(Localization.Localizable.Images.Run16);
		}

		/// <summary>
		/// Gets a value indicating if the command is currently enabled.
		/// </summary>
		public override bool Enabled => (IdeManager.SelectedDocument is DocumentWindowDataflow || IdeManager.SelectedDocument is DocumentWindowRDataflow) &&
                                        !IdeManager.SelectedDocument.IsLoading &&
                                        (!String.IsNullOrEmpty(JaldaLinContext.Servers.CurrentServerUri) ||
                                         JaldaLinContext.Servers.Embedded is { });

        protected override void Perform()
        {
            try
            {
                // The cast relies on Enabled admitting only dataflow windows; any other window
                // type would throw here and land in the catch below.
                var doc        = (DocumentWindowDataflowBase)IdeManager.SelectedDocument;
                var path       = doc.FileName;
                if (String.IsNullOrEmpty(path))
                    path = doc.Text;

                TransferStarter.Start(doc.DataflowDocument, path, owner:IdeManager.Instance?.Form);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(Form, ex);
            }
        }
    }
}
