/*
 * Reloads the schedule control's items asynchronously by passing true to RefreshItems, and shows
 * any exception from the reload in an error box. The command is enabled whenever a schedule
 * control is attached.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandRefresh : SchedulerCommandBase
	{
		public SchedulerCommandRefresh()
		{
			Descriptor = Localizable.Commands.SchedulerCommandRefresh;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Refresh16);
			IsAsync = true;
		}

		public override bool PopupEnabled
		{
			get
			{
				return ScheduleFileControl != null;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				await ScheduleFileControl.RefreshItems(true);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
