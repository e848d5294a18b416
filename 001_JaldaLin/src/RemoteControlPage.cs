/*
 * Builds a settings page for a browser-based remote control. It shows the address to open, a
 * persisted auto-start switch and a switch that starts or stops the IRemoteControl service.
 * Controls are placed one row each through a running row counter. In developer mode, extra rows
 * let the user set a Tiamat host and start or send a Tiamat session; otherwise those buttons stay
 * null, which Refresh checks. OnAppearing recomputes the URL each time the page is shown.
 */
using System;

namespace JaldaLin
{
	public class RemoteControlPage : SelmerelPage
	{
		private readonly SelmerelLabel _info;
		private readonly SelmerelLabel _url;
		private readonly SwitchButton _autoStartSwitch;
		private readonly SwitchButton _activeSwitch;

		private readonly SelmerelButton _tiamatHostButton;
		private readonly SelmerelButton _tiamatStartButton;
		private readonly SelmerelButton _tiamatSendButton;

		public RemoteControlPage() 
		{
			Title = Localization.Current.todo_remote_control;

			var scroll = new ElementGrid(20, 2, 5) { Padding = SelmerelSizes.Spacing };

			// Incremented after each AddElementControls call, so adding a row in sequence only
			// needs another row++ call.
			var row = 0;

			var description = new SelmerelLabel { Text = "Remote control can be used if JaldaLin device and other computer are in the same Wi-Fi network." };
			scroll.AddElementControls(row++, description);

			var warning = new SelmerelLabel { HeightRequest = SelmerelSizes.StandardHeight * 1.5, Text = "The Wi-Fi network must allow devices to communicate with each other. Please contact your network administrator if you can not access the remote from your browser." };
			scroll.AddElementControls(row++, warning);

			_info = new SelmerelLabel { Text = "Please use this URl in your browser to access remote control:" };
			scroll.AddElementControls(row++, _info);

			_url = new SelmerelLabel { FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold, HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center };
			scroll.AddElementControls(row++, _url);

			var activeWarning = new SelmerelLabel { Text = "In order to use RemoteControl JaldaLin must be active (in foreground)." };
			scroll.AddElementControls(row++, activeWarning);

			var autoStartDouble = new DoubleLabel { Title = Localization.Current.todo_auto_start };
			_autoStartSwitch = new SwitchButton { IsToggled = SelmerelPref.remotecontrol_autostart };
			_autoStartSwitch.Toggling += AutoStartSwitchTogglingHandler;
			scroll.AddElementControls(row++, autoStartDouble, _autoStartSwitch);

			var activeDouble = new DoubleLabel { Title = Localization.Current.todo_active };
			// The initial state mirrors whether the service is already running, not a stored
			// preference.
			_activeSwitch = new SwitchButton { IsToggled = SelmerelContainer.Current.Resolve<IRemoteControl>().IsStarted };
			_activeSwitch.Toggling += ActiveSwitchTogglingHandler;
			scroll.AddElementControls(row++, activeDouble, _activeSwitch);

			if (SystemInfo.Current.DeveloperMode)
			{
				var tiamatSeparator = new SeparatorView(LocalizationTodo.TODO("TIAMAT"));
				scroll.AddElementControls(row++, tiamatSeparator);

				var hostDouble = new DoubleLabel { Title = "Host" };
				_tiamatHostButton = new SelmerelButton(false);
				// A cancelled or empty prompt leaves the stored host unchanged; otherwise the host
				// is saved and the button text is refreshed.
				_tiamatHostButton.Clicked += async (a, b) =>
				{
					var r = await SelmerelNavigation.Current.DisplayPromptAsync(Localization.Current.general_jaldalin,
						"Tiamat host (like 127.0.0.1:5000)", SelmerelPref.tiamat_host);
					if (!string.IsNullOrEmpty(r))
					{
						SelmerelPref.tiamat_host = r;
						Refresh();
					}
				};

				_tiamatStartButton = new SelmerelButton(false) { Text = "Start1" };
				_tiamatStartButton.Clicked += async (a, b) =>
				{
					SelmerelContainer.Current.Resolve<ITiamatService>().SessionStart();
					await SelmerelNavigation.Current.DisplayAlert("Started");
				};

				_tiamatSendButton = new SelmerelButton(false) { Text = "Send" };
				_tiamatSendButton.Clicked += (a, b) =>
				{
					SelmerelContainer.Current.Resolve<ITiamatService>().SessionSend();
				};

				scroll.AddElementControls(row++, hostDouble, _tiamatHostButton);
				scroll.AddElementControls(row++, new DoubleLabel(), _tiamatStartButton);
				scroll.AddElementControls(row++, new DoubleLabel(), _tiamatSendButton);
			}

			SetScrollContent(scroll);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			var url = SelmerelContainer.Current.Resolve<IRemoteControl>().GetUrl();
			// A null URL is treated as having no Wi-Fi connection: the address label is cleared
			// and the info text switches to the connection warning.
			_url.Text = url ?? "";
			_info.Text = url != null ? "Please use this URl in your browser to access remote control:" : "It looks like that your device is not connected to a WI-FI network. In order to use Remote control please connect to WI-FI network";

			Refresh();
		}


		private void Refresh()
		{
			// The Tiamat buttons are created only in developer mode, so outside it there is
			// nothing to refresh.
			if (_tiamatHostButton == null) return;

			// Falls back to a dash placeholder when TiamatCommon.GetUrl returns null.
			_tiamatHostButton.Text = TiamatCommon.GetUrl("") ?? "- - -";
		}

		private void AutoStartSwitchTogglingHandler(object sender, EventArgs e)
		{
			// The handler sets the switch's new state itself by inverting the current value, and
			// stores that same value in the auto-start preference.
			var value = _autoStartSwitch.IsToggled;
			SelmerelPref.remotecontrol_autostart = _autoStartSwitch.IsToggled = !value;
		}

		private void ActiveSwitchTogglingHandler(object sender, EventArgs e)
		{
			var value = _activeSwitch.IsToggled;
			_activeSwitch.IsToggled = !value;

			// After the inversion, the new state decides whether the remote-control service is
			// started or stopped.
			if (_activeSwitch.IsToggled) SelmerelContainer.Current.Resolve<IRemoteControl>().Start();
			else SelmerelContainer.Current.Resolve<IRemoteControl>().Stop();
		}
	}
}
