/*
 * Checks in the item selected in the source control explorer, passing the explorer's current path
 * and an empty string. It then refreshes the explorer icons, and version-control errors are shown
 * in an error box.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class SourceControlCheckIn : SourceControlCommandBase
	{
		public SourceControlCheckIn()
		{
			Descriptor = Localizable.Commands.SourceControlCheckIn;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Checkin16);
		}

		public override bool PopupEnabled
		{
			get
			{
                // These null checks repeat the base rule and protect the property reads below.
                if (CurrentItem == null || Provider == null)
                {
                    return false;
                }

                // For folders, the entry shows whenever the item has a local path.
                if (CurrentItem.ItemType != ProjectItemType.File)
					return !string.IsNullOrEmpty(CurrentItem.ItemLocalPath); 
				
				// A file qualifies only when it is checked out itself.
				return CurrentItem.IsCheckedOut();
			}
		}
		
		protected override void Perform()
		{
			try
			{
				// The explorer's current path is passed here, not the item's server path.
				Provider.CheckIn(new string[]{ ExplorerControl.CurrentPath }, "");
				ExplorerControl.RefreshIcons();
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
