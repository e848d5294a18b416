
/*
 * Sidebar entry that opens the remote control page.
 */
namespace JaldaLin
{
	public class SidebarRemoteControlButton : SidebarPageButton<RemoteControlPage>
	{
		public SidebarRemoteControlButton() : base(Localization.Current.todo_remote_control)
		{
		}
	}
}
