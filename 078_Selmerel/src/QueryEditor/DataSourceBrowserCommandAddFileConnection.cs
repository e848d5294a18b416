/*
 * Creates a cloud file connection through a modal dialog and adds it to the data source browser.
 * Without a current project path it shows an error and stops.
 */
using System.Windows;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.QueryEditor
{
	internal class DataSourceBrowserCommandAddFileConnection : DbBrowserCommandBase
	{
		public DataSourceBrowserCommandAddFileConnection()
		{
			Descriptor          = Localizable.Commands.DbBrowserCommandAddCloudConnection;

			ImageSource image   = IconManager.GetImage(Localizable.Images.DataSourceBrowserIconAddFileConnection);
			MenuImage           = image;
			ToolbarImage        = image;
		}

		public override bool Enabled => true;

		protected override void Perform()
		{
			// The null-conditional chain also covers a missing IDE instance or controller, and any
			// null in it shows the same error.
			if (IdeManager.Instance?.ProjectController?.CurrentProjectPath == null)
			{
				InfoBoxWPF.ShowError(Localizable.Messages.ToCreateANewCloudConnectionAProjectShouldBeOpen.Text);
				return;
			}

			// The dialog receives the catalog context, a flag that is true outside cloud
			// deployments, and the names of the file connections already open in the browser.
			var form = new FormAddSharedActionCloudConnectionWPF(JaldaLinContext.Client.ResourceCatalogContext,
				!JaldaLinContext.IsCloudDeployment, true, DataSourceBrowserControl.CurrentlyOpenFileConnectionNames)
			{ 
				WindowStartupLocation = WindowStartupLocation.CenterOwner 
			};

			// Only an explicit true result adds the connection; a false or null result leaves the
			// browser unchanged.
			if (form.ShowDialog() == true)
				DataSourceBrowserControl.AddFileSource(form.Connection);
		}
	}
}
