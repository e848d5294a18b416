
/*
 * Toolbar button that shows play while FirmwareBroadcastScheduler is stopped and stop while it
 * runs. A confirmed click toggles the scheduler and updates the icon, and UpdatePage calls Refresh
 * to resync it.
 */
namespace JaldaLin
{
	public class UpdateSchedulerStartStopToolbarButton : ToolbarButton
	{
		public UpdateSchedulerStartStopToolbarButton() : base("")
		{
			Refresh();
			Clicked += ClickedHandler;
		}

		private async void ClickedHandler()
		{
			if (!await SelmerelNavigation.Current.DisplayConfirmationAlert()) return;

			var scheduler = FirmwareBroadcastScheduler.Current;

			if (scheduler.Stopped)
			{
				scheduler.Start();
			}
			else
			{
				scheduler.Stop();
			}
			Refresh();
		}

		public void Refresh()
		{
			ImageName = FirmwareBroadcastScheduler.Current.Stopped ? "ic_action_play.png" : "ic_action_stop.png";
		}
	}
}
