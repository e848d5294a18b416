/*
 * Command that scrolls the server event list to its bottom end. When a filter or search is active
 * the user must confirm, because the scroll resets them. The navigation bar text is saved before
 * the scroll and put back afterwards if a filter or search is still applied.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerEventListCommandScrollToBottom : ServerEventListCommandBase
	{
		public ServerEventListCommandScrollToBottom()
		{
			Descriptor = Commands.ServerEventsCommandScrollToBottom;
			ImageSource mc = IconManager.GetImage("Next16");
			MenuImage = mc;
			ToolbarImage = mc;
			IsAsync = true;
		}
		public override bool Enabled
		{
			get { return ServerEventsListControl != null && !IsServerDown(); }
		}
		public override bool PopupEnabled
		{
			get
			{
				return Enabled;
			}
		}
		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				if (ServerEventsListControl.IsFilterOrSearchApplied)
				{
					// Only an explicit No cancels; any other result goes on to scroll.
					if (InfoBoxWPF.ShowYesNo("This action will reset all the filters and show the oldest server log items first. Do you wish to continue?") == MessageBoxResult.No)
						return;
				}
				// Revert to previous navigation pattern as the new one looks off in some cases
				var naviagtionText = ServerEventsListControl.navigationBarPanel1.Text;
				// Any failure from the scroll goes to HandleServerException.
				await ServerEventsListControl.ScrollToBottom();

				// Checked again after the scroll, so the saved text is restored only while a
				// filter or search remains applied.
				if (ServerEventsListControl.IsFilterOrSearchApplied)
				{
					ServerEventsListControl.navigationBarPanel1.Text = naviagtionText;
				}
			}
			catch(Exception exception)
			{
				HandleServerException(exception);
			}
		}
	}
}
