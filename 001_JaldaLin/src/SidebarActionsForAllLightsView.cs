/*
 * Sidebar section with actions that apply to all lights: DMX configuration, reset and unpair,
 * theft alarm on, off and stop, and control panel lock and unlock. Every handler first calls
 * AppModeHelper.CheckForOfflineMode and returns if it reports offline; that helper has already
 * shown the alert. The alarm and lock handlers send through AlarmHelper, then ask the owning
 * ISidebarContainer to refresh, so other sections can follow the change.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

#nullable enable

namespace JaldaLin
{
    public class SidebarActionsForAllLightsView : SidebarVerticalStackLayout
    {
        /// <summary>
        /// Supplied by the creator and used only to refresh the sidebar after an alarm or lock
        /// action.
        /// </summary>
        private readonly ISidebarContainer _container;
        private readonly TextRadioButton _alarmOn;
        private readonly TextRadioButton _alarmOff;
        private readonly SidebarButton _alarmStop;
        private readonly SidebarButton _controlPanelLock;
        private readonly SidebarButton _controlPanelUnLock;

        public SidebarActionsForAllLightsView(ISidebarContainer container)
        {
            _container = container;
            Padding = new Thickness(0, SelmerelSizes.Spacing);

            var dmxButton = new SidebarButton
            {
                Text = Localization.Current.sidebar_dmx_configuration,
                Command = new Command(DmxHandler)
            };

            var resetButton = new SidebarButton
            {
                Text = Localization.Current.sidebar_reset_lights_unpair_crmx,
                Command = new Command(ResetLightsHandler)
            };

            // Alarm on and off are TextRadioButtons, while stop is a plain SidebarButton with no
            // selected state.
            _alarmOn = new TextRadioButton
            {
                Text = Localization.Current.sidebar_theft_alarm_on,
                Command = new Command(AlarmOnHandler)
            };

            _alarmOff = new TextRadioButton
            {
                Text = Localization.Current.sidebar_theft_alarm_off,
                Command = new Command(AlarmOffHandler)
            };

            _alarmStop = new SidebarButton
            {
                Text = Localization.Current.sidebar_stop_alarm,
                Command = new Command(AlarmStopHandler)
            };

            // Children are added in this order, and the two lock buttons follow, so this order is
            // the order they are shown in.
            Children.Add(dmxButton);
            Children.Add(resetButton);
            Children.Add(_alarmOn);
            Children.Add(_alarmOff);
            Children.Add(_alarmStop);

            _controlPanelLock = new SidebarButton()
            {
                Text = Localization.Current.todo_lock_control_panel,
                Command = new Command(ControlPanelLockHandler)
            };
            Children.Add(_controlPanelLock);

            _controlPanelUnLock = new SidebarButton()
            {
                Text = Localization.Current.todo_unlock_control_panel,
                Command = new Command(ControlPanelUnLockHandler)
            };
            Children.Add(_controlPanelUnLock);

            Refresh();
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// When the container is SidebarContainer, this refreshes every section built so far,
        /// including this one.
        /// </summary>
        private void RefreshContainer()
        {
            _container.RefreshViews();
        }

        /// <summary>
        /// Opens the DMX configurator page only when online; no refresh follows, because nothing
        /// here changes alarm or lock state.
        /// </summary>
        private void DmxHandler()
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            var page = new DmxConfiguratorPage();
            SelmerelNavigation.Current.PushAsync(page);
        }

        /// <summary>
        /// Shows the reset popup but does not await it or refresh the container afterwards.
        /// </summary>
        private void ResetLightsHandler()
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            var page = new SidebarResetLightsPopup();
            SelmerelNavigation.Current.ShowPopup(page);
        }

        /// <summary>
        /// The steps run in a fixed order: the offline check, then an sp_radiopin of 0 shows the
        /// alarm pin dialog text and stops, then the TheftAlarmPopup must return OK. Only after all
        /// three is 1 sent to all lights and alarm_armed stored as true.
        /// </summary>
        private async void AlarmOnHandler()
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            if (SelmerelPref.sp_radiopin == 0)
            {
                await SelmerelNavigation.Current.DisplayAlert(Localization.Current.pref_alarm_pin_dialog_desc);
                return;
            }

            var page = new TheftAlarmPopup();
            var result = await SelmerelNavigation.Current.ShowPopup(page);
            if (result != PopupResult.OK)
            {
                return;
            }

            AlarmHelper.SendTheftAlarmToAll(1);
            SelmerelPref.alarm_armed = true;
            RefreshContainer();
        }

        /// <summary>
        /// This handler has no PIN or confirmation step. It sends 0 and clears alarm_armed.
        /// </summary>
        private void AlarmOffHandler()
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            AlarmHelper.SendTheftAlarmToAll(0);
            SelmerelPref.alarm_armed = false;
            RefreshContainer();
        }

        /// <summary>
        /// Sends 2 to all lights but leaves alarm_armed as it is, unlike the on and off handlers.
        /// </summary>
        private void AlarmStopHandler()
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            AlarmHelper.SendTheftAlarmToAll(2);
            RefreshContainer();
        }

        /// <summary>
        /// The lock is sent and the container refreshed before the alert is awaited, so the refresh
        /// does not wait for the user to dismiss the message.
        /// </summary>
        private async void ControlPanelLockHandler()
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            AlarmHelper.SetControlPanelLock(true, null);
            RefreshContainer();
            await SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.TODO("Control panel locked"));
        }

        /// <summary>
        /// Same order as the lock handler, with false passed to SetControlPanelLock.
        /// </summary>
        private async void ControlPanelUnLockHandler()
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            AlarmHelper.SetControlPanelLock(false, null);
            RefreshContainer();
            await SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.TODO("Control panel unlocked"));
        }
    }
}
