/*
 * Toggle command that flips the schedule control's cache-schedule flag. Its checked state reads
 * the same flag, which also disables adding and removing tasks while it is set.
 */
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandShowVirtualModelSchedules : SchedulerCommandBase
	{
		public SchedulerCommandShowVirtualModelSchedules()
		{
			Descriptor = Localizable.Commands.SchedulerCommandShowCacheSchedules;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ShowCacheSchedules);
			IsCheckable = true;
		}

		public override bool Checked
		{
			get
			{
				return ScheduleFileControl.ShowCacheSchedules;
			}
		}

		protected override void Perform()
		{
			// XOR with true inverts the flag each time the command runs.
			ScheduleFileControl.ShowCacheSchedules ^= true;
		}
	}
}
