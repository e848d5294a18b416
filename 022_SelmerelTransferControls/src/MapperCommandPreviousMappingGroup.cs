/*
 * Moves the mapper's selected mapping set one step back, and is enabled only while the selection
 * is past the first set.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class MapperCommandPreviousMappingGroup : MapPropertiesCommandBase
	{
		public MapperCommandPreviousMappingGroup()
		{
			Descriptor = Localizable.Commands.MapperCommandPreviousMappingGroup;
			ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.left16);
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

				return setting.Mapper.SelectedMappingSetIndex > 0;
			}
        }

        protected override void Perform()
		{
			var setting = Setting;
			if (setting == null)
			{
				return;
			}

			// Uses the same bound as Enabled, so the index stops at 0: from index 1 it becomes 0,
			// and the command then disables itself.
			if (setting.Mapper.SelectedMappingSetIndex > 0)
			{
				setting.Mapper.SelectedMappingSetIndex = setting.Mapper.SelectedMappingSetIndex - 1;
			}
		}
	}
}
