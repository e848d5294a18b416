/*
 * Menu and toolbar command that erases every entity mapping in the load settings browser's sync
 * setting. It asks for confirmation first, then empties the mapping control and recomputes which
 * commands are enabled.
 */
using System.Linq;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class DataModelCommandClearAllMaps : DataModelCommandClearMaps
	{
		public DataModelCommandClearAllMaps()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandClearAllMaps;
			MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage(Localizable.Images.ClearMapping);
		}

		/// <summary>
		/// Beyond the base check that the tree has nodes, this needs a sync setting with at least
		/// one entity that already has a source entity.
		/// </summary>
		public override bool Enabled =>
			base.Enabled && LoadSettingsBrowser.SyncSetting != null && LoadSettingsBrowser.SyncSetting.Entities.Any(s => s.SourceEntity != null);

		/// <summary>
		/// With no mapped entity the condition short-circuits, so no dialog is shown and nothing
		/// changes. Only a Yes answer clears.
		/// </summary>
		protected override void Perform()
		{
			//check if there is any pre-existing mapping
			if (LoadSettingsBrowser.SyncSetting.Entities.Any(s => s.SourceEntity != null) && WindowsControls.InfoBox.ShowYesNo(Localizable.Messages.ThisWouldEraseAllYourExistingMappings_AreYouSureYouWantToContinue.Text) == System.Windows.Forms.DialogResult.Yes)
			{
				LoadSettingsBrowser.SyncSetting.ClearDataModelMaps(null);
				LoadSettingsBrowser.SyncMapControl.ClearControls();
				LoadSettingsBrowser.RefreshEnabledDisabled();
			}
		}
	}
}
