/*
 * Checks out the item selected in the source control explorer by the explorer's current path, then
 * refreshes the explorer icons. Version-control errors go to an error box.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class SourceControlCheckOut : SourceControlCommandBase
	{
		public SourceControlCheckOut()
		{
			Descriptor = Localizable.Commands.SourceControlCheckOut;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.Checkout16);
		}

		public override bool PopupEnabled
		{
			get
			{
                // The base check guarantees a provider and a current item before either is read.
                if (!base.PopupEnabled)
                {
                    return false;
                }
                // A file qualifies when it is not yet checked out.
                if (CurrentItem.ItemType == ProjectItemType.File)
                {
                    return !CurrentItem.IsCheckedOut();
                }
                // A folder qualifies only when the explorer has a version-control folder, nothing
                // at or beneath that folder is checked out, and the item has a local path.
                return ExplorerControl.VcItemFolder != null 
                    && !ExplorerControl.VcItemFolder.IsThisOrDescendentCheckedOut
                    && !string.IsNullOrEmpty(CurrentItem.ItemLocalPath);
            }
		}

		protected override void Perform()
		{
			try
			{
				Provider.CheckOut(new string[]{ ExplorerControl.CurrentPath }, true);
				ExplorerControl.RefreshIcons();
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
