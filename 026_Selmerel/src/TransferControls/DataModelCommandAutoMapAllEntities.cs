using System;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DataModelCommandAutoMapAllEntities : DataModelSyncMapCommandMapBase
	{
		public DataModelCommandAutoMapAllEntities()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandAutoMapAll;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Mapping);
		}

		protected override void Perform()
		{
			try
			{
				//checks if there is any pre-existing mapping
				//if yes, then warn the user that existing mapping might get overwritten if user moves further
				if (LoadSettingsBrowser.SyncSetting.Entities.Any(s => s.SourceEntity != null) && InfoBox.ShowYesNo(Localizable.Messages.AutoMap_DoYouWantToContinue.Text) == DialogResult.No)
				{
					return;
				}

				// Passing null maps every entity, as opposed to the name list used by the selected
				// variant.
				LoadSettingsBrowser.SyncSetting.AutoMapDataModel(null);
				RefreshMappingControl();
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}
		}
	}
}
