/*
 * Command that verifies the whole sync setting and generates output from it, reporting any
 * exception in an error box.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DataModelCommandGenerateAll : DataModelSyncMapCommandMapBase
	{
		public DataModelCommandGenerateAll()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandGenerateAll;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Generate);
		}

		protected override void Perform()
		{
			try
			{
				// Uses the docked browser's sync setting when there is one, otherwise the Sync
				// property.
				new DataLoadSettingVerifier(LsBrowserControl?.SyncSetting ?? Sync).VerifyAndGenerate();
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}
		}
	}
}
