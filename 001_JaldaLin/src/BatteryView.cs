/*
 * Shows battery state as a single-cell grid that stacks three layers: the canvas gauge, a state
 * icon, and a numeric level label. State arrives through the BatteryUpdate bindable property or
 * the public Update. Both store the flags and level and then call Refresh. Refresh decides whether
 * the label shows, picks the icon type, colours the gauge, and starts or stops the charging
 * animation, then calls UpdateImage. GetImageType reads the label's visibility, so Refresh must
 * set that visibility before it asks for the type.
 */
namespace JaldaLin
{
    public class BatteryView : Grid
    {
        /// <summary>
        /// Changes go through OnBatteryUpdateChanged to Update. A null value or a value of another
        /// type is ignored.
        /// </summary>
        public static readonly BindableProperty BatteryUpdateProperty = BindableProperty.Create(nameof(BatteryUpdate), typeof(BatteryUpdateData), typeof(BatteryView), null, BindingMode.OneWay, propertyChanged: OnBatteryUpdateChanged);
        private ImageTypes _imageType;
        /// <summary>
        /// All three children share row 0 and column 0. Children added later draw on top, so the
        /// label sits over the icon, which sits over the gauge.
        /// </summary>
        private readonly BatteryNormalView _normal;
        private readonly Image _image;
        private readonly Label _label;
        private bool _isOnAc;
        private bool _isCharging;
        private bool _nyx;
        private int _level;

