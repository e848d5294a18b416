/*
 * Undoes the pending change on the item selected in the source control explorer, using the item's
 * server path, then refreshes the explorer icons. Version-control errors show in an error box.
 */
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	internal class SourceCotrolUndoCheckOut : SourceControlCommandBase
	{
		public SourceCotrolUndoCheckOut()
		{
			Descriptor = Localizable.Commands.SourceControlUndoCheckOut;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Undo16_Image);
		}

		public override bool PopupEnabled
		{
			get
            {
                // These checks repeat the base null checks so the property reads below are
                // protected.
                if (CurrentItem == null || Provider == null)
                {
                    return false;
                }

                // For folders, the entry shows whenever the item has a server path.
                if (CurrentItem.ItemType != ProjectItemType.File)
					return !string.IsNullOrEmpty(CurrentItem.ItemServerPath); 
				
				// A file qualifies only when it is checked out itself.
				return CurrentItem.IsCheckedOut();
             }
		}

		protected override void Perform()
		{
			try
			{
				// Check-in and check-out pass the explorer's current path, but this passes the
				// item's server path.
				Provider.UndoPendingChange(new string[]{ ExplorerControl.CurrentItem.ItemServerPath }, true);
				
				ExplorerControl.RefreshIcons();
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
