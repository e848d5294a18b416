/*
 * Command that verifies and generates only the entities selected in the browser tree. It works on
 * a serialized copy of the sync setting whose entity list is cut down to the selection.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class DataModelCommandGenerateSelected : DataModelSyncMapCommandMapBase
	{
		public DataModelCommandGenerateSelected()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandGenerateSelected;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Generate);
		}

		public override bool Enabled => LoadSettingsBrowser?.Tree?.SelectedNodesCollection.Count > 0;
		public override bool PopupEnabled => LoadSettingsBrowser?.Tree?.SelectedNodesCollection.Count > 0;

		protected override void Perform()
		{
			try
			{
				var sync = LsBrowserControl?.SyncSetting ?? Sync;
				// Models are refreshed before cloning so the copy carries current model data.
				sync.RefreshModels();
				var clonedSync = sync.CloneWithXmlSerialization();
				// Replacing Entities on the clone leaves the live setting's entity list untouched.
				clonedSync.Entities = GetSelectedEntities(clonedSync);

				new DataLoadSettingVerifier(clonedSync).VerifyAndGenerate();
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}
		}

		/// <summary>
		/// Keeps entities whose name matches a selected node's table, in the setting's order. For
		/// example, selecting table node Customer and a field under Order keeps both the Customer
		/// and Order entities.
		/// </summary>
		private DataModelSyncEntityList GetSelectedEntities(DataModelSyncSetting sync)
		{
			var nodes = GetSelectedNodes().Select(s => s.Name).ToList();
			DataModelSyncEntityList selectedEntities = new DataModelSyncEntityList();

			foreach (var entity in sync.Entities)
			{
				if(nodes.Contains(entity.Name))
					selectedEntities.Add(entity);
			}

			return selectedEntities;
		}
	}
}