        public BatteryView(Action serviceInfoAction = null)
        {
            Padding = 0;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            IsClippedToBounds = true;
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition
                {
                    Height = GridLength.Star
                }
            };
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    Width = GridLength.Star
                },
            };

            _normal = new BatteryNormalView()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                WidthRequest = SelmerelSizes.StandardHeight,
                HeightRequest = SelmerelSizes.StandardHeight,
            };
            Children.Add(_normal);

            _image = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = SelmerelSizes.StandardHeight,
                HeightRequest = SelmerelSizes.StandardHeight,
            };
            Children.Add(_image);

            _label = new SelmerelMicroLabel
            {
                MaxLines = 1,
                LineBreakMode = LineBreakMode.NoWrap,
                FontSize = SelmerelSizes.Small,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            Children.Add(_label);

            if (serviceInfoAction != null)
            {
                // The recognizer is attached only when an action is supplied. It receives the
                // action and the count 7.
                MultiTapGestureRecognizer longGestureRecognizer = new(serviceInfoAction, 7);
                GestureRecognizers.Add(longGestureRecognizer);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Skips the -1 size that MAUI reports before layout. With a height of 44, the font
            // becomes 8.8 and the bottom margin 44/8 - 4 = 1.5.
            if (width > -1 && height > -1)
            {
                // Adjust the FontSize and Margin based on the available height of the ContentView.
                _label.FontSize = height / 5;
                _label.Margin = new(0, 3, 0, height / 8 - 4);
            }
        }
        public BatteryUpdateData BatteryUpdate
        {
            get => (BatteryUpdateData)GetValue(BatteryUpdateProperty);
            set => SetValue(BatteryUpdateProperty, value);
        }

        private static void OnBatteryUpdateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The pattern match rejects both a null new value and a view of another type.
            if (bindable is not BatteryView view || newValue is not BatteryUpdateData update)
            {
                return;
            }

            view.Update(update);
        }

        private void Update(BatteryUpdateData update)
        {
            if (update == null)
            {
                return;
            }

            Update(update.IsOnAc, update.IsCharging, update.Level, update.Nyx);
        }

        public void Update(bool isOnAC, bool isCharging, int level, bool nyx)
        {
            // A full battery that reports charging is shown as not charging, so the gauge stays
            // static at 100 instead of looping the animation.
            if (level.Equals(100) && isCharging)
            {
                //At 100% percent and charging
                isCharging = false;
            }
            _isOnAc = isOnAC;
            _isCharging = isCharging;
            _level = level;
            _nyx = nyx;

            if (_nyx)
            {
                // In nyx mode, levels 201 and 202 are not percentages. They select the NYXUSB and
                // NYXDcIn icons in GetImageType, and the AC and charging flags are cleared for
                // them.
                if (_level == 201 || _level == 202)
                {
                    _isOnAc = false;
                    _isCharging = false;
                }
            }
            Refresh();
        }

        /// <summary>
        /// Icon states. Normal has no file in GetImageFromState, so it shows the gauge alone.
        /// </summary>
        private enum ImageTypes
        {
            Normal,
            AcPlugNoBattery,
            UpperAcPlug,
            AcPlug,
            NoBattery,
            NYXSkewNoBattery,
            NYXSkewBattery,
            NYXUSB,
            NYXDcIn
        }

        private void Refresh()
        {
            // Only 1 to 100 count as a level. Values such as 0, 201 or 255 hide the label.
            var showLevel = _level > 0 && _level <= 100;
            _label.IsVisible = showLevel;
            // This must follow the label visibility line, because GetImageType reads
            // _label.IsVisible.
            _imageType = GetImageType();

            // Charging is always High. Otherwise the level picks the colour: 10 is Low, 11 and 89
            // are Medium, and 90 is High.
            var color = _isCharging ? SelmerelColors.HighColor : (_level <= 10 ? SelmerelColors.LowColor : (_level < 90 ? SelmerelColors.MediumColor : SelmerelColors.HighColor));
            _normal.Color = color;
            if (_label.IsVisible)
            {
                _label.Text = _level.ToString();
                // The label drops to the bottom when the icon takes the upper area. The comparison
                // avoids reassigning an unchanged layout option.
                var verticalOption = _imageType == ImageTypes.UpperAcPlug || _imageType == ImageTypes.NYXSkewBattery ? LayoutOptions.End : LayoutOptions.Center;
                if (!_label.VerticalOptions.Equals(verticalOption))
                {
                    _label.VerticalOptions = verticalOption;
                }
            }

            var isRunning = _normal.IsAnimationRunning();
            // While charging, the animation drives Progress, so the real level is not written to
            // the gauge.
            if (_isCharging)
            {
                _normal.IsCharging = true;
                if (!isRunning)
                {
                    _normal.RunAnimation();
                }
            }
            else
            {
                if (isRunning)
                {
                    _normal.StopAnimation();
                }
                // _isCharging is false in this branch, so IsCharging becomes false and any
                // remaining repeat of the animation stops.
                SetBoxSizeFromLevel(_level, _isCharging);
            }

            UpdateImage();
        }


        private void SetBoxSizeFromLevel(int level, bool charging)
        {
            _normal.Progress = level;
            _normal.IsCharging = charging;
        }

        private ImageTypes GetImageType()
        {
            var validLevel = _level > 0 && _level <= 100;
            // nyx treats any level outside 1 to 100 as no battery. Otherwise only 255 means no
            // battery.
            var noBattery = _nyx ? !validLevel : _level == 255;
            var showLevel = _label.IsVisible;

            ImageTypes type;
            // Charging always starts from Normal, but the nyx block below may still replace it.
            if (_isCharging)
            {
                type = ImageTypes.Normal;
            }
            else
            {
                if (_isOnAc)
                {
                    if (noBattery == true)
                    {
                        //No battery
                        type = ImageTypes.AcPlugNoBattery;
                    }
                    else
                    {
                        if (showLevel)
                        {
                            type = ImageTypes.UpperAcPlug;
                        }
                        else
                        {
                            type = ImageTypes.AcPlug;
                        }
                    }
                }
                else
                {
                    if (noBattery == true)
                    {
                        type = ImageTypes.NoBattery;
                    }
                    else
                    {
                        type = ImageTypes.Normal;
                    }
                }
            }
            // Trace: non-nyx, on AC, not charging, level 50 gives showLevel true and noBattery
            // false, so the type is UpperAcPlug. In nyx mode, 201 and 202 override whatever was
            // chosen above.
            if (_nyx)
            {
                //Nyx
                if (_level.Equals(201))
                {
                    //USB
                    type = ImageTypes.NYXUSB;
                }
                else if (_level.Equals(202))
                {
                    //DCIN
                    type = ImageTypes.NYXDcIn;
                }
                else
                {
                    if (_isOnAc)
                    {
                        // The earlier AC choice is replaced by the skew variant, which depends on
                        // whether the label shows.
                        type = showLevel ? ImageTypes.NYXSkewBattery : ImageTypes.NYXSkewNoBattery;
                    }
                }
            }

            return type;
        }

        private string GetImageFromState()
        {
            // Normal and any unlisted value map to null, which hides the image in UpdateImage.
            return _imageType switch
            {
                ImageTypes.NoBattery => "icon_battery_nobattery.png",
                ImageTypes.AcPlugNoBattery => "icon_battery_acplug_nobattery.png",
                ImageTypes.AcPlug => "icon_battery_acplug.png",
                ImageTypes.UpperAcPlug => "icon_battery_upperacplug.png",
                ImageTypes.NYXUSB => "icon_battery_usb.png",
                ImageTypes.NYXSkewBattery => "icon_battery_screwsocket.png",
                ImageTypes.NYXSkewNoBattery => "icon_battery_screwsocket_nobattery.png",
                ImageTypes.NYXDcIn => "icon_battery_dc_in.png",
                _ => null,
            };
        }

        /// <summary>
        /// Last resolved file name. It lets repeated refreshes with the same state skip reloading
        /// the image.
        /// </summary>
        private string _oldImageSource;

        private void UpdateImage()
        {
            // The gauge stays visible for types where the battery body and its level remain
            // meaningful. The icon is overlaid on it.
            _normal.IsVisible = _imageType == ImageTypes.Normal || _imageType == ImageTypes.AcPlug || _imageType == ImageTypes.UpperAcPlug || _imageType == ImageTypes.NYXSkewBattery;
            var source = GetImageFromState();
            var hasSource = !string.IsNullOrEmpty(source);

            // Image visibility and source change only when the file name differs from the last
            // one.
            if (_oldImageSource == source)
            {
                return;
            }
            _oldImageSource = source;
            _image.IsVisible = hasSource;
            if (!hasSource)
            {
                return;
            }
            _image.Source = ResourceHelper.GetImageSource(source);
        }
    }
}
