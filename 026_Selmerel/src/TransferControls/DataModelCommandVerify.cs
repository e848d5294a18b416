/*
 * Command that runs verification on the current sync setting without generating, and shows any
 * exception in an error box.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class DataModelCommandVerify : DataModelSyncMapCommandMapBase
	{
		public DataModelCommandVerify()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandVerify;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Verify16);
		}
		protected override void Perform()
		{
			// Prefers the docked browser's setting and falls back to the Sync property.
			var sync = LsBrowserControl?.SyncSetting ?? Sync;

			try
			{
				new DataLoadSettingVerifier(sync).Verify();
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}
		}
	}
}
