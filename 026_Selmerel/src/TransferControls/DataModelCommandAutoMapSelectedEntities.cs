using System;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class DataModelCommandAutoMapSelectedEntities : DataModelSyncMapCommandMapBase
	{
		public DataModelCommandAutoMapSelectedEntities()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandAutoMapSelected;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Mapping);
		}

		public override bool Enabled => LoadSettingsBrowser?.Tree?.SelectedNodesCollection.Count > 0;
		public override bool PopupEnabled => LoadSettingsBrowser?.Tree?.SelectedNodesCollection.Count > 0;

		protected override void Perform()
		{
			try
			{
				//checks if there is any pre-existing mapping
				//if yes, then warn the user that existing mapping might get overwritten if user moves further
				if (MappingExists && InfoBox.ShowYesNo(Localizable.Messages.AutoMap_DoYouWantToContinue.Text) == DialogResult.No)
				{
					return;
				}
				
				// Only the selected entity names are mapped; other entities keep their maps.
				LoadSettingsBrowser.SyncSetting.AutoMapDataModel(SelectedNodes);
				RefreshMappingControl();
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}
		}
	}
}
