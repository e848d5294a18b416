/*
 * Starts a session run from the selected session window through TransferStarter, using the file
 * name as the path or, for an unsaved document, the window text.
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
	/// Command to run a Session.
	/// </summary>
	public class SessionCommandExecute : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the SessionCommandExecute class.
		/// </summary>
		public SessionCommandExecute() : base()
		{
			Category = "Session";
			Name = "RunSession";
			Descriptor = Localization.Localizable.Commands.SessionCommandExecute;
            ToolbarImage = MenuImage = WindowsControls.IconManager.GetImage(Localization.Localizable.Images.Run16);
		}

		/// <summary>
		/// Gets a value indicating if the command is currently enabled.
		/// </summary>
		public override bool Enabled
		{
			get 
			{
				// Enabled tests for DocumentWindowWorkflow, whereas Perform acts only on
				// DocumentWindowSession; when the selected window is not a session, Perform
				// returns without doing anything.
				return (IdeManager.SelectedDocument is DocumentWindowWorkflow);
			}
		}

        protected override void Perform()
        {
            // Only TransferException is caught and shown with Form as owner; other exceptions
            // leave Perform.
            try
            {
                if (!(IdeManager.SelectedDocument is DocumentWindowSession))
                    return;
                var doc  = (DocumentWindowSession)IdeManager.SelectedDocument;
                var path = doc.FileName;
                if (String.IsNullOrEmpty(path))
                    path = doc.Text;
                TransferStarter.Start(doc.SessionDocument, path, IdeManager.Instance?.Form);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(Form, ex);
            }
        }
	}
}
