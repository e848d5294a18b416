/*
 * Sidebar grid that takes lights out of and into standby: row one powers up, row two powers down,
 * each with an immediate button and a scheduled one, followed by a switch for sending to all
 * lights and a description. UpdateControls derives the switch state, which later buttons are
 * enabled and their texts from PowerSchemePref and the connection state. It runs at construction,
 * after the switch is toggled and, queued on the main thread, whenever PowerSchemePref raises
 * Changed. Every command handler returns early when AppModeHelper reports offline mode.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class SidebarEnterStandbyView : Grid, ISidebarView
	{
		private readonly SelmerelButton _onNow;
		private readonly SelmerelButton _offNow;
		private readonly SelmerelButton _onLater;
		private readonly SelmerelButton _offLater;

		private readonly SelmerelSwitch _sendToAllSwitch;

		public SidebarEnterStandbyView()
		{
			ColumnSpacing = SelmerelSizes.Spacing;
			Padding = new Thickness(0, SelmerelSizes.Spacing);
			RowSpacing = SelmerelSizes.Spacing;

			// rows

			RowDefinitions = new RowDefinitionCollection()
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition {Height =  SelmerelSizes.StandardHeight },
				new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
			};

			// columns

			ColumnDefinitions = new ColumnDefinitionCollection()
			{
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
			};

			// views

			var desc1 = new SidebarDescriptionLabel { Text = Localization.Current.sidebar_leave_standby };
			var desc2 = new SidebarDescriptionLabel { Text = Localization.Current.sidebar_enter_standby };

			// power up

			_onNow = new SidebarButton
			{
				Text = Localization.Current.sidebar_standby_now,
				Command = new Command(OnNowHandler)
			};

			// Starts with empty text; UpdateControls fills it with either the scheduled time or
			// the generic later label.
			_onLater = new SidebarButton
			{
				Text = "",
				Command = new Command(OnLaterHandler)
			};

			// power down

			_offNow = new SidebarButton
			{
				Text = Localization.Current.sidebar_standby_now,
				Command = new Command(OffNowHandler)
			};

			_offLater = new SidebarButton
			{
				Text = "",
				Command = new Command(OffLaterHandler)
			};

			// all lights checkbox

			_sendToAllSwitch = new SelmerelSwitch
			{
				HorizontalOptions = LayoutOptions.Start
			};

			_sendToAllSwitch.Toggled += SendToAllSwitchToggledHandler;

			var desc3 = new SidebarDescriptionLabel
			{
				Text = Localization.Current.sidebar_send_to_all_lights
			};

			var desc4 = new SidebarDescriptionLabel
			{
				Text = Localization.Current.sidebar_standby_desc
			};

			// place views in grid

			this.Children_Add(desc1, 0, 0);
			this.Children_Add(_onNow, 1, 0);
			this.Children_Add(_onLater, 2, 0);

			this.Children_Add(desc2, 0, 1);
			this.Children_Add(_offNow, 1, 1);
			this.Children_Add(_offLater, 2, 1);

			this.Children_Add(_sendToAllSwitch, 0, 2);
			this.Children_Add(desc3, 1, 2);
			Grid.SetColumnSpan(desc3, 2);

			this.Children_Add(desc4, 0, 3);
			Grid.SetColumnSpan(desc4, 3);

			// Subscribing here lets later schedule or preference changes redraw the buttons.
			PowerSchemePref.Changed += PowerSchemeChangedHandler;
			UpdateControls();
		}
		/*
         * update
         */

		private void UpdateControls()
		{
			SelmerelButton a;
			bool b;

			// Copies the stored preference into the switch, and the chained assignment passes the
			// same value on to both later buttons; the online/box check below then sets their
			// final IsEnabled.
			_offLater.IsEnabled = b = _sendToAllSwitch.IsToggled = PowerSchemePref.SendToAllLights;
			a = _onLater;
			a.IsEnabled = b;

			var schedulePowerUp = PowerSchemePref.GetPowerUpSchedule();
			var schedulePowerDown = PowerSchemePref.GetPowerDownSchedule();

			// later buttons not allowed if online and not connected to a box

			var enableButtons = true;
			if (SystemInfo.Current.IsOnline && !BridgeData.Current.IsBox())
			{
				enableButtons = false;
			}

			a = _onLater;
			_offLater.IsEnabled = b = enableButtons;
			a.IsEnabled = b;

			// The on-later button shows the power-up schedule and the off-later button the
			// power-down schedule, as their popups store them.
			if (schedulePowerUp.Active)
			{
				_onLater.Text = FormatStandbySchedule(schedulePowerUp);
			}
			else
			{
				_onLater.Text = Localization.Current.brightness_standby_later;
			}

			if (schedulePowerDown.Active)
			{
				_offLater.Text = FormatStandbySchedule(schedulePowerDown);
			}
			else
			{
				_offLater.Text = Localization.Current.brightness_standby_later;
			}
		}

		/// <summary>
		/// Builds the localized 'at' text plus a time: a schedule with Hour 7 and Minute 5 gives
		/// sidebar_standby_at, a space, and 7:05 written with ShortTimePattern in CurrentCulture.
		/// Hour must be 0–23 and Minute 0–59, or the DateTime constructor throws.
		/// </summary>
		public static string FormatStandbySchedule(StandbySchedule s)
		{
			var dt = new DateTime(2000, 1, 1, s.Hour, s.Minute, 0);
			var time = dt.ToString(Localization.ShortTimePattern, Localization.CurrentCulture);

			return Localization.Current.sidebar_standby_at + " " + time;
		}

		/*
         * events
         */

		private void PowerSchemeChangedHandler()
		{
			// Queues UpdateControls on the main thread so the views are touched on the UI thread
			// whichever thread raised Changed; the update runs later, not before this call
			// returns.
			MainThread.BeginInvokeOnMainThread(UpdateControls);
		}

		private void SendToAllSwitchToggledHandler(object sender, ToggledEventArgs e)
		{
			// The preference is written first, so UpdateControls reads back the value just chosen
			// and sets the switch to it again.
			PowerSchemePref.SendToAllLights = _sendToAllSwitch.IsToggled;
			UpdateControls();
		}

		// events

		private void OnNowHandler()
		{
			if (AppModeHelper.CheckForOfflineMode())
			{
				return;
			}

			PowerSchemeSender.SetPowerUp();
		}

		private void OffNowHandler()
		{
			if (AppModeHelper.CheckForOfflineMode())
			{
				return;
			}

			PowerSchemeSender.SetPowerDown();
		}

		private void OnLaterHandler()
		{
			if (AppModeHelper.CheckForOfflineMode())
			{
				return;
			}

			// Opens the scheduling popup for the ON alarm; the button text changes only when
			// PowerSchemePref.Changed or Refresh later runs UpdateControls.
			var popup = new StandbyLaterPopup(UTC_ALARM_STANDBY.ON)
			{
				Title = Localization.Current.sidebar_standby_title_on
			};

			SelmerelNavigation.Current.ShowPopup(popup);
		}

		private void OffLaterHandler()
		{
			if (AppModeHelper.CheckForOfflineMode())
			{
				return;
			}

			// Same flow as OnLaterHandler, for the OFF alarm and its own title.
			var popup = new StandbyLaterPopup(UTC_ALARM_STANDBY.OFF)
			{
				Title = Localization.Current.sidebar_standby_title_off
			};

			SelmerelNavigation.Current.ShowPopup(popup);
		}
		public void Refresh()
		{
			// Goes through the main-thread queue as well, so the update is deferred even when
			// called on the UI thread.
			PowerSchemeChangedHandler();
		}
	}
}
