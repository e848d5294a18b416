/*
 * Builds a page of large tappable buttons, one per kind of bridge connection, and hands the chosen
 * BridgeScanFlags back through a callback. AddBridgeButton2 picks its label text and picture from
 * its flags and raises Clicked with those same flags when tapped. AddBridgePage decides which
 * buttons to show from the platform, BLE support and simulation settings, and subscribes Add to
 * each. Add may show an OK/Cancel prompt first; on OK it pops the page and only then invokes the
 * callback.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    /// <summary>
    /// Two-row button: row 0 holds the text, row 1 the picture, and a tap anywhere on the grid
    /// raises Clicked with the flags given at construction.
    /// </summary>
    public class AddBridgeButton2 : Grid
    {
        private readonly BridgeScanFlags _flags;

        public AddBridgeButton2(BridgeScanFlags flags)
        {
            AutomationId = "add_bridge_button";
            _flags = flags;
            BackgroundColor = Colors.White;
            RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            string labelText;
            // Flags are tested in a fixed order (Bluetooth, WifiAccessPoint, LunaCase, Usb), so
            // the first set flag wins: Bluetooth|ArtNet gets the Bluetooth text, LunaCase|ArtNet
            // the LunaCase text, and ArtNet or ArtNet|Simulation falls through to the default.
            if (flags.HasFlag(BridgeScanFlags.Bluetooth))
            {
                labelText = Localization.Current.sidebar_add_btb_light;
            }
            else if (flags.HasFlag(BridgeScanFlags.WifiAccessPoint))
            {
                labelText = "Press here if you want to add an SelmerelBox by WIFI Access Point.";
            }
            else if (flags.HasFlag(BridgeScanFlags.LunaCase))
            {
                labelText = "Press here if you want to add a LunaBulb PrepCase.";
            }
            else if (flags.HasFlag(BridgeScanFlags.Usb))
            {
                labelText = "Press here if you want to add an USB COM port";
            }
            else
            {
                labelText = Localization.Current.sidebar_add_asterabox;
            }

            var label = new SelmerelLabel
            {
                Text = labelText,
                TextColor = Colors.Black,
                FontSize = SelmerelSizes.Small * 2,
                HorizontalOptions = LayoutOptions.Center,
            };

            Children.Add(label);

            // Same order as the text, but Usb has no picture of its own and keeps the default box
            // image.
            string imageName = "btb_add_box.png";
            if (flags.HasFlag(BridgeScanFlags.Bluetooth))
            {
                imageName = "btb_add_light.png";
            }
            else if (flags.HasFlag(BridgeScanFlags.WifiAccessPoint))
            {
                imageName = "btb_add_box_wifi.png";
            }
            else if (flags.HasFlag(BridgeScanFlags.LunaCase))
            {
                imageName = "btb_add_luna_case.png";
            }

            var image = new Image
            {
                HeightRequest = SelmerelSizes.ScreenWidth/2,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                Source = ResourceHelper.GetImageSource(imageName),
            };
            // Places the picture in column 0, row 1, under the label that Children.Add put in row
            // 0.
            this.Children_Add(image, 0, 1);

            var tap = new TapGestureRecognizer();
            tap.Tapped += TappedHandler;
            GestureRecognizers.Add(tap);
        }

        private void TappedHandler(object sender, TappedEventArgs e)
        {
            Clicked?.Invoke(_flags);
        }

        public event Action<BridgeScanFlags> Clicked;
    }

    public class AddBridgePage : SelmerelPage
    {
        private readonly Action<BridgeScanFlags> _callback;

        public AddBridgePage(Action<BridgeScanFlags> callback)
        {
            _callback = callback;

            Title = Localization.Current.todo_add_bluetoothbridge;

            var stackLayout = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(20, 10)
            };

            if (SystemInfo.Current.IsWindows)
            {
                // The USB button is only offered when running on Windows.
                var usb = new AddBridgeButton2(BridgeScanFlags.Usb);
                usb.Clicked += Add;
                stackLayout.Children.Add(usb);
            }
            BridgeScanFlags boxFlags = BridgeScanFlags.ArtNet;
            // Simulation is added to the ArtNet flags in dev simulation mode or on a virtual
            // device, so the callback receives ArtNet|Simulation.
            if (AppFeatures.Dev.SimulateBridge || SystemInfo.Current.VirtualDevice)
            {
                boxFlags |= BridgeScanFlags.Simulation;
            }
            var wireless2 = new AddBridgeButton2(boxFlags);
            wireless2.Clicked += Add;
            stackLayout.Children.Add(wireless2);

            // BLE support is read once and gates both the Bluetooth button and the LunaCase button
            // further down.
            var isBleSupported = SelmerelContainer.Current.Resolve<INativeService>().IsBleSupported();
            if (isBleSupported)
            {
                var flags = BridgeScanFlags.Bluetooth | BridgeScanFlags.ArtNet;
                if (AppFeatures.Dev.SimulateBridge || SystemInfo.Current.VirtualDevice)
                {
                    flags |= BridgeScanFlags.Simulation;
                }
                var bluetooth = new AddBridgeButton2(flags);
                bluetooth.Clicked += Add;
                stackLayout.Children.Add(bluetooth);
            }

            var accessPoint = new AddBridgeButton2(BridgeScanFlags.WifiAccessPoint);
            accessPoint.Clicked += Add;
            stackLayout.Children.Add(accessPoint);

            if (isBleSupported)
            {
                var prepCase = new AddBridgeButton2(BridgeScanFlags.LunaCase | BridgeScanFlags.ArtNet);
                prepCase.Clicked += Add;
                stackLayout.Children.Add(prepCase);
            }
            SetScrollContent(stackLayout);
        }

        /// <summary>
        /// Picks a confirmation message with its own priority order: Bluetooth first, then LunaCase
        /// (no prompt at all), then ArtNet; every other flag set, WifiAccessPoint and Usb included,
        /// gets the literal access-point text.
        /// </summary>
        private async void Add(BridgeScanFlags flags)
        {
            string message;
            if (flags.HasFlag(BridgeScanFlags.Bluetooth))
            {
                message = Localization.Current.todo_selmerel_recommendation_connection;
            }
            else if (flags.HasFlag(BridgeScanFlags.LunaCase))
            {
                message = null;
            }
            else if (flags.HasFlag(BridgeScanFlags.ArtNet))
            {
                message = Localization.Current.todo_selmerel_recommendation_box;
            }
            else
            {
                message = "Make sure that SelmerelBox Access Point is enabled and press OK";
            }

            // A null or empty message skips the prompt, so LunaCase goes straight to closing the
            // page.
            if (!string.IsNullOrEmpty(message))
            {
                if (!await SelmerelNavigation.Current.CreateAlert().SetMessage(message).DisplayConfirmationOkCancel())
                {
                    // Cancel leaves the page open and the callback is never called.
                    return;
                }
            }

            // The page is popped before the callback runs, so whatever the callback does happens
            // after this page has left the navigation stack.
            await SelmerelNavigation.Current.PopAsync();
            _callback?.Invoke(flags);
        }
    }

}
