/*
 * One brightness row: lock button, label, flash button and slider in a single-row grid. Lock and
 * flash visibility is read from preferences once, at construction, and a hidden button's column
 * gets zero width. A changed preference therefore only shows up in newly built controls, which
 * BrightnessTab provides by rebuilding. The lock icon follows the button's IsSelected state
 * through PropertyChanged.
 */
using System.ComponentModel;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class BrightnessTabControl : Grid
    {
        /// <summary>
        /// Public so the owning element can wire the buttons and slider.
        /// </summary>
        public readonly SelmerelImageButton LockButton;
        public readonly BrightnessFlashButton FlashButton;
        public readonly CustomSlider Slider;
        private readonly SelmerelLabelGrid _grid;

        public string LabelText
        {
            get => _grid.LabelText;
            set => _grid.LabelText = value;
        }


        public BrightnessTabControl() 
        {
            LockButton = new SelmerelImageButton("ic_action_unsecure.png", false, false)
            {
                IsVisible = SelmerelPref.lock_buttons,
                UnselectedColor = Microsoft.Maui.Graphics.Colors.Transparent,
                HeightRequest = SelmerelSizes.StandardHeight
            };

            LockButton.PropertyChanged += LockButtonOnPropertyChanged;

            FlashButton = new BrightnessFlashButton
            {
                IsVisible = SelmerelPref.flash_buttons
            };

            _grid = new SelmerelLabelGrid();

            Slider = new CustomSlider();

            this.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition
                {
                    Height = SelmerelSizes.StandardHeight
                }
            };

            this.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition 
                {
                    // A width equal to the row height makes the button square; 0 collapses the
                    // column when the button is hidden.
                    Width = LockButton.IsVisible ? SelmerelSizes.StandardHeight : 0
                },
                new ColumnDefinition
                {
                    Width = new GridLength(2, GridUnitType.Star)
                },
                new ColumnDefinition
                {
                    Width = FlashButton.IsVisible ? SelmerelSizes.StandardHeight : 0
                },
                new ColumnDefinition
                {
                    Width = new GridLength(5, GridUnitType.Star)
                }
            };

            ViewExtensions.Children_Add(this, LockButton, 0, 0);
            ViewExtensions.Children_Add(this, _grid, 1, 0);
            ViewExtensions.Children_Add(this, FlashButton, 2, 0);
            ViewExtensions.Children_Add(this, Slider, 3, 0);
        }

        private void LockButtonOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Reacts only to IsSelected changes and ignores all other properties.
            if (e.PropertyName == SelmerelImageButton.IsSelectedProperty.PropertyName) 
            {
                LockButton.ImageName = LockButton.IsSelected ? "ic_action_secure.png" : "ic_action_unsecure.png";
            }
        }
    }
}
