/*
 * Builds field maps into the current mapping set with an AutoMapper given no match flags, unlike
 * the auto-map command, which combines the sequential and case-insensitive flags. It prompts
 * before overwriting a non-empty set and raises the mapper-replaced notification after building.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class CommandAutoMapSequential : MapEditorCommandBase
	{
		public CommandAutoMapSequential()
		{
			Name = "MapperCommandAutoMapSequential";
			Descriptor = Localizable.Commands.CommandAutoMapSequential;
			ToolbarImage = MenuImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.AutoSequence16);
		}

		public override bool Enabled
		{
			get
			{
                // Disabled only for a TreeMapper; a null mapper is not a TreeMapper, so the
                // command then reads as enabled.
                return !(this.MapViewManager.Mapper is TreeMapper);
			}
		}

		protected override void Perform()
		{
			var mapper = MapViewManager.Mapper;

			if (MapViewManager.CurrentMappingSet.FieldMappers.Count > 0)
				if (!IsConfirmed(Form, "This will replace all existing maps. Are you sure you want to continue?"))
					return;

			var automapper = new AutoMapper(0);
			var source = new ObjectPath(mapper.SourceLayout.Meta);
			var destination = new ObjectPath(mapper.DestinationLayout.Meta);
			automapper.Build(mapper, source, destination, MapViewManager.CurrentMappingSet);
			MapViewManager.RaiseRecordMapperReplaced();
		}
	}
}
