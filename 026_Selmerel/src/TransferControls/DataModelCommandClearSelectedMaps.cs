/*
 * Commands that remove entity mappings: a shared base for clearing commands, and one that clears
 * only the entities selected in the browser tree, after confirmation when one of them is already
 * mapped.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class DataModelCommandClearMaps : DataModelSyncMapCommandMapBase
	{
		public System.Collections.Generic.List<Transfer.FlowDocumentItemAction> ElementNodes { get; set; }
	}

	public class DataModelCommandClearSelectedMaps : DataModelCommandClearMaps
	{
		public DataModelCommandClearSelectedMaps()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandClearSelectedMaps;
			MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage(Localizable.Images.ClearMapping);
		}

		/// <summary>
		/// The context menu item appears only when the tree has nodes and a selected entity already
		/// has a source entity.
		/// </summary>
		public override bool PopupEnabled => base.PopupEnabled && MappingExists;

		protected override void Perform()
		{
			// Only a No answer cancels. If nothing selected is mapped, no dialog is shown and the
			// clear still runs on the selected entity names.
			if (MappingExists && WindowsControls.InfoBox.ShowYesNo(Localizable.Messages.ThisWouldEraseAllYourExistingMappings_AreYouSureYouWantToContinue.Text) == System.Windows.Forms.DialogResult.No)
				return;

			LoadSettingsBrowser.SyncSetting.ClearDataModelMaps(SelectedNodes);
			
			LoadSettingsBrowser.SyncMapControl.ClearControls();
			LoadSettingsBrowser.RefreshEnabledDisabled();
		}
	}
}
