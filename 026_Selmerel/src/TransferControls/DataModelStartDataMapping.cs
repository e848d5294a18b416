/*
 * Commands that switch an entity configuration control between its settings view and its data
 * mapping view. Whoever creates them must assign EntityConfigControl before Perform runs.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class DataModelSyncMapMode : CommandBase
	{
		public DataModelSyncMapMode()
		{
			Category = "Data Model Sync";
		}

		/// <summary>
		/// A public field set by the caller. Perform dereferences it without a null check.
		/// </summary>
		public SyncMapEntityConfigControl EntityConfigControl;
	}


	public class DataModelSyncMapSettingsMode : DataModelSyncMapMode
	{
		public DataModelSyncMapSettingsMode()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandAutoMapAll;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.automap16);
		}
		protected override void Perform()
		{
			// Switches the control to the settings view. The data mapping command below sets the
			// other mode.
			EntityConfigControl.Mode = SyncMapEntityConfigMode.Settings;
		}
	}

	public class DataModelSyncMapDataMappingMode : DataModelSyncMapMode
	{
		public DataModelSyncMapDataMappingMode()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandAutoMapAll;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.automap16);
		}

		protected override void Perform()
		{
			EntityConfigControl.Mode = SyncMapEntityConfigMode.DataMapping;
		}
	}
}
