/*
 * Moves the mapper's selected mapping set one step forward, and is enabled only while a later set
 * exists.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class MapperCommandNextMappingGroup : MapPropertiesCommandBase
	{
		public MapperCommandNextMappingGroup()
		{
			Descriptor = Localizable.Commands.MapperCommandNextMappingGroup;
			ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.right16);
		}

        public override bool Enabled
        {
			get
			{
				var setting = Setting;
				if (setting == null)
				{
					return false;
				}

				// With 3 sets, index 1 gives 2 < 3, so the command is enabled; index 2 gives 3 <
				// 3, so it is disabled.
				return setting.Mapper.SelectedMappingSetIndex + 1 < setting.Mapper.MappingSets.Count;
			}
        }

        protected override void Perform()
		{
			var setting = Setting;
			if (setting == null)
			{
				return;
			}

			// Repeats the Enabled bound so the index never moves past the last set, Count - 1.
			if (setting.Mapper.SelectedMappingSetIndex + 1 < setting.Mapper.MappingSets.Count)
			{
				setting.Mapper.SelectedMappingSetIndex = setting.Mapper.SelectedMappingSetIndex + 1;
			}
		}
	}
}
