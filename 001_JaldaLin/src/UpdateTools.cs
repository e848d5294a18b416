/*
 * Reads or sets the firmware update mode in preferences. Unknown only reads, seeding an unset mode
 * from sp_auto_update. Any other mode is stored and syncs sp_auto_update. It also deletes all
 * queued tasks, then stops the scheduler for Batch or starts it otherwise.
 */
using static JaldaLin.FirmwareUpdateMode;

namespace JaldaLin
{
	public static class UpdateTools
	{
		public static FirmwareUpdateMode UpdateMode(FirmwareUpdateMode mode)
		{
			if (mode == Unknown)
			{
				if (SelmerelPref.update_mode == Unknown)
				{
					SelmerelPref.update_mode = SelmerelPref.sp_auto_update ? FirmwareUpdateMode.Auto : FirmwareUpdateMode.Manual;
				}
			}
			else
			{
				SelmerelPref.update_mode = mode;
				SelmerelPref.sp_auto_update = mode == FirmwareUpdateMode.Auto;

				FirmwareBroadcastScheduler.Current.DeleteAll();

				if (mode == FirmwareUpdateMode.Batch)
				{
					FirmwareBroadcastScheduler.Current.Stop();
				}
				else
				{
					FirmwareBroadcastScheduler.Current.Start();
				}
			}

			return SelmerelPref.update_mode;
		}
	}
}
