/*
 * Sidebar section of advanced actions: anti-flicker settings, master reset of lights, antenna test
 * and on-board lights. The device-facing handlers return early when AppModeHelper reports offline,
 * while the on-board lights entry only asks for confirmation. Refresh shows either the master
 * reset button or the antenna test button, depending on the talkbackplus preference, so exactly
 * one of the two is visible.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui;

namespace JaldaLin
{
    public class SidebarAdvancedView : SidebarVerticalStackLayout
    {
        private readonly SidebarButton _antiFlickerButton;
        private readonly SidebarButton _lightsResetMasterButton;
        private readonly SidebarButton _antennaTestButton;
        private readonly SidebarButton _onBoardLightsButton;

        public SidebarAdvancedView()
        {
            _antiFlickerButton = new SidebarButton
            {
                Text = Localization.Current.antiflicker_title
            };
            _antiFlickerButton.Clicked += AntiFlickerButtonHandler;

            _lightsResetMasterButton = new SidebarButton
            {
                Text = Localization.Current.sidebar_master_reset_lights_title
            };
            _lightsResetMasterButton.Clicked += LightsResetMasterButtonHandler;

            _antennaTestButton = new SidebarButton
            {
                Text = Localization.Current.sidebar_antenna_test_title
            };
            _antennaTestButton.Clicked += AntennaTestButtonHandler;

            _onBoardLightsButton = new SidebarButton
            {
                Text = Localization.Current.todo_onboard_lights
            };
            _onBoardLightsButton.Clicked += OnBoardLightsButtonHandler;

            Children.Add(_antiFlickerButton);
            Children.Add(_lightsResetMasterButton);
            Children.Add(_antennaTestButton);
            Children.Add(_onBoardLightsButton);

            Refresh();
        }

        /// <summary>
        /// The popup starts from the stored preferences. Changed is subscribed only while the popup
        /// is awaited, so each change is saved and sent at once, and the handler is detached after
        /// the popup closes.
        /// </summary>
        private async void AntiFlickerButtonHandler(object sender, EventArgs e)
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            var data = new PwmData(true, SelmerelPref.pwm_high_speed, SelmerelPref.antiflicker_fps, SelmerelPref.antiflicker_pwm);
            var popup = new AntiFlickerPopup(data);
            popup.Changed += AntiFlickerPopupChangedHandler;
            await SelmerelNavigation.Current.ShowPopup(popup);
            popup.Changed -= AntiFlickerPopupChangedHandler;
        }

        /// <summary>
        /// Saves the values before sending them, so the next popup opens with the latest settings.
        /// </summary>
        private void AntiFlickerPopupChangedHandler(PwmData data)
        {
            if (data.HighSpeed is null)
            {
                System.Diagnostics.Debugger.Break();
            }

            SelmerelPref.pwm_high_speed = data.HighSpeed!.Value;
            // Fps and Freq are written back to antiflicker_fps and antiflicker_pwm, the same
            // preferences the popup was built from.
            SelmerelPref.antiflicker_fps = data.Fps;
            SelmerelPref.antiflicker_pwm = data.Freq;

            AntiFlickerSender.SendPwm(data);
        }

        private async void LightsResetMasterButtonHandler(object sender, EventArgs e)
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            // The popup's result is awaited but not used.
            var popup = new SidebarMasterResetLightsEntryPopup();
            await SelmerelNavigation.Current.ShowPopup(popup);
        }

        /// <summary>
        /// The test runs only while the description alert is up: Start is called before it and Stop
        /// after it is dismissed.
        /// </summary>
        private async void AntennaTestButtonHandler(object sender, EventArgs e)
        {
            if (AppModeHelper.CheckForOfflineMode())
            {
                return;
            }

            AntennaTestSender.Start();
            await SelmerelNavigation.Current.DisplayAlert(Localization.Current.sidebar_antenna_test_description);
            AntennaTestSender.Stop();
        }

        /// <summary>
        /// This handler has no offline check. OnBoardLightsPage is pushed only after the user
        /// confirms the recommendation message.
        /// </summary>
        private async void OnBoardLightsButtonHandler(object sender, EventArgs e)
        {
            var confirmationOk = await SelmerelNavigation.Current.CreateAlert()
                .SetMessage(Localization.Current.todo_selmerel_recommendation_pin)
                .DisplayConfirmationOkCancel();

            if (!confirmationOk)
            {
                return;
            }

            var page = new JaldaLin.Pages.OnBoardLightsPage();
            SelmerelNavigation.Current.PushAsync(page);
        }

        /// <summary>
        /// Runs from the constructor and from SidebarContainer.RefreshViews, so a change to
        /// talkbackplus shows on the next container refresh.
        /// </summary>
        public void Refresh()
        {
            _lightsResetMasterButton.IsVisible = SelmerelPref.talkbackplus;
            _antennaTestButton.IsVisible = !SelmerelPref.talkbackplus;
        }
    }
}
