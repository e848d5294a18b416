/*
 * Compares the selected file in the source control explorer with the server, using the file's
 * server path. Folders and files without a local path are excluded, and version-control errors
 * show in an error box.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class SourceControlCompare : SourceControlCommandBase
	{
		public SourceControlCompare()
		{
			Descriptor = Localizable.Commands.SourceControlCompare;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.Diff16);
		}

		public override bool PopupEnabled
		{
			get
			{
				return base.PopupEnabled && CurrentItem.ItemType == ProjectItemType.File 
					&& !string.IsNullOrEmpty(CurrentItem.ItemLocalPath);
			}
		}

		protected override void Perform()
		{
			try
			{
				Provider.Compare(ExplorerControl.CurrentItem.ItemServerPath);
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
