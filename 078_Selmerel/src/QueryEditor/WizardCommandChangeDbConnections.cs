/*
 * Opens the database connection map editor for the selected wizard setting and fills it with a
 * DatabaseInfoMapCollection refreshed from that setting. It then returns the wizard to its first
 * page.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Wizard command to change database connections.
	/// </summary>
	public class WizardCommandChangeDbConnections : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the WizardCommandChangeDbConnections class.
		/// </summary>
		public WizardCommandChangeDbConnections() : base()
		{
			Name = "WizardCommandChangeDbConnections";
            Descriptor = Localization.Localizable.Commands.WizardCommandChangeDbConnections;
            MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage(Localization.Localizable.Images.ChangeConnection16);
		}

		/// <summary>
		/// Performs the action.
		/// </summary>
		protected override void Perform()
        {
            var doc = (DocumentWindowTransfer)IdeManager.SelectedDocument;
            var setting = doc.Setting;
            // Without a setting there is nothing to map, so no dialog opens.
            if (setting == null)
                return;
            // Only TransferException is caught and shown; other exceptions propagate out of
            // Perform.
            try
            {
                var editor = new FormDbConnectionMapsEditor { WorkingObject = setting };
                var maps = new DatabaseInfoMapCollection();
                maps.Refresh(setting);
                editor.DbConnectionMaps = maps;
                editor.ShowDialog();
                // This runs whenever ShowDialog returns, whatever the dialog result, so the wizard
                // restarts at page 0 after any close.
                doc.Wizard.WizardControl.SelectedWizardPageIndex = 0;
            }
            catch (Selmerel.Transfer.TransferException ex)
            {
                InfoBox.ShowError(Form, ex);
            }
        }
    }
}
