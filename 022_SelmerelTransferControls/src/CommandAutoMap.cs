/*
 * Builds field maps into the current mapping set with an AutoMapper that combines the sequential
 * and case-insensitive match flags. It asks for confirmation only when the set already holds maps,
 * then raises the mapper-replaced notification.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class CommandAutoMap : MapEditorCommandBase
	{
		public CommandAutoMap()
		{
			Name = "MapperCommandAutoMap";
			Descriptor = Localizable.Commands.CommandAutoMap;
			ToolbarImage = MenuImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.automap16);
		}

		protected override void Perform()
		{
			var mapper = this.MapViewManager.Mapper;
			
			// An empty set skips the prompt, and cancelling returns before Build so the existing
			// maps stay as they were.
			if (MapViewManager.CurrentMappingSet.FieldMappers.Count > 0)
				if (!IsConfirmed(Form, "This will replace all existing maps. Are you sure you want to continue?"))
					return;

			var automapper = new AutoMapper(AutoMapperMatchType.Sequential | AutoMapperMatchType.CaseInsensitiveMatch);
			automapper.Build(mapper, new ObjectPath(mapper.SourceLayout.Meta), new ObjectPath(mapper.DestinationLayout.Meta), this.MapViewManager.CurrentMappingSet);
			MapViewManager.RaiseRecordMapperReplaced();
		}
	}
}
