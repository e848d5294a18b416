/*
 * Reloads the source control explorer tree and then its icons. Version-control errors from either
 * step show in an error box. The entry follows the base rule: a provider and a selected item must
 * exist.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class SourceControlRefresh : SourceControlCommandBase
	{
		public SourceControlRefresh()
		{
			Descriptor = Localizable.Commands.SourceControlRefresh;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.Refresh16);
		}

		protected override void Perform()
		{
			try
			{
				ExplorerControl.RefreshTree();
				ExplorerControl.RefreshIcons();
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
