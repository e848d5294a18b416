/*
 * Empties the field map list after a confirmation prompt, then raises the mapper-replaced
 * notification.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class CommandClearAllMaps : MapEditorCommandBase
	{
		public CommandClearAllMaps()
		{
			Descriptor = Localizable.Commands.CommandClearAllMaps;
			ToolbarImage = MenuImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.ClearMap16);
		}
		
		public override bool Enabled
		{
			get
			{
				// The null check comes first, so the count is never read on a missing set, and an
				// empty set also disables the command.
				return this.MapViewManager.CurrentMappingSet != null && this.MapViewManager.CurrentMappingSet.FieldMappers.Count > 0;
			}
		}


		protected override void Perform()
		{
			if (!IsConfirmed(Form, "This will remove all existing maps. Are you sure you want to continue?"))
				return;
			MapViewManager.Mapper.SelectedMappingSet.FieldMappers.Clear();
			this.MapViewManager.RaiseRecordMapperReplaced();
		}
	}
}
