/*
 * Shows a product picture with Bluetooth and Wi-Fi badge images stacked over it, all driven by
 * bindable properties. Setting ProdKey loads the product image, or blanks the view when the
 * product id is 0. Changes to CanBluetooth, CanWifi, IsConnected or ConnectionMethod all rebuild
 * the badges through UpdateOverlayImages, while IsSelected only switches the background between
 * the accent colour and transparent. When constructed as interactive, a touch effect turns taps
 * and long presses into the Clicked and LongPress events.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin
{
    public class ProductImageView : Grid
    {
        /// <summary>
        /// ConnectionMethod shares the IsConnectedChanged callback, so switching the method while
        /// connected moves the connected badge to the other overlay.
        /// </summary>
        public static readonly BindableProperty ConnectionMethodProperty = BindableProperty.Create(
                                                                                        "ConnectionMethod",
                                                                                        typeof(BridgeConnectionMethod),
                                                                                        typeof(ProductImageView),
                                                                                        propertyChanged: IsConnectedChanged);

        public static readonly BindableProperty CanBluetoothProperty = BindableProperty.Create(
                                                                                        "CanBluetooth",
                                                                                        typeof(bool),
                                                                                        typeof(ProductImageView),
                                                                                        false,
                                                                                        propertyChanged: OnCanBluetoothChanged);
        public static readonly BindableProperty CanWifiProperty = BindableProperty.Create(
                                                                                        "CanWifi",
                                                                                        typeof(bool),
                                                                                        typeof(ProductImageView),
                                                                                        false,
                                                                                        propertyChanged: OnCanWifiChanged);

        /// <summary>
        /// Defaults to ProductKey.None; the change callback reads only ProdId from the new key.
        /// </summary>
        public static readonly BindableProperty ProdKeyProperty = BindableProperty.Create(
                                                                                        "ProdKey",
                                                                                        typeof(ProductKey),
                                                                                        typeof(ProductImageView),
                                                                                        ProductKey.None,
                                                                                        propertyChanged: OnProdKeyChanged);

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
                                                                                        "IsSelected",
                                                                                        typeof(bool),
                                                                                        typeof(ProductImageView),
                                                                                        false,
                                                                                        propertyChanged: OnIsSelectedChanged);

        public static readonly BindableProperty IsConnectedProperty = BindableProperty.Create(
                                                                                        "IsConnected",
                                                                                        typeof(bool),
                                                                                        typeof(ProductImageView),
                                                                                        false,
                                                                                        propertyChanged: IsConnectedChanged);

        private readonly SelmerelImage _icon;

        private readonly SelmerelImage _btOverlay;
        private readonly SelmerelImage _wifiOverlay;

        /// <summary>
        /// Mirrors IsSelected, copied in OnIsSelectedChanged, and is the value
        /// UpdateBackgroundColor reads.
        /// </summary>
        private bool _isSelected;

        public event Action Clicked;
        public event Action LongPress;

        public ProductImageView(bool inputTransparent)
        {
            // All three images ignore touch, so taps reach the grid and its touch effect instead
            // of stopping at an image.
            _btOverlay = new SelmerelImage { InputTransparent = true };
            _wifiOverlay = new SelmerelImage { InputTransparent = true };

            _icon = new SelmerelImage
            {
                InputTransparent = true
            };

            // Children added later draw on top, so the icon sits beneath both badges, which all
            // share the grid's single cell.
            Children.Add(_icon);
            Children.Add(_btOverlay);
            Children.Add(_wifiOverlay);

            // With inputTransparent true no touch effect is attached, so Clicked and LongPress are
            // never raised.
            if(!inputTransparent)
            {
                var touchEffect = new TouchEffect(true);
                touchEffect.Clicked += TouchEffectClickedHandler;
                touchEffect.LongPress += TouchEffectLongPressHandler;
                Effects.Add(touchEffect);
            }
        }

        private void TouchEffectClickedHandler()
        {
            this.Clicked?.Invoke();
        }

        /// <summary>
        /// The touch point is dropped; LongPress subscribers receive no location.
        /// </summary>
        private void TouchEffectLongPressHandler(Microsoft.Maui.Graphics.Point point)
        {
            this.LongPress?.Invoke();
        }

        /// <summary>
        /// Called only from OnIsSelectedChanged, so the constructor leaves the grid's default
        /// background until IsSelected first changes.
        /// </summary>
        private void UpdateBackgroundColor()
        {
            BackgroundColor = _isSelected ? SelmerelColors.AccentColor : SelmerelColors.Transparent;
        }

        public BridgeConnectionMethod ConnectionMethod
        {
            get => (BridgeConnectionMethod)GetValue(ConnectionMethodProperty);
            set => SetValue(ConnectionMethodProperty, value);
        }

        public bool CanBluetooth
        {
            get => (bool)GetValue(CanBluetoothProperty);
            set => SetValue(CanBluetoothProperty, value);
        }

        static void OnCanBluetoothChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // The bluetooth, wifi, product-key and connection callbacks cast the bindable directly
            // and assume it is a ProductImageView.
            ProductImageView view = (ProductImageView)bindable;
            view.UpdateOverlayImages();
        }

        public bool CanWifi
        {
            get => (bool)GetValue(CanWifiProperty);
            set => SetValue(CanWifiProperty, value);
        }

        static void OnCanWifiChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ProductImageView view = (ProductImageView)bindable;
            view.UpdateOverlayImages();
        }


        public ProductKey ProdKey
        {
            get => (ProductKey)GetValue(ProdKeyProperty);
            set => SetValue(ProdKeyProperty, value);
        }

        private static void OnProdKeyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ProductImageView view = (ProductImageView)bindable;
            ProductKey newProductKey = (ProductKey)newValue;

            // A zero product id hides both badges and clears the icon. Any later change to a
            // badge-related property calls UpdateOverlayImages, which makes the badges visible
            // again according to CanBluetooth and CanWifi.
            if(newProductKey.ProdId == 0)
            {
                view._btOverlay.IsVisible = false;
                view._wifiOverlay.IsVisible = false;
                view._icon.Source = null;
            }
            else
            {
                view._icon.SetImage(ImageNames.GetProductImageName(newProductKey.ProdId));

                view.UpdateOverlayImages();
            }
        }

        private static void OnIsSelectedChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Unlike the other callbacks, this one type-checks the bindable and does nothing for
            // any other object.
            if(bindable is ProductImageView view)
            {
                view._isSelected = (bool)newvalue;
                view.UpdateBackgroundColor();
            }
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsConnected
        {
            get => (bool)GetValue(IsConnectedProperty);
            set => SetValue(IsConnectedProperty, value);
        }

        static void IsConnectedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ProductImageView view = (ProductImageView)bindable;
            view.UpdateOverlayImages();
        }

        /// <summary>
        /// Badge visibility depends only on CanBluetooth and CanWifi, not on connection state, so a
        /// disconnected device still shows its capability badges.
        /// </summary>
        void UpdateOverlayImages()
        {
            _btOverlay.IsVisible = CanBluetooth;
            _wifiOverlay.IsVisible = CanWifi;

            // Both badges are first reset to the disconnected image, so a previous connected image
            // does not linger after the connection drops or the method changes.
            _btOverlay.SetImage("bridge_bt_disconnected.png");
            _wifiOverlay.SetImage("bridge_wifi_disconnected.png");

            if(IsConnected)
            {
                // At most one badge shows connected: Bluetooth selects the Bluetooth overlay, and
                // every other ConnectionMethod value is treated as Wi-Fi, even when CanWifi is
                // false and that badge is hidden.
                if(ConnectionMethod == BridgeConnectionMethod.Bluetooth)
                {
                    _btOverlay.SetImage("bridge_bt_connected.png");
                }
                else
                {
                    _wifiOverlay.SetImage("bridge_wifi_connected.png");
                }
            }
        }
    }
}
