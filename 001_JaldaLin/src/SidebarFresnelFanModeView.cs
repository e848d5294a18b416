/*
 * Sidebar list with one button per fan control mode from FanMode.CreateData, skipping UNDEFINED; a
 * tap stores the mode in the preferences and sends it to all lights.
 */
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	/*
     * sidebar view w/ buttons
     */

	public class SidebarFresnelFanModeView : SidebarVerticalStackLayout
	{
		public SidebarFresnelFanModeView()
		{
			foreach (var item in FanMode.CreateData())
			{
				if (item.Key == fan_ctrl_mode_e.UNDEFINED)
				{
					continue;
				}

				var button = new SidebarButton { Text = item.Value };

				// Each loop pass has its own item variable, so every handler sets the mode of its
				// own button.
				button.Clicked += delegate
				{
					SetMode(item.Key);
				};

				Children.Add(button);
			}
		}

		/*
         * refresh
         */

		public void Refresh()
		{
			// nothing to do
		}

		/*
         * events
         */

		// sidebar button clicked

		private void SetMode(fan_ctrl_mode_e mode)
		{
			SelmerelPref.fan_mode = mode;
			LightCommandSender.SendFanModeToAll(mode);
		}
	}
}
