/*
 * Opens the file behind the selected data source node in the data viewer. It does nothing when no
 * path is selected or the project controller reports that the file does not exist.
 */
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public class DataSourceBrowserCommandEditSource : DbBrowserCommandBase
	{
		public DataSourceBrowserCommandEditSource()
		{
			Descriptor          = Localizable.Commands.AtlEditSource;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.DataprepEditParameter);
		}
		/// <summary>
		/// Always enabled; the selection and file checks happen in Perform instead.
		/// </summary>
		public override bool Enabled => true;

		protected override void Perform()
		{
			var path = DataSourceBrowserControl?.GetSelectedNode()?.FilePath;
			if (string.IsNullOrEmpty(path) || !IdeManager.Instance.ProjectController.FileExists(path))
				return;
			JaldaLinContext.Client.DataViewer.OpenFile(path);
		}

	}
}
