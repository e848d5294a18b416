/*
 * Page where the user picks the firmware update mode (Auto, Manual, and Batch when the v2 page
 * preference is set) and sees the matching list under the radio buttons. Refresh is the hub: mode
 * clicks, broadcast messages, online changes, size changes and update checks all end in it, and it
 * re-reads the stored mode, rebuilds the content when needed and syncs the toolbar. OnAppearing
 * sets keep-screen-on, the broadcast subscription, a refresh timer and the bridge lights observer
 * mode, and OnDisappearing undoes each of them. The refresh button checks for downloads, and a
 * long press asks for a custom download code first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using static JaldaLin.FirmwareUpdateMode;
using static JaldaLin.LightsObserverMode;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;

namespace JaldaLin
{
	public class UpdatePage : SelmerelPage, INavigationOnlineElement
	{
		private const string TAG = "FirmwareBroadcast/UpdatePage";

		readonly ToolbarButton _checkForUpdatesButton;
		readonly ToolbarButton _queueButton;
		readonly UpdateSchedulerStartStopToolbarButton _schedulerStartStopButton;
		readonly UpdateModeRadioGroup _mode;
		readonly SelmerelLabel _info;
		readonly ContentView _content;
		/// <summary>
		/// Read once here, so a change to the preference only affects pages built afterwards.
		/// </summary>
		readonly bool NewUI;
		/// <summary>
		/// Created in OnAppearing and dropped in OnDisappearing.
		/// </summary>
		private Timer _refreshTimer;

		public UpdatePage()
		{
			Logger.Info(TAG);
			NewUI = SelmerelPref.lights_firmware_page_v2;
			Title = Localization.Current.sidebar_update_lights;

			_checkForUpdatesButton = new ToolbarButton("ic_action_refresh.png", true);
			_checkForUpdatesButton.LongPress += async () => await CheckForUpdates(true);
			_checkForUpdatesButton.Clicked += async () => await CheckForUpdates(false);
			AddNavigationBarItem(_checkForUpdatesButton);

			_queueButton = new ToolbarButton("ic_action_indexcolors.png");
			_queueButton.Clicked += QueueHandler;
			AddNavigationBarItem(_queueButton);

			_schedulerStartStopButton = new UpdateSchedulerStartStopToolbarButton();
			AddNavigationBarItem(_schedulerStartStopButton);

			var outer = new Grid
			{
				RowSpacing = 10,
				Margin = new(0, 0),

				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				},

				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star }
				}
			};

			// Row counter. The old UI puts the talkback label in row 0, the mode grid in row 1 and
			// the content in row 2. The new UI puts the mode grid in row 0, the info label in row
			// 1 and the content in row 2, so the three row definitions fit both layouts.
			int r = 0;

			if (!NewUI)
			{
				var talkback = new SelmerelLabel
				{
					Text = Localization.Current.lights_update_legacy_talkback,
				};

				outer.Children_Add(talkback, 0, r++);
			}

			var buttons = new Dictionary<FirmwareUpdateMode, IRadioButton>
			{
				{ Auto , new TextRadioButton { Text = "Auto" }},
				{ Manual , new TextRadioButton { Text = "Manual" }}
			};

			if (NewUI)
			{
				// Batch gets a button only in the new UI. Refresh falls back to Manual when the
				// stored mode is Batch but this button is missing.
				buttons.Add(Batch, new TextRadioButton { Text = $"Batch(*)" });
			}

			_mode = new UpdateModeRadioGroup()
			{
				Buttons = buttons
			};

			_mode.ValueChanged += ModeValueChangedHandler;
			_mode.ButtonClicked += ModeButtonClickedHandler;

			var modeGrid = new Grid
			{
				ColumnSpacing = SelmerelSizes.Spacing,
			};

			int c = 0;
			// Adds one star column per button, so the buttons share the width equally in two or
			// three columns.
			foreach (var radioButton in _mode.Buttons.Values)
			{
				modeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				modeGrid.Children_Add(radioButton as View, c++, 0);
			}

			outer.Children_Add(modeGrid, 0, r++);

			if (NewUI)
			{
				// _info exists only in the new UI. It stays null otherwise, and Refresh checks for
				// that.
				_info = new();
					
				outer.Children_Add(_info, 0, r++);
			}

			_content = new ContentView();
			outer.Children_Add(_content, 0, r);

			SetContent(outer);
		}

		protected override void OnNavigatingBack()
		{
			Logger.Info(TAG);

			base.OnNavigatingBack();
		}

		protected override void OnAppearing()
		{
			Logger.Info(TAG);

			base.OnAppearing();

			SystemInfoLog();

			SelmerelDeviceDisplay.KeepScreenOn = true;

			// Each broadcast message reapplies the observer mode and refreshes the page.
			// OnDisappearing unregisters this subscription.
			SelmerelMessaging.Current.Register<Messages.FirmwareBroadcast>(this, FirmwareBroadcastChangedHandler);

			EnsureBridgeLightsObserverMode();

			Tiamat.Track(Tiamat.Events.LightsUpdatePage_Appeared);

			// Fires first after 10 s and then every 10 s on a thread pool thread, and only asks
			// DataService for fresh product infos.
			_refreshTimer = new Timer(TimerRefreshHandler);
			_refreshTimer.Change(10000, 10000);
		}

		protected override async void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			// Clearing the content makes the null check in Refresh rebuild the view for the new
			// size.
			_content.Content = null;
			await Task.Delay(100); 	// without this the black void will appear.
			Refresh();
		}

		static void TimerRefreshHandler(object state)
		{
			DataService.Instance.RefreshProductInfos();
		}

		protected override void OnDisappearing()
		{
			Logger.Info(TAG);

			base.OnDisappearing();

			SystemInfoLog();

			_refreshTimer?.Stop();
			_refreshTimer = null;

			// Restores the user's keep-alive preference rather than simply switching it off.
			SelmerelDeviceDisplay.KeepScreenOn = SelmerelPref.screen_keepalive;

			SelmerelMessaging.Current.Unregister<Messages.FirmwareBroadcast>(this);

			// Leaves the bridge polling lights at the normal rate once this page is gone.
			AckReceiver.Current.SetLightsObserverMode(LightsObserverMode.Normal);
		}

		async Task CheckForUpdates(bool custom)
		{
			Logger.Info(TAG, $"custom:{custom}");

			try
			{
				// The button stays disabled for the whole run, and the outer finally re-enables it
				// on every exit, early returns included.
				_checkForUpdatesButton.IsEnabled = false;

				if (custom)
				{
					// On the long-press path, cancelling the code prompt returns before any
					// download is paused.
					if (!await SetCustomDownloadCode())
					{
						return;
					}
				}

				// Background downloads are paused before the foreground download starts, and the
				// finally block resumes them.
				DownloadManager.AbortAndPause();

				if (!ConnectivityHelper.CheckInternetConnection())
				{
					await SelmerelNavigation.Current.DisplayAlert("No internet connection.");
					return;
				}

				var progress = new Progress<DownloadProgressArgs>();
				var cts = new CancellationTokenSource();
				// The popup receives the token source, so cancelling it stops Download, which then
				// surfaces as TaskCanceledException.
				var popup = new SelmerelProgressPopup(cts);

				progress.ProgressChanged += (object s, DownloadProgressArgs args) =>
				{
					popup.Progress = args.PercentCompleteBytes;

					popup.Message = $"Downloaded {args.FilesCompletionString}\n{args.Source} ({args.FileName})";
				};

				// Snapshot of the non-resource firmwares taken before downloading, so
				// DisplayDownloadedFirmwares can compare the old list with the new one.
				var existing = ProductRepository.GetAllFileFirmwares().Where(f => !f.Type.IsResource()).ToList();

				List<ProductFirmware> downloaded = null;

				try
				{
					SelmerelNavigation.Current.ShowPopup(popup);

					downloaded = await ForegroundDownloader.Download(progress, cts.Token);
				}
				catch (TaskCanceledException)
				{
					// normal cancel by user
				}
				catch (Exception ex)
				{
					Logger.Error(TAG, ex);
				}
				finally
				{
					SelmerelNavigation.Current.ClosePopup(popup);
				}

				// Results are shown only when Download returned a list and the user did not
				// cancel. A failed download leaves downloaded null.
				if (downloaded != null && !cts.IsCancellationRequested)
				{
					await DownloadManager.DisplayDownloadedFirmwares(existing, downloaded);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(TAG, ex);
			}
			finally
			{
				Refresh();
				DownloadManager.Resume(); // in case user is not exiting from the page.
				_checkForUpdatesButton.IsEnabled = true;
			}

			// Reached after the download path or after a caught error, but skipped by the early
			// returns for a cancelled code prompt or a missing connection.
			Tiamat.Track(Tiamat.Events.LightsUpdatePage_CheckForUpdates);
		}

		async Task<bool> SetCustomDownloadCode()
		{
			var code = SelmerelPref.custom_firmware_code_string;

			Logger.Info(TAG, "code:" + code);

			var popup = new TextEntryPopup(true, true)
			{
				Message = "Custom download code",
				Text = code
			};

			if (await SelmerelNavigation.Current.ShowPopup(popup) != PopupResult.OK)
			{
				return false;
			}

			// When sanitizing changed the input, the user must confirm the new value. The
			// preference is saved only after OK and that confirmation.
			var safe = GetUrlSafeString(popup.Text);

			if (popup.Text != safe)
			{
				if (!await SelmerelNavigation.Current.DisplayConfirmationAlert("Your input was changed to:\n" + safe + "\nAre you sure you want to continue?"))
				{
					return false;
				}
			}

			SelmerelPref.custom_firmware_code_string = safe;

			Logger.Info(TAG, "code:" + code);

			return true;
		}

		/// <summary>
		/// Keeps only ASCII letters, digits, '-' and '_', and turns spaces into '-'. Example: "Été
		/// 2 b!" decomposes under FormD so its accent marks are dropped, the filter also drops '!',
		/// giving "Ete 2 b", which becomes "Ete-2-b".
		/// </summary>
		static string GetUrlSafeString(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return string.Empty;
			}

			var normalized = input.Normalize(NormalizationForm.FormD);
			var sb = new StringBuilder();

			foreach (
				var category in normalized.Where(c =>
					CharUnicodeInfo.GetUnicodeCategory(c) is UnicodeCategory.LowercaseLetter or UnicodeCategory.UppercaseLetter or UnicodeCategory.DecimalDigitNumber ||
					c == '-' || c == '_' || c == ' '))
			{
				sb.Append(category);
			}

			// Letters from other scripts pass the category filter above, and this regex removes
			// them.
			return Regex.Replace(sb.ToString().Replace(' ', '-'), @"[^a-zA-Z0-9\-_]", string.Empty);
		}

		private void QueueHandler()
		{
			UpdateQueueTools.DisplayUpdatePageActions();
		}

		private FirmwareUpdateMode UpdateMode(FirmwareUpdateMode mode)
		{
			return UpdateTools.UpdateMode(mode);
		}

		private void FirmwareBroadcastChangedHandler(object s, Messages.FirmwareBroadcast state)
		{
			Logger.Info(TAG);

			EnsureBridgeLightsObserverMode();
			Refresh();
		}

		// Note! This check should be done only in this page since bridge expected to be idle
		// before and after this page. this will control the bridge. Another thing is
		// that user may move out from this page with Task Manager or from elsewhere.

		private void EnsureBridgeLightsObserverMode()
		{
			// Runs on appear and on each broadcast message, while OnDisappearing resets the mode
			// to Normal.
			var working = FirmwareBroadcaster.Current.IsWorking;
			var waitingForRebooting = FirmwareBroadcaster.Current.IsWaitingForLightsRebooting;

			Logger.Info(TAG, $"working:{working}, waitingForRebooting:{waitingForRebooting}");

			// A running broadcast slows the light polls (Slow), idle keeps them normal (Normal);
			// waiting for a reboot overrides both with polls every 5 s (Fast).
			var mode = working && !waitingForRebooting
				? LightsObserverMode.Slow
				: LightsObserverMode.Normal;

			if (waitingForRebooting)
			{
				mode = LightsObserverMode.Fast;
			}

			Logger.Info(TAG, $"mode:{mode}");

			AckReceiver.Current.SetLightsObserverMode(mode);
		}

		async void INavigationOnlineElement.OnMessage(bool online)
		{
			Logger.Info(TAG, $"online:{online}");

			// When coming online, waits 1 s before refreshing. Going offline refreshes at once,
			// which hides the content.
			if (online)
				{ await Task.Delay(1000); }
			
			Refresh();
		}

		async void ModeButtonClickedHandler(FirmwareUpdateMode mode)
		{
			// _mode.Value still holds the previous mode. When that mode is Auto, the user must
			// confirm, and declining returns before any preference or scheduler change.
			if (_mode.Value == Auto)
			{
				var title = Localization.Current.lights_update_disable_autoupdate_headline;
				var message = Localization.Current.lights_update_disable_autoupdate;
				if (!await SelmerelNavigation.Current.CreateAlert().SetTitle(title).SetMessage(message).DisplayConfirmation())
				{
					return;
				}
			}

			// UpdateTools stores the mode, clears the queue and starts or stops the scheduler.
			// Refresh then re-reads the mode and syncs the radio group.
			UpdateMode(mode);

			Refresh();
		}

		void ModeValueChangedHandler(object sender, ValueChangedEventArgsT<FirmwareUpdateMode> e)
		{
			Logger.Info(TAG, $"oldValue:{e.OldValue} newValue:{e.NewValue}");
		}

		private string GetInfoText(FirmwareUpdateMode mode)
		{
			switch (mode)
			{
				case Auto: return "Firmware update is done in the background. The new version is installed on the next reboot of the lights.";
				case Manual: return "Please choose which lights you want to update.";
				case Batch: return "Batch mode helps you to update many lights at a time.";
				default:
					Logger.Error(TAG, $"unknown mode:{mode}");
					// An unknown mode logs an error and leaves the info text empty.
					return "";
			}
		}

		private View CreateContent(FirmwareUpdateMode mode)
		{
			switch (mode)
			{
				// Batch shows the task list, while Auto and Manual share the product list.
				case Batch: return new FirmwareBroadcastTaskListView();
				default: return new ProductInfoListView(false);

			}
		}

		private void Refresh()
		{
			Logger.Info(TAG);

			// Passing Unknown only reads the stored mode. It writes the preference only when no
			// mode was stored yet.
			var mode = UpdateMode(Unknown);

			// Example: a stored Batch in the old UI becomes Manual through UpdateMode(Manual),
			// which also clears the queue and starts the scheduler.
			if (mode == Batch && !_mode.Buttons.ContainsKey(Batch))
			{
				mode = UpdateMode(Manual);
			}

			// This comparison runs before _mode.Value is updated below, so a mode change or
			// cleared content rebuilds the view. Otherwise the existing view is kept.
			if (_mode.Value != mode || _content.Content == null)
			{
				var content = CreateContent(mode);
				_content.Content = content;
			}

			var online = SystemInfo.Current.IsOnline;

			Logger.Info(TAG, $"online:{online}");

			// Going offline hides the content but keeps it, so coming back online only shows it
			// again.
			_content.Content.IsVisible = online;
			_mode.Value = mode;

			// The queue and start/stop buttons both appear only in Batch mode while online.
			_queueButton.IsVisible =
			_schedulerStartStopButton.IsVisible = mode == Batch && SystemInfo.Current.IsOnline;

			if (_schedulerStartStopButton.IsVisible)
			{
				_schedulerStartStopButton.Refresh();
			}

			if (_info != null)
			{
				_info.Text = GetInfoText(mode);
			}

			DataService.Instance.RefreshProductInfos();
		}

		private void SystemInfoLog()
		{
			Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

			var log= SystemInfo.Current.Log();

			Logger.Info(TAG, log);

			Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
		}
	}
}
