/*
 * Builds one row of the targets list as a seven-column, three-row grid whose children are driven
 * by bindings to a TargetCellViewModel. A background fills the whole cell at the back. Over it sit
 * the target icon, a transparent tap area, the name label and, for set targets, a brightness
 * button with the percentage under it, a last-program icon and an identify button; a restore
 * button takes their place for deleted targets. Taps, clicks and long presses go to small handlers
 * that forward to the view model read from BindingContext, so a cell needs that binding context
 * before any interaction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class TargetCell : Grid
    {
        private TargetCellViewModel ViewModel => BindingContext as TargetCellViewModel;

        public TargetCell()
        {
            // Shared by the middle row height and the icon, program and identify column widths, so
            // those controls get square 54 by 54 cells.
            const int iconSize = 54;

            RowSpacing = 0;
            ColumnSpacing = 5;

            // Rows are a 5-unit top pad, the 54-unit content row and a 5-unit bottom pad; the
            // brightness button and detail text span into a pad to gain extra height.
            RowDefinitions.Add(new RowDefinition {Height = new GridLength(5)});
            RowDefinitions.Add(new RowDefinition {Height = new GridLength(iconSize)});
            RowDefinitions.Add(new RowDefinition {Height = new GridLength(5)});

            // Columns in order: zero-width edge, target icon, name (takes the remaining width),
            // auto-sized column for brightness and detail, program icon, identify button,
            // zero-width edge; the column indices used below refer to this order.
            ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(0)});
            ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(iconSize)});
            ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
            ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(iconSize)});
            ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(iconSize)});
            ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(0)});

            // Spans all 7 columns and 3 rows, so the pads also get the default background; it is
            // added first so every later child is drawn above it.
            var bg = new BoxView {BackgroundColor = SelmerelColors.DefaultBackgroundColor};
            this.Children_Add(bg, 0, 0);
            Grid.SetColumnSpan(bg, 7);
            Grid.SetRowSpan(bg, 3);

            var icon = new SkiaTargetIconBindable
            {
                InputTransparent = true,
                IsFillFrame = true,
                WithTitle = false,
                IsSelected = false,
                BorderSize = SelmerelSizes.EffectRendererBorder,
                IsIconStretched = true
            };
            // The selection highlight follows the view model's IsSelected, which the list view
            // refreshes when a selection update arrives.
            icon.SetBinding(SkiaIconBase.IsSelectedProperty, "IsSelected");
            this.Children_Add(icon, 1, 1);

            // Transparent box that takes taps for selecting the target; it is added before the
            // right-hand controls, so those are drawn above it and keep their own input.
            var textHit = new BoxView {BackgroundColor = Colors.Transparent, InputTransparent = false};
            var textTap = new TapGestureRecognizer();
            textTap.Tapped += TargetTapHandler;
            textHit.GestureRecognizers.Add(textTap);
            this.Children_Add(textHit, 1, 1);
            Grid.SetColumnSpan(textHit, 5);
            // A span of 5 covers columns 1 to 5, so a tap anywhere from the icon to the identify
            // button that no later control takes selects the target; in arrange mode the span
            // drops to 1 and only the icon column stays tappable. The binding replaces the span of
            // 5 set just above.
            textHit.SetBinding(Grid.ColumnSpanProperty, nameof(TargetCellViewModel.IsArranging), converter: new FuncConverter<bool, int>(value => value ? 1 : 5));

            // Input-transparent so taps on the name fall through to the tap box below.
            var label = new DoubleLabel {InputTransparent = true};
            this.Children_Add(label, 2, 1);

            var brightnessButton = new SelmerelImageButton("ic_action_brightness_high.png", false);
            brightnessButton.SetBinding(IsVisibleProperty, "IsIconsVisible");
            brightnessButton.SetBinding(SelmerelImageButton.IsSelectedProperty, "IsBrightnessSelected");
            brightnessButton.Clicked += BrightnessButtonClickedHandler;
            // Starts in the top pad row and spans into the content row of the auto column, so it
            // sits above the detail text that shares this column.
            this.Children_Add(brightnessButton, 3, 0);
            Grid.SetRowSpan(brightnessButton, 2);

            var microLabel = new SelmerelMicroLabel
            {
                InputTransparent = true,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End
            };
            microLabel.SetBinding(Label.TextProperty, "Detail");
            microLabel.SetBinding(IsVisibleProperty, "IsIconsVisible");
            // Spans the content row and bottom pad with end-aligned text, which puts the
            // percentage at the bottom, under the brightness button.
            this.Children_Add(microLabel, 3, 1);
            Grid.SetRowSpan(microLabel, 2);

            // Tap area for editing the last program; programIcon shares its cell and is
            // input-transparent, so taps on the icon reach this box.
            var programHit = new BoxView {BackgroundColor = Colors.Transparent, InputTransparent = false};
            var programTap = new TapGestureRecognizer();
            programTap.Tapped += ProgramTappedHandler;
            programHit.GestureRecognizers.Add(programTap);
            programHit.SetBinding(IsVisibleProperty, "IsIconsVisible");
            this.Children_Add(programHit, 4, 1);
            var programIcon = new ProgramIconView
            {
                WithTitle = false,
                InputTransparent = true,
                BorderSize = SelmerelSizes.EffectRendererBorder,
                IsIconStretched = true
            };
            programIcon.SetBinding(IsVisibleProperty, "IsIconsVisible");
            programIcon.SetBinding(SkiaIconBase.IsSelectedProperty, "IsLastProgramSelected");
            programIcon.SetBinding(ProgramIconView.ProgramProperty, "ExistingLastProgram");
            this.Children_Add(programIcon, 4, 1);

            var identifyButton = new SelmerelImageButton("icon_identify.png", true, true)
            {
                UnselectedColor = SelmerelColors.DefaultBackgroundColor
            };
            identifyButton.SetBinding(IsVisibleProperty, "IsIconsVisible");
            identifyButton.SetBinding(SelmerelImageButton.IsSelectedProperty, "IsIdentifyActive");
            this.Children_Add(identifyButton, 5, 1);
            // A click toggles identify for this target only; a long press sets it for every set
            // target in the list.
            identifyButton.Clicked += IdentifyButtonClickedHandler;
            identifyButton.LongPress += IdentifyButtonLongPressHandler;

            var restoreButton = new SelmerelButton
            {
                Text = Localization.Current.targets_restore,
                IsVisible = false,
                BackgroundColor = Colors.Transparent,
                FontSize = SelmerelSizes.Micro,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Colors.Red
            };
            // Shown only for deleted targets, in columns 3 to 5, the space the brightness, program
            // and identify controls use; IsIconsVisible, which those controls bind to, is false
            // for deleted targets.
            restoreButton.SetBinding(IsVisibleProperty, "IsDeleted");
            restoreButton.Clicked += RestoreButtonClickedHandler;
            this.Children_Add(restoreButton, 3, 1);
            Grid.SetColumnSpan(restoreButton, 3);

            textHit.SetBinding(IsVisibleProperty, "IsDeleted", converter: new BoolInvertConverter());

            // An All-type target gets all_target_prefix, a space, then its localized name; any
            // other type gets the localized name alone. The binding reads Target, not the view
            // model's Text.
            label.SetBinding(DoubleLabel.TitleProperty, "Target", converter: new FuncConverter<ITarget, string>(target => (target.Type == TargetTypes.All ? Localization.Current.all_target_prefix + " " : string.Empty) + Localization.Localize(target.Name)));
            // Deleted targets show the localized deleted note in parentheses as detail and a dark
            // gray title; other targets show no detail and a white title.
            label.SetBinding(DoubleLabel.DetailProperty, "IsDeleted", converter: new FuncConverter<bool, string>(deleted => deleted ? "(" + Localization.Current.targets_deleted + ")" : string.Empty));
            label.SetBinding(Label.TextColorProperty, "IsDeleted", converter: new FuncConverter<bool, Color>(deleted => deleted ? Colors.DarkGray : Colors.White));

            // Deleted targets draw their icon at half opacity.
            icon.SetBinding(OpacityProperty, "IsDeleted", converter: new FuncConverter<bool, double>(deleted => deleted ? 0.5 : 1.0));
            icon.SetBinding(SkiaTargetIconBindable.TargetProperty, "Target");
        }

        /// <summary>
        /// Every handler forwards to the view model; ViewModel is null when BindingContext is not a
        /// TargetCellViewModel, and the call would then throw.
        /// </summary>
        private void ProgramTappedHandler(object sender, System.EventArgs e)
        {
            ViewModel.EditProgram();
        }

        private void TargetTapHandler(object sender, System.EventArgs e)
        {
            ViewModel.OnTargetTappedHandler();
        }

        private void RestoreButtonClickedHandler(object sender, System.EventArgs e)
        {
            ViewModel.OnRestoreTappedHandler();
        }

        private void BrightnessButtonClickedHandler()
        {
            ViewModel.OnBrightnessTapped();
        }

        private void IdentifyButtonClickedHandler()
        {
            ViewModel.OnIdentifyTapped();
        }

        /// <summary>
        /// Identify-all takes this row's current identify state and applies its opposite to all set
        /// targets.
        /// </summary>
        private void IdentifyButtonLongPressHandler()
        {
            ViewModel.OnIdentifyAllTapped();
        }
    }
}
