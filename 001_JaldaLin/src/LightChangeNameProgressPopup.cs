/*
 * Runs a list of name-change items one after another, showing either a wait message or, in
 * assistant mode, a view bound to the current item. Processing starts when the popup appears: each
 * enabled item gets a new LightChangeNameWorker whose task is awaited, and the first failure stops
 * the loop. CoreService's HighPriority flag is set while the popup is visible. The popup closes
 * with OK only when the last worker that ran reported success.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System.Collections.Generic;

namespace JaldaLin
{
    public class LightChangeNameProgressPopup : BasePopup
    {
        const string TAG = "LightChangeName/LightChangeNameProgressPopup";

        private readonly LightChangeNameItemView? _info;
        private readonly IEnumerable<LightChangeNameItem> _items;
        /// <summary>
        /// Worker for the item in progress, kept so Cancel can reach it; null between items and
        /// after processing.
        /// </summary>
        private LightChangeNameWorker? _worker;

        public LightChangeNameProgressPopup(IEnumerable<LightChangeNameItem> items, bool assistant = false)
        {
            Logger.Info(TAG, $"assistant:{assistant}");
            this.Title = AppInfo.AppName;

            if (assistant)
            {
                _info = new LightChangeNameItemView();
                Content = _info;
            }
            else
            {
                var text = new SelmerelLabel()
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = Localization.Current.general_please_wait
                };
                Content = text;
            }

            Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            foreach (var item in items)
            {
                Logger.Info(TAG, $"item:{item}");
            }
            Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");

            _items = items;

            this.AddButton(Localization.Current.general_cancel, CancelHandler);
        }

        protected override void OnAppearing()
        {
            Logger.Info(TAG);

            base.OnAppearing();

            CoreService.Current.HighPriority = true;

            this.Process();
        }

        protected override void OnDisappearing()
        {
            Logger.Info(TAG);

            base.OnDisappearing();
            CoreService.Current.HighPriority = false;
        }

        void CancelHandler(object sender, EventArgs e)
        {
            Logger.Info(TAG);
            // Cancelling the running worker cancels its task, so the await in Process throws, the
            // catch records failure and the popup closes with Cancel; with no worker running the
            // button does nothing.
            _worker?.Cancel();
        }

        private void Close(bool success)
        {
            Logger.Info(TAG, $"success:{success}");
            this.PopupResult = success ? PopupResult.OK : PopupResult.Cancel;
            SelmerelNavigation.Current.ClosePopup(this);
        }
        private async void Process()
        {
            Logger.Info(TAG);
            // Stays false if no item is enabled, so an empty or all-disabled list closes with
            // Cancel; disabled items after a success keep the earlier true.
            bool success = false;
            try
            {
                foreach (var item in _items)
                {
                    _worker = new LightChangeNameWorker();

                    Logger.Info(TAG, $">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                    Logger.Info(TAG, $"info:{item}");

                    // Disabled items are skipped without starting their worker.
                    if (!item.IsEnabled)
                    {
                        continue;
                    }

                    if (_info != null)
                    {
                        _info.BindingContext = item;
                    }

                    success = await _worker.Start(item);
                    Logger.Info(TAG, $"success:{success}");
                    if (!success)
                    {
                        break; // aborted
                    }

                    Logger.Info(TAG, $"<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");

                    _worker = null;
                }
            }
            catch (Exception e)
            {
                success = false;
                Logger.Warn(TAG, e);
            }
            finally
            {
                _worker = null;
            }
            // Reached after success, failure or a caught exception, so the popup closes once
            // processing ends.
            Close(success);
        }
    }
}
