/*
 * Lets the user pick a color through interchangeable sheets: a color wheel, a favorites list,
 * indexed color lists, an HSI editor and a favorite editor. A toolbar radio group picks the sheet,
 * and its ValueChanged event drives ShowSheet. ShowSheet builds the new sheet and hosts it in one
 * of two places. The wheel goes inline in this grid's bottom row. Every other sheet goes in an
 * overlay grid placed in the editor and moved to sit under the toolbar. Action buttons are shown
 * or hidden from the current sheet's type, and color changes go to the shared IColorHolder through
 * a CanUpdateColor/UpdateColor pair.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public class ColorSelectorView : Grid, IColorSelector, ISizeAllocatedMixinClient
    {
        /// <summary>
        /// Passed only to the indexed colors sheet when it is built.
        /// </summary>
        private readonly IReadOnlyList<IndexedColorList> _indexedColors;

        /// <summary>
        /// Owns the color being edited, its update gate and the scrolling to this view.
        /// </summary>
        private readonly IColorHolder _holder;

        private readonly SelmerelImageButton _deleteFavoriteButton;
        private readonly SelmerelImageButton _editFavoriteButton;
        private readonly SelmerelImageButton _sortFavoritesButton;

        private readonly SelmerelImageButton _saveFavoriteButton;
        private readonly SelmerelImageButton _addFavoriteButton;

        /// <summary>
        /// Hosts the wheel sheet inline in row 3, so the wheel scrolls with the editor.
        /// </summary>
        private readonly ContentView _colorWheelContainer;
        /// <summary>
        /// Overlay that hosts every sheet other than the wheel; it lives in the editor rather than
        /// in this grid.
        /// </summary>
        private readonly Grid _container;
        private readonly RadioGroup<ColorSelectorSheet, SelmerelImageButton> _sheetSelector;

        /// <summary>
        /// The sheet built by the last ShowSheet call; it is null between the clear and the switch,
        /// or when no case matches.
        /// </summary>
        private View _sheet;

        public IEditor Editor { get; }

        /// <summary>
        /// The favorite currently chosen; null hides the edit and delete buttons.
        /// </summary>
        public IColor SelectedColor { get; set; }
        /// <summary>
        /// Reads through to the holder's color, so SelectColor writes straight into the shared
        /// color.
        /// </summary>
        public TrueColor SelectedTrueColor => _holder.SelectedColor;

        private View CurrentSheet => _sheet;

        private readonly ColorSelectorElement _element;
        private readonly SizeAllocatedMixin _sizer;

        public ColorSelectorView(ColorSelectorElement element, IColorHolder colorHolder, IEditor editor,
            IReadOnlyList<IndexedColorList> indexedColors)
        {
            // Size changes reach OnSizeAllocatedMixin through this helper rather than directly
            // from OnSizeAllocated.
            _sizer = new SizeAllocatedMixin(this, 20);
            _element = element;
            Editor = editor;

            _indexedColors = indexedColors;
            _holder = colorHolder;

            StyleId = "ColorSelectorView";

            HorizontalOptions = LayoutOptions.Start;
            VerticalOptions = LayoutOptions.Start;
            RowSpacing = 0;
            ColumnSpacing = 0;
            Padding = new Thickness(0, 0, 0, 0);
            BackgroundColor = SelmerelColors.DarkGrayColor;

            // Rows: a 5-unit black strip, the 40-unit toolbar, another 5-unit strip, then the
            // wheel host taking the rest.
            RowDefinitions.Add(new RowDefinition {Height = 5});
            RowDefinitions.Add(new RowDefinition {Height = 40});
            RowDefinitions.Add(new RowDefinition {Height = 5});
            RowDefinitions.Add(new RowDefinition {Height = GridLength.Star});

            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Eight columns totalling 15 stars: four sheet buttons at 2/15 each, a 1/15 gap, then
            // three action columns at 2/15.
            var toolbar = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition {Height = 40},
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                },
            };

            var sheetButtonColorWheel = new SelmerelImageButton("ic_action_colorwheel.png");
            var sheetButtonFavorites = new SelmerelImageButton("ic_action_favorite2.png");
            var sheetButtonIndexedColors = new SelmerelImageButton("ic_action_indexcolors.png");
            var sheetButtonHSIEditor = new SelmerelImageButton("ic_action_hsi.png");

            ViewExtensions.Children_Add(toolbar, sheetButtonColorWheel, 0, 0);
            ViewExtensions.Children_Add(toolbar, sheetButtonFavorites, 1, 0);
            ViewExtensions.Children_Add(toolbar, sheetButtonIndexedColors, 2, 0);
            ViewExtensions.Children_Add(toolbar, sheetButtonHSIEditor, 3, 0);

            // Maps each toolbar button to its sheet; FavoriteColorEditor has no button and is
            // reached only through ShowSheet.
            _sheetSelector = new RadioGroup<ColorSelectorSheet, SelmerelImageButton>
            {
                Buttons = new Dictionary<ColorSelectorSheet, SelmerelImageButton>
                {
                    {ColorSelectorSheet.ColorWheel, sheetButtonColorWheel},
                    {ColorSelectorSheet.FavoritesList, sheetButtonFavorites},
                    {ColorSelectorSheet.IndexColorsList, sheetButtonIndexedColors},
                    {ColorSelectorSheet.HSIEditor, sheetButtonHSIEditor},
                }
            };
            _sheetSelector.ValueChanged += SheetSelectorValueChangedHandler;

            _deleteFavoriteButton = new SelmerelImageButton("ic_action_discard.png");
            _deleteFavoriteButton.Clicked += DeleteFavoriteHandler;
            ViewExtensions.Children_Add(toolbar, _deleteFavoriteButton, 5, 0);

            _editFavoriteButton = new SelmerelImageButton("ic_action_edit.png");
            _editFavoriteButton.Clicked += EditFavoriteHandler;
            ViewExtensions.Children_Add(toolbar, _editFavoriteButton, 6, 0);

            // Shares column 6 with the edit button; UpdateButtons decides which of them is
            // visible.
            _sortFavoritesButton = new SelmerelImageButton("ic_action_sort_by_size.png");
            _sortFavoritesButton.Clicked += SortFavoritesHandler;
            ViewExtensions.Children_Add(toolbar, _sortFavoritesButton, 6, 0);

            _saveFavoriteButton = new SelmerelImageButton("ic_action_save.png");
            _saveFavoriteButton.Clicked += SaveFavoriteHandler;
            ViewExtensions.Children_Add(toolbar, _saveFavoriteButton, 7, 0);

            // Shares column 7 with the save button; visibility follows the sheet type in
            // UpdateButtons.
            _addFavoriteButton = new SelmerelImageButton("ic_action_favorite_add3.png");
            _addFavoriteButton.Clicked += AddFavoriteHandler;
            ViewExtensions.Children_Add(toolbar, _addFavoriteButton, 7, 0);

            ViewExtensions.Children_Add(this, new BoxView {BackgroundColor = Colors.Black}, 0, 0);
            ViewExtensions.Children_Add(this, toolbar, 0, 1);
            ViewExtensions.Children_Add(this, new BoxView {BackgroundColor = Colors.Black}, 0, 2);

            // The grid ignores touches itself, but CascadeInputTransparent false lets its child
            // sheet still receive them.
            _container = new Grid
            {
                IsVisible = false,
                InputTransparent = true,
                CascadeInputTransparent = false,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star)
                },
            };
            // Because the overlay is a child of the editor, WillDisappear has to empty and hide it
            // explicitly.
            Editor.AddView(_container);

            _colorWheelContainer = new ContentView();
            ViewExtensions.Children_Add(this, _colorWheelContainer, 0, 3);

            // Set last, so that every button and container already exists when the first sheet is
            // shown.
            _sheetSelector.Value = ColorSelectorSheet.ColorWheel;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only width changes matter here.
            if (propertyName != WidthProperty.PropertyName)
                return;

            // A negative size means the view has not been laid out yet, so there is nothing to
            // place.
            if (Width < 0 || Height < 0)
                return;

            // Rebuilds the current sheet when the layout is wider than tall, so the overlay offset
            // is recomputed.
            if (Width > Height)
                ShowSheet(_sheetSelector.Value);
        }

        private void SheetSelectorValueChangedHandler(object sender, ValueChangedEventArgsT<ColorSelectorSheet> e)
        {
            ShowSheet(e.NewValue);
        }

        public void UpdateCurrentColor()
        {
            // Sheets that don't implement IColorSelectorSheet are left alone.
            if (CurrentSheet is IColorSelectorSheet sheet)
                sheet.UpdateCurrentColor();
        }

        private void EditFavoriteHandler()
        {
            ShowSheet(ColorSelectorSheet.FavoriteColorEditor);
        }

        private async void ShowSheet(ColorSelectorSheet sheet)
        {
            // Wheel mode follows the radio group's value, not the sheet argument.
            // FavoriteColorEditor, opened from the favorites list, therefore lands in the overlay.
            var wheel = _sheetSelector.Value == ColorSelectorSheet.ColorWheel;

            // Lets an edit sheet still held in _sheet finish its editing before it is dropped.
            EndEditing();

            // Detaches the old sheet from both hosts before building the new one.
            _colorWheelContainer.Content = null;
            _container.Children.Clear();
            _sheet = null;

            switch (sheet)
            {
                case ColorSelectorSheet.ColorWheel:
                    _sheet = new ColorWheelSheet(this);
                    break;

                case ColorSelectorSheet.FavoritesList:
                    _sheet = new ColorFavoritesSheet(this);
                    break;

                case ColorSelectorSheet.IndexColorsList:
                    _sheet = new ColorIndexSheet(this, _indexedColors);
                    break;

                case ColorSelectorSheet.HSIEditor:
                    _sheet = new ColorHSISheet(this);
                    break;

                case ColorSelectorSheet.FavoriteColorEditor:
                    _sheet = new FavoriteColorEditSheet(this);
                    break;
            }

            // Runs before the awaits, so the toolbar reflects the new sheet at once.
            UpdateButtons();

            // Wait for the view to go thru a pass for measuring and sizing before we do get its position
            await Task.Delay(50);

            // Make sure the color selector is visible before showing the sheet
            await _holder.ScrollToColorSelector();

            // Editor scrolling is on only in wheel mode; the overlay's offset below is computed
            // once from current positions.
            Editor.SetScrollable(wheel);

            _container.IsVisible = !wheel;
            _colorWheelContainer.IsVisible = wheel;

            if (wheel)
                _colorWheelContainer.Content = _sheet;
            else
            {
                // Both locations are taken on the page. For example, with this view at Y 300 and
                // the editor at Y 100, the overlay moves 200 down plus the standard height and
                // spacing, placing it below the toolbar.
                var ourLocation = UIUtils.GetLocationOnPage(this, null);
                var editorLocation = UIUtils.GetLocationOnPage(Editor as View, null);
                _container.TranslationX = 0;
                _container.TranslationY = ourLocation.Y - editorLocation.Y + SelmerelSizes.StandardHeight + SelmerelSizes.Spacing;
                ViewExtensions.Children_Add(_container, _sheet, 0, 0);
            }
        }

        private void UpdateButtons()
        {
            // Each button is first hidden, then shown again only if the new sheet qualifies.
            _sortFavoritesButton.IsVisible = false;
            if (_sheet is ISortableSheet sortSheet)
            {
                _sortFavoritesButton.IsVisible = true;
                _sortFavoritesButton.IsSelected = sortSheet.IsSorted;
            }

            _editFavoriteButton.IsVisible = false;
            _deleteFavoriteButton.IsVisible = false;
            // Edit and delete need both the favorites list and a chosen favorite.
            if (_sheet is ColorFavoritesSheet && SelectedColor != null)
            {
                _editFavoriteButton.IsVisible = true;
                _deleteFavoriteButton.IsVisible = true;
            }

            _addFavoriteButton.IsVisible = _sheet is IColorSelectorSheet;
            _saveFavoriteButton.IsVisible = _sheet is IColorEditorSheet;
        }

        private void SortFavoritesHandler()
        {
            if (CurrentSheet is not ISortableSheet sheet)
                return;

            // Buttons are refreshed afterwards so the sort button's selected state matches the
            // sheet's new IsSorted.
            sheet.Sort();
            UpdateButtons();
        }

        private void AddFavoriteHandler()
        {
            // The name stays empty unless the indexed sheet has a last selected color; it becomes
            // null if that sheet has none.
            var name = "";
            if (CurrentSheet is ColorIndexSheet colorIndexSheet)
                name = colorIndexSheet.LastSelectedColor?.Name;

            // The new favorite takes the holder's current color and becomes the selection.
            SelectedColor = DataService.Instance.CreateFavoriteColor(name, SelectedTrueColor);

            UpdateButtons();

            // Editable sheets refresh in place; any other sheet switches the selector to the
            // favorites list.
            if (CurrentSheet is IEditableSheet editableColorSheet)
            {
                editableColorSheet.Update();
                return;
            }

            _sheetSelector.Value = ColorSelectorSheet.FavoritesList;
        }

        private void DeleteFavoriteHandler()
        {
            if (SelectedColor == null)
                return;

            // Does nothing without a selection; afterwards the selection is cleared, so edit and
            // delete hide.
            DataService.Instance.DeleteFavoriteColor(SelectedColor);
            SelectedColor = null;

            if (CurrentSheet is IEditableSheet editableSheet)
                editableSheet.Update();

            UpdateButtons();
        }

        private void SaveFavoriteHandler()
        {
            // The save step is skipped for non-editor sheets, but the favorites list is shown
            // regardless.
            if (CurrentSheet is IColorEditorSheet colorEditorSheet)
                colorEditorSheet.Save();

            ShowSheet(ColorSelectorSheet.FavoritesList);
        }

        /// <summary>
        /// True between a successful CanUpdateColor and the matching UpdateColor.
        /// </summary>
        private bool _updatingColor;

        public bool CanUpdateColor()
        {
            // Stops in the debugger if CanUpdateColor is called again before UpdateColor.
            if (_updatingColor)
                Debugger.Break();

            // When the holder refuses, the flag stays false and the sheet is refreshed, so the
            // caller must not call UpdateColor.
            var result = _holder.CanUpdateColor();
            if (!result)
            {
                // We are in between updates, like in the middle of an editting.
                // We need to refresh the UI since it may be invalid data in the controls.
                UpdateCurrentColor();
                return result;
            }

            _updatingColor = true;

            return result;
        }

        public void UpdateColor()
        {
            // Stops in the debugger if no successful CanUpdateColor came first.
            if (!_updatingColor)
                Debugger.Break();

            _holder.UpdateColor();
            _updatingColor = false;
        }

        public void SelectColor(IColor color)
        {
            SelectedColor = color;
            // Copies the chosen color's red, green and blue components into the holder's color.
            SelectedTrueColor.SetRGB(
                new float[] { color.ColorData.color_r, color.ColorData.color_g, color.ColorData.color_b },
                true);

            UpdateColor();
            UpdateButtons();
        }

        public void EndEditing()
        {
            // Only the favorite edit sheet has editing to end; other sheets are ignored.
            if (CurrentSheet is FavoriteColorEditSheet editSheet)
                editSheet.EndEditing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The mixin calls back OnSizeAllocatedMixin.
            _sizer.OnSizeAllocated();
        }

        void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
        {
            // Skipped while detached, since there is no element height or overlay to update.
            if (Parent == null)
                return;

            _element.UpdateHeight();
            // The overlay is sized to this view's width and height less 5.
            _container.WidthRequest = Width;
            _container.HeightRequest = Height - 5;
        }

        double ISizeAllocatedMixinClient.Height => Height;

        public void WillDisappear()
        {
            // The overlay lives in the editor, so it is emptied and hidden here when this view
            // leaves.
            _container.Children.Clear();
            _container.IsVisible = false;
        }
    }
}
