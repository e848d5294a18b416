using System.Text;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Development command: resolves each shared connection of the open project through the
	/// project's shared items and lists which ones resolve to a connection.
	/// </summary>
	internal class TestSharedConnectionCatalog : DevCommandBase
	{
		public TestSharedConnectionCatalog()
		{
			Descriptor = new LocalizableCommand
			{
				MenuItemText = "Test Shared Connection Catalog",
			};

            ImageSource image = IconManager.MissingIconImage;
            MenuImage = image;
            ToolbarImage = image;
		}

		protected override void Perform()
		{
			try
			{
				// Without an open project there is no shared connection to test.
				var provider = JaldaLinContext.ProjectController?.GetSharedItemsProvider();
				if (provider == null)
					return;

				var report = new StringBuilder();
				foreach (var name in provider.SharedConnectionNames)
				{
					var dbInfo = provider.GetConnectionDbInfo(name);
					report.AppendLine(dbInfo == null ? $"{name}: not resolved" : $"{name}: {dbInfo.DataProvider}");
				}

				InfoBoxWPF.Show(report.ToString());
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
