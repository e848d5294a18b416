/*
 * Lets the user pick a firmware version for a product and prepares it for a legacy radio update
 * before handing off to LegacyUpdateMainPage. PushForProduct shows an action sheet of the
 * available versions, and the chosen one builds a page through CreateForProduct; CreateForFirmware
 * skips the sheet when the firmware is already known. Each time the page appears, Load waits a
 * second, checks that the RF region is known, runs the firmware stream through the shared
 * LegacyUpdater and only then enables Next. A failure alerts the user and returns to the root
 * page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    /// <summary>
    /// Page for loading lights firmware.
    /// Called from LegacyUpdateStartPage.
    /// </summary>
    public class LegacyUpdateLoadPage : SelmerelPage
    {
        private const string TAG = "FirmwareBroadcast/LegacyUpdateLoadPage";

        /// <summary>
        /// The page is pushed only from an entry's callback, so dismissing the sheet without
        /// choosing a version pushes nothing.
        /// </summary>
        public static void PushForProduct(Product product)
        {
            var sheet = SelmerelNavigation.Current.CreateActionSheet().AddCancel();
            AddProductVersionsCommands(sheet, product, version =>
            {
                var page = CreateForProduct(product, version);
                SelmerelNavigation.Current.PushAsync(page);
            });
            sheet.Display();
        }

        /// <summary>
        /// Offers at most three entries, in the order latest, last, custom, and adds each one only
        /// when the collection returns a non-null version; if all three are null, the sheet holds
        /// only what the caller already added.
        /// </summary>
        private static void AddProductVersionsCommands(SelmerelAlert sheet, Product product, Action<FirmwareVersion> callback)
        {
            var collection = product.Firmwares;
            var latest = collection.GetLatest();
            var last = collection.GetLast();
            var custom = collection.GetCustom();

            var all = new List<FirmwareVersionAndText>();
            if (latest != null)
            {
                all.Add(new FirmwareVersionAndText { Text = $"to latest {latest}", Version = latest });
            }
            if (last != null)
            {
                all.Add(new FirmwareVersionAndText { Text = $"to last {last}", Version = last});
            }
            if (custom != null)
            {
                all.Add(new FirmwareVersionAndText { Text = $"to custom {custom}", Version = custom});
            }
            // A foreach variable is fresh on each iteration, so every lambda captures its own item
            // and passes that entry's version to the callback.
            foreach (var item in all)
            {
                sheet.AddItem(item.Text, () =>
                {
                    callback(item.Version);
                });
            }
        }

        private static LegacyUpdateLoadPage CreateForProduct(Product product, FirmwareVersion version)
        {
            var firmware = product.Firmwares.GetFirmware(version);
            return new LegacyUpdateLoadPage(firmware);
        }

        public static LegacyUpdateLoadPage CreateForFirmware(ProductFirmware firmware)
        {
            return new LegacyUpdateLoadPage(firmware);
        }
        
        private class FirmwareVersionAndText
        {
            public FirmwareVersion Version { get; set; }
            public string Text { get; set; }
        }

        private readonly ProductFirmware _firmware;
        private readonly Label _info;
        private readonly SelmerelButton _nextButton;

        private LegacyUpdateLoadPage(ProductFirmware firmware)
        {
            Logger.Info(TAG, $"firmware: {firmware}");
            _firmware = firmware;

            Title = Localization.Current.sidebar_update_lights;

            var title = new SelmerelLabel
            {
                Text = Localization.Current.lights_update_legacy_loaded,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
            };
            _info = new SelmerelLabel
            {
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
            };
            // Title and info span both star columns, row 1 holds no view and acts as a
            // fixed-height gap between them, and the two buttons split row 3 equally.
            const Int32 columnCount = 2;
            var cancelButton = new SelmerelButton(false)
            {
                Text = Localization.Current.general_cancel,
                TextColor = SelmerelColors.TextColor,
                HorizontalOptions = LayoutOptions.Fill,
            };
            cancelButton.Clicked += CancelButtonOnClickedHandler;
            // Next stays disabled until Load has processed the firmware without error.
            _nextButton = new SelmerelButton(false)
            {
                IsEnabled = false,
                Text = Localization.Current.general_next,
                TextColor = SelmerelColors.TextColor,
                HorizontalOptions = LayoutOptions.Fill,
            };
            _nextButton.Clicked += NextButtonOnClickedHandler;
            var view = new Grid
            {
                Padding = SelmerelSizes.EditorPadding,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = SelmerelSizes.StandardHeight},
                    new RowDefinition {Height = SelmerelSizes.StandardHeight},
                    new RowDefinition {Height = SelmerelSizes.StandardHeight},
                    new RowDefinition {Height = GridLength.Star},
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = GridLength.Star},
                    new ColumnDefinition {Width = GridLength.Star},
                },
            };
            ViewExtensions.Children_Add(view, title, 0, 0);
            ViewExtensions.Children_Add(view, _info, 0, 2);
            ViewExtensions.Children_Add(view, cancelButton, 0, 3);
            ViewExtensions.Children_Add(view, _nextButton, 1, 3);
            Grid.SetColumnSpan(title, columnCount);
            Grid.SetColumnSpan(_info, columnCount);

            SetScrollContent(view);
        }

        /// <summary>
        /// Load runs on every appearance, including a return from LegacyUpdateMainPage, so the
        /// firmware is processed again and Next is re-enabled only after that succeeds.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Logger.Info(TAG, "");
            Load();
        }

        private void CancelButtonOnClickedHandler(object sender, EventArgs e)
        {
            SelmerelNavigation.Current.PopAsync();
        }

        private void NextButtonOnClickedHandler(object sender, EventArgs e)
        {
            Logger.Info(TAG, "");
            var page = new LegacyUpdateMainPage(_firmware);
            SelmerelNavigation.Current.PushAsync(page);
        }

        /// <summary>
        /// The method is async void and nothing awaits it, so every exception has to be caught here
        /// rather than escape to a caller.
        /// </summary>
        private async void Load()
        {
            Logger.Info(TAG, "");
            try
            {
                _nextButton.IsEnabled = false;
                // Next is disabled before the one-second pause, so a page that reappears cannot
                // move on while the firmware is being read again.
                await Task.Delay(1000);

                // The region must be known before anything is sent over radio; DEFAULT_255 is
                // treated as unknown.
                if (SelmerelPref.sp_rf_region == RadioFreqRegion.DEFAULT_255)
                {
                    throw new Exception("RF Region unknown");
                }

                var updater = LegacyUpdater.Current;
                // The stream is disposed as soon as ProcessUpdate returns, and the info label
                // shows the product name and version taken from the firmware record.
                using (var stream = _firmware.GetValueStream())
                {
                    var info = updater.ProcessUpdate(stream);
                    
                    var prodName = info.ProductName;
                    var version = info.Version;
                    prodName = _firmware.Product.Name;
                    version = _firmware.Version;
                    _info.Text = $"{prodName} V{version} ({info.BytesTotal/1024} KB)";
                    _info.Text = $"{prodName} V{version}";
                    Logger.Info(TAG, "");
                }

                BridgeLightObserverCommander.Control(0);
                _nextButton.IsEnabled = true;
            }
            catch (Exception e)
            {
                // Any exception, including the unknown-region one, shows the alert with its
                // message and then returns to the root page, so Next is never enabled for firmware
                // that failed processing.
                Logger.Warn(TAG, e, "");
                await SelmerelNavigation.Current.DisplayAlert("The firmware is corrupted." + Environment.NewLine + e.Message);
                SelmerelNavigation.Current.PopToRootAsync();
            }
            finally
            {
                Logger.Info(TAG, "");
            }
        }
    }
}
