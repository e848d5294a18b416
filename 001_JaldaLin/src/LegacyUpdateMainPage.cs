/*
 * Drives the legacy light update screen: it starts the shared LegacyUpdater in its magic-packet
 * phase when shown, cancels it when hidden and keeps the screen awake in between. ProgressChanged
 * and Failed events are marshalled to the main thread, where UpdateView rebuilds the labels,
 * slider and button captions from the updater's State, IsWorking and Progress. The two buttons
 * change meaning with that state, and the slider lets the user move the upload position, which is
 * pushed back to the updater. Connection changes reported through INavigationOnlineElement stop or
 * resume the updater.
 */
using System;
using System.Diagnostics;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
	public class LegacyUpdateMainPage : SelmerelPage, INavigationOnlineElement
	{
		private const string TAG = "FirmwareBroadcast/LegacyUpdateMainPage";
		private ILegacyUpdater Updater => LegacyUpdater.Current;
		private readonly ProductFirmware _firmware;
		private readonly SelmerelLabel _errorMessageLabel;
        private readonly SelmerelLabel _headerLabel;
        private readonly SelmerelLabel _infoLabel;
        private readonly CustomSlider _progressSlider;
        private readonly SelmerelButton _leftButton;
        private readonly SelmerelButton _rightButton;
        /// <summary>
        /// Set while a finger is on the slider; during that time UpdateView leaves the slider alone
        /// and shows "Waiting..." in the info label.
        /// </summary>
        private bool _sliderTouched;
        /// <summary>
        /// Starts 3001 ms in the past so the first upload refresh passes the 3000 ms check at once:
        /// at TickCount 10000 the field is 6999, and the difference of 3001 exceeds 3000. unchecked
        /// keeps the start value valid when TickCount is near Int32.MinValue.
        /// </summary>
        private int _sliderTickCount = unchecked(Environment.TickCount - 3001);

        public LegacyUpdateMainPage(ProductFirmware firmware)
		{
			Logger.Info(TAG, $"firmware: {firmware}");
			_firmware = firmware;

			Title = Localization.Current.sidebar_update_lights;

			_errorMessageLabel = new SelmerelLabel
				{ HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, TextColor = Colors.Red };
            _headerLabel = new SelmerelLabel 
				{ HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap };
            _infoLabel = new SelmerelLabel 
				{ HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap };
            _progressSlider = new CustomSlider 
				{ IsVisible = false };
            _progressSlider.ValueChanged += ProgressSliderValueChangedHandler;
            _progressSlider.TouchBegan += ProgressSliderTouchBeganHandler;
            _progressSlider.TouchEnded += ProgressSliderTouchEndedHandler;
            _leftButton = new SelmerelButton(false) { Text = "LEFT" };
            _leftButton.Clicked += LeftButtonClickedHandler;
            _rightButton = new SelmerelButton(false) { Text = "RIGHT" };
            _rightButton.Clicked += RightButtonClickedHandler;
            var grid = new Grid
			{
				Padding = 20,
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = SelmerelSizes.StandardHeight * 3 },
					new RowDefinition { Height = SelmerelSizes.StandardHeight * 2 },
					new RowDefinition { Height = SelmerelSizes.StandardHeight },
					new RowDefinition { Height = GridLength.Star },
				},
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star },
				},
			};
			// row++ moves each control one row lower, the two buttons share the last used row, and
			// the star row below stays empty.
			const Int32 columnSpan = 2;
			var row = 0;
			ViewExtensions.Children_Add(grid, _errorMessageLabel, 0, row++); Grid.SetColumnSpan(_errorMessageLabel, columnSpan);
			ViewExtensions.Children_Add(grid, _headerLabel, 0, row++); Grid.SetColumnSpan(_headerLabel, columnSpan);
			ViewExtensions.Children_Add(grid, _infoLabel, 0, row++); Grid.SetColumnSpan(_infoLabel, columnSpan);
            ViewExtensions.Children_Add(grid, _progressSlider, 0, row++); Grid.SetColumnSpan(_progressSlider, columnSpan);
            ViewExtensions.Children_Add(grid, _leftButton, 0, row);
            ViewExtensions.Children_Add(grid, _rightButton, 1, row++);

			SetScrollContent(grid);
		}

		private async void ActionsHandler()
		{
			// Simulate disconnect.
			var result = await SelmerelNavigation.Current.DisplayConfirmationAlert("Simulate disconnect from SelmerelBox?");
			if (!result)
			{
				return;
			}

			BridgeService.Current.Disconnect(false, "legacy updater test");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			Logger.Info(TAG, "========================================================================");

			SelmerelDeviceDisplay.KeepScreenOn = true;

			// UpdateView runs before the handlers are attached so the page shows the updater's
			// current state, and StartMagic then begins the magic-packet phase.
			UpdateView();

			Updater.ProgressChanged += ProgressChangedHandler;
			Updater.Failed += FailedHandler;
			Updater.StartMagic();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Logger.Info(TAG, "========================================================================");

			// Handlers are detached before Cancel, so this page reacts to no event raised once it
			// starts to leave; keep-alive then reverts to the stored screen_keepalive preference.
			Updater.ProgressChanged -= ProgressChangedHandler;
			Updater.Failed -= FailedHandler;
			Updater.Cancel();

			SelmerelDeviceDisplay.KeepScreenOn = SelmerelPref.screen_keepalive;
		}

        /// <summary>
        /// Updater events may be raised off the UI thread, so the refresh is queued onto the main
        /// thread.
        /// </summary>
        private void ProgressChangedHandler()
        {
	        MainThread.BeginInvokeOnMainThread(UpdateView);
        }

        private void FailedHandler(String message)
        {
	        Logger.Info(TAG, "################################################");
	        Logger.Info(TAG, $"message: {message}");
	        // On failure, the message appears in the red error label and the bridge connection is
	        // dropped, all on the main thread.
	        MainThread.BeginInvokeOnMainThread(() =>
            {
	            _errorMessageLabel.IsVisible = true;
	            _errorMessageLabel.Text = message;
                BridgeService.Current.Disconnect(false, "legacy updater error");
            });
		}

		private void UpdateView()
		{
			var state = Updater.State;
			var working = Updater.IsWorking;
			var progress = Updater.Progress;
            Logger.Info(TAG, $"state: {state}, working: {working}");
            // The info label appears only while the updater is working, and the slider appears
            // only in the Upload state.
            _infoLabel.IsVisible = working;
            _progressSlider.IsVisible = state == LegacyStates.Upload;
			if (state == LegacyStates.Magic)
			{
				var text = $"Sending magic packet {progress.MagicIndex}";
				if (SystemInfo.Current.DeveloperMode)
				{
					var devInfo = progress.GetDevInfo();
					text += "\n" + devInfo;
				}
				_infoLabel.Text = text;
			}
			if (state == LegacyStates.Upload)
			{
				// Progress is shown only when the slider is untouched and more than 3000 ms have
				// passed since the last release; otherwise the label reads "Waiting..." and the
				// slider keeps the user's value.
				if (Environment.TickCount - _sliderTickCount > 3000 && !_sliderTouched)
				{
					var info = progress.GetProgressInfo();
					if (SystemInfo.Current.DeveloperMode)
					{
						var devInfo = progress.GetDevInfo();
						info += "\n" + devInfo;
					}
					var value = progress.GetProgressValue();
                    Logger.Info(TAG, $"value:{value}, text:{info}");
					_infoLabel.Text = info;
                    _progressSlider.Value = value;
				}
				else
				{
					_infoLabel.Text = "Waiting...";
				}
			}
			// While working, the header names the instruction-specific step; when idle, it shows
			// the finished text only if the device is online and is blank otherwise.
			var header = "";
			if (working)
			{
				if (state == LegacyStates.Magic)
				{
					header = GetMagicMessage(_firmware.Product.Instruction);
				}
				else if (state == LegacyStates.Upload)
				{
					header = GetWaitMessage(_firmware.Product.Instruction);
				}
			}
			else if (SystemInfo.Current.IsOnline)
			{
				header = Localization.Current.lights_update_legacy_finished_info;
			}
			_headerLabel.Text = header;

			// Captions mirror the click handlers. During Magic, left cancels by popping the page
			// and right starts the upload. During Upload, left stops and right, labelled -1, calls
			// Minus1KB. When idle, left resumes and right returns to the root page.
			if (working)
			{
				if (state == LegacyStates.Magic)
				{
					_leftButton.Text = Localization.Current.general_cancel;
					_rightButton.Text = Localization.Current.general_next;
				}
				else if (state == LegacyStates.Upload)
				{
					_leftButton.Text = Localization.Current.general_stop;
					_rightButton.Text = "-1";
				}
			}
			else
			{
				_leftButton.Text = "Start";
				_rightButton.Text = Localization.Current.general_done;
			}
		}

		private void ProgressSliderValueChangedHandler(Object sender, Double e)
		{
		}

        private void ProgressSliderTouchBeganHandler()
        {
            _sliderTouched = true;
        }

        /// <summary>
        /// On release, the position is sent to the updater as a Single and the tick is recorded,
        /// which starts the 3000 ms window in which UpdateView does not move the slider.
        /// </summary>
        private void ProgressSliderTouchEndedHandler()
        {
            _sliderTouched = false;
            _sliderTickCount = Environment.TickCount;
            var value = (Single)_progressSlider.Value;
            Logger.Info(TAG, $"progress:{value}");
            LegacyUpdater.Current.SetProgress(value);
        }

        private void LeftButtonClickedHandler(Object sender, EventArgs e)
		{
			var state = Updater.State;
			var working = Updater.IsWorking;
            Logger.Info(TAG, $"state:{state}, working: {working}");
			if (working)
			{
				if (state == LegacyStates.Magic)
				{
					SelmerelNavigation.Current.PopAsync();
				}
				else if (state == LegacyStates.Upload)
				{
					Updater.Stop();
				}
			}
			else
			{
				Updater.Resume();
			}
		}

        private void RightButtonClickedHandler(Object sender, EventArgs e)
		{
			var state = Updater.State;
			var working = Updater.IsWorking;
			Logger.Info(TAG, $"state:{state}, working: {working}");
			if (working)
			{
				if (state == LegacyStates.Magic)
				{
					LegacyUpdater.Current.StartUpload();
				}
				else if (state == LegacyStates.Upload)
				{
					LegacyUpdater.Current.Minus1KB();
				}
			}
			else
			{
				SelmerelNavigation.Current.PopToRootAsync();
			}
		}

		/// <summary>
		/// Maps the product's instruction to its magic-phase text; an instruction without a case
		/// reaches Debugger.Break and yields an empty header.
		/// </summary>
		private String GetMagicMessage(UpdateInstruction instruction)
		{
			switch (instruction)
			{
				case UpdateInstruction.OneButton:
					return Localization.Current.lights_update_legacy_start_onebutton;
				case UpdateInstruction.OneButtonAX:
					return Localization.Current.lights_update_legacy_start_onebutton_ax;
				case UpdateInstruction.AX:
					return Localization.Current.lights_update_legacy_start_ax;
				case UpdateInstruction.A16:
					return Localization.Current.lights_update_legacy_start_al6;
			}
			Debugger.Break();
			return String.Empty;
		}

		/// <summary>
		/// Uses the same mapping for the upload-phase wait text, with the same empty fallback.
		/// </summary>
		private String GetWaitMessage(UpdateInstruction instruction)
		{
			switch (instruction)
			{
				case UpdateInstruction.OneButton:
					return Localization.Current.lights_update_legacy_wait_onebutton;
				case UpdateInstruction.OneButtonAX:
					return Localization.Current.lights_update_legacy_wait_onebutton_ax;
				case UpdateInstruction.AX:
					return Localization.Current.lights_update_legacy_wait_ax;
				case UpdateInstruction.A16:
					return Localization.Current.lights_update_legacy_wait_al6;
			}
			Debugger.Break();
			return String.Empty;
		}

		/// <summary>
		/// When offline, the slider and both buttons are hidden and the updater is stopped; when
		/// back online, they reappear, ResumeAfterDisconnect is called and the message turns green.
		/// </summary>
		void INavigationOnlineElement.OnMessage(bool online)
		{
			Logger.Info(TAG, $"=========================== online:{online} ==========================");
			_progressSlider.IsVisible = online;
			_leftButton.IsVisible = online;
			_rightButton.IsVisible = online;

			if (online)
			{
				Updater.ResumeAfterDisconnect();
                _errorMessageLabel.Text = "Reconnected to SelmerelBox.";
                _errorMessageLabel.TextColor = Colors.Chartreuse;
                return;
			}

            _errorMessageLabel.Text = "Disconnected from SelmerelBox. Reconnecting...";
            _errorMessageLabel.TextColor = Colors.Red;
            Updater.Stop();
		}
	}
}
