/*
 * Toggle command that pauses or resumes auto-refresh of the server event list. Checked is true
 * while refresh is paused, and Perform flips the state. After each change the tooltip is updated
 * to describe the next action.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerEventListCommandPauseAutoRefresh : ServerEventListCommandBase
	{
		public ServerEventListCommandPauseAutoRefresh()
		{
			Descriptor = Commands.ServerEventsCommandCommandPauseAutoRefresh;
			ImageSource mc = IconManager.GetImage(Images.Pause);
			MenuImage = mc;
			ToolbarImage = mc;
			IsCheckable = true;
		}

		public override bool Checked
		{
			get
			{
				return ServerEventsListControl != null && !ServerEventsListControl.IsAutoRefreshOn;
			}
		}
		public override bool Enabled
		{
			get {return ServerEventsListControl != null && !IsServerDown(); }
		}

		public override bool PopupEnabled
		{
			get
			{
				return Enabled;
			}
		}
		protected override void Perform()
		{
			// Resuming asks first because it resets all filters; answering No leaves refresh
			// paused and the tooltip unchanged.
			if (!ServerEventsListControl.IsAutoRefreshOn)
			{
				if (InfoBoxWPF.ShowYesNo("This action will reset all the filters and start auto-refresh of the server log. Do you wish to continue?") == System.Windows.MessageBoxResult.Yes)
				{
					ServerEventsListControl.ResumeAutoRefresh();
					this.TooltipText = Strings.PauseAutorefreshOfTheServerLog;
				}
			}
			else
			{
				// Pausing needs no confirmation.
				ServerEventsListControl.PauseAutoRefresh();
				this.TooltipText = Strings.ResumeAutorefreshOfTheServerLog;
			}
		}
	}
}
