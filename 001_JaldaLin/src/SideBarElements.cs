/*
 * A horizontal picker that scrolls a strip of value labels behind a fixed middle window and snaps
 * to the label nearest the window when scrolling stops. OnSizeAllocated derives the item width
 * from the control width and visible count, pads the strip so any item can be centred, and then
 * scrolls to the stored selection. Selection comes from three routes: snapping after a drag,
 * tapping a label, or typing into a numeric field overlaid on the middle window; subclasses supply
 * formatting and parsing. _touched separates user scrolling from scrolling caused by layout, and
 * _scrollCts debounces scroll events so only the last one snaps.
 */
using JaldaLin.Keypad;
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;
using static Microsoft.Maui.Controls.VisualElement;

namespace JaldaLin
{
    /// <summary>
    /// Three columns: the scroll view spans all of them, while the middle column, whose width
    /// becomes one item width, holds the entry, two accent edge lines and the optional underline
    /// that mark the selected slot.
    /// </summary>
    public class Scroller<T> : Grid
    {
        private readonly int _visibleItemsCount;

        /// <summary>
        /// Width of one item, Width / visible count; stays 0 until the first size allocation.
        /// </summary>
        private double _itemWidth;

        /// <summary>
        /// Width of each side column, (Width - item width) / 2, used as left and right padding of
        /// the strip.
        /// </summary>
        private double _columnWidth;

        /// <summary>
        /// Only while true do scroll events schedule a snap; cleared during layout so scrolls
        /// caused by resizing are ignored.
        /// </summary>
        private bool _touched;

        /// <summary>
        /// One recognizer shared by every label, so TapHandler reads which label was tapped from
        /// the sender.
        /// </summary>
        private readonly TapGestureRecognizer _tap;

        /// <summary>
        /// Invoked directly with no null check, so it must be assigned before any tap or snap.
        /// </summary>
        public Action SelectionChanged;

        private T _selectedValue;

        private T[] _data;

        private readonly Microsoft.Maui.Controls.Grid _container;

        private readonly ScrollView _scroll;

        private readonly SelmerelEntry _entry;

        /// <summary>
        /// Holds the pending 250 ms snap delay; replaced on each scroll event.
        /// </summary>
        private CancellationTokenSource _scrollCts;

        private bool IsLayoutDone()
        {
            return _itemWidth > 0;
        }

        public T SelectedValue
        {
            get => _selectedValue;
            set => SetSelectedValue(value, false);
        }

        public T[] Data
        {
            get => _data;
            set
            {
                _data = value;
                // Rebuilds all labels, so a new array replaces the previous labels entirely.
                UpdateItems();
            }
        }

        /// <summary>
        /// Read only while labels are built, so changing it later affects existing labels only
        /// after Data is set again.
        /// </summary>
        public Microsoft.Maui.Graphics.Color TextColor { get; set; } = SelmerelColors.White;

        public bool IsEntryVisible
        {
            get => _entry.IsVisible;
            set => _entry.IsVisible = value;
        }

        public bool TapEnabled { get; set; }

        public bool IsEnabled
        {
            get => base.IsEnabled;
            set
            {
                // A disabled scroller is drawn at 10% opacity.
                Opacity = value ? 1 : 0.1;
                base.IsEnabled = value;
            }
        }

        public event Action EntryFocused;
        public event Action EntryUnfocused;

        protected Scroller(int visibleItemsCount, bool hasUnderline) : base()
        {
            _visibleItemsCount = visibleItemsCount;

            IsClippedToBounds = true;
            ColumnSpacing = 0;
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition(),
                new ColumnDefinition { Width = 1 },
                new ColumnDefinition(),
            };
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = SelmerelSizes.StandardHeight },
            };

            _container = new Microsoft.Maui.Controls.Grid
            {
                HeightRequest = SelmerelSizes.StandardHeight,
            };
            _tap = new TapGestureRecognizer();
            _tap.Tapped += TapHandler;
            _scroll = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Orientation = ScrollOrientation.Horizontal,
                Content = _container,
                Effects = { new SelmerelScrollViewEffect() },
            };

            _entry = new SelmerelEntry
            {
                Keyboard = Keyboard.Numeric,
                SelectAllOnFocus = true,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = SelmerelColors.Transparent
            };
            _entry.Unfocused += EntryUnfocusedHandler;
            _entry.TextChanged += EntryTextChangedHandler;
            _entry.Focused += EntryFocusedHandler;

            var rightLine = new BoxView { InputTransparent = true, WidthRequest = 2, Color = SelmerelColors.AccentColor, HorizontalOptions = LayoutOptions.End };
            var leftLine = new BoxView { InputTransparent = true, WidthRequest = 2, Color = SelmerelColors.AccentColor, HorizontalOptions = LayoutOptions.Start };
            var container = new BoxView
            {
                IsVisible = hasUnderline,
                Margin = new Thickness(2, 0),
                InputTransparent = true,
                HeightRequest = 10,
                Color = SelmerelColors.DarkGrayColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End
            };

            Children.Add(_scroll);
            Grid.SetColumnSpan(_scroll, 3);
            Children.Add(_entry);
            Grid.SetColumn(_entry, 1);
            Children.Add(rightLine);
            Grid.SetColumn(rightLine, 1);
            Children.Add(leftLine);
            Grid.SetColumn(leftLine, 1);
            Children.Add(container);
            Grid.SetColumn(container, 1);

            _entry.IsVisible = false;

            _scroll.Scrolled += OnScrolledHandler;
        }

        private void SetTouched(bool touched)
        {
            Dump($"touched:{touched}");

            _touched = touched;
        }

        private void InvokeSelectionChanged()
        {
            Dump($"########################## SelectedValue:{_selectedValue}");

            SelectionChanged();
        }

        /// <summary>
        /// Waits 100 ms, then selects the tapped label's value with animation; SelectionChanged is
        /// raised on every tap, even when the value was already selected.
        /// </summary>
        private async void TapHandler(object sender, EventArgs e)
        {
            if (!TapEnabled)
            {
                return;
            }

            await Task.Delay(100);

            var label = sender as ScrollerLabel<T>;
            if (label == null)
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            Dump("!!!!!!!!!!!!!!!!!!!!!");

            if (!label.Value.Equals(SelectedValue))
            {
                SetSelectedValue(label.Value, true);
            }
            InvokeSelectionChanged();
        }

        /// <summary>
        /// Debounces scrolling: each event cancels and disposes the previous delay and starts a new
        /// 250 ms one, so the snap runs once, 250 ms after the last event, back on the UI
        /// synchronisation context.
        /// </summary>
        private void OnScrolledHandler(object sender, ScrolledEventArgs e)
        {
            Dump($"********************** _touched:{_touched}");

            if (!_touched)
            {
                return;
            }

            if (_scrollCts != null)
            {
                _scrollCts.Cancel();
                _scrollCts.Dispose();
            }

            _scrollCts = new CancellationTokenSource();
            Task.Delay(250, _scrollCts.Token)
                .ContinueWith(task => {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        return;
                    }
                    // the task was cancelled
                    if (task.Status == TaskStatus.Canceled)
                    {
                        return;
                    }

                    ScrollAnimationEndedHandler();
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Snaps to the item whose centre is nearest the window. With an item width of 30, ScrollX
        /// 47 gives 47/30 = 1.57, rounded to index 2; the result is clamped to 0 and Length - 1.
        /// </summary>
        private void ScrollAnimationEndedHandler()
        {
            var index = (int)Math.Round(_scroll.ScrollX / _itemWidth);
            if (index >= _data.Length)
            {
                index = _data.Length - 1;
            }
            if (index < 0)
            {
                index = 0;
            }

            T value = _data[index];
            var isSame = value.Equals(SelectedValue);
            Dump($"index:{index}, selectedValue:{value}, SelectedValue:{SelectedValue}");
            SetSelectedValue(value, true);
            // Scrolling back onto the already selected value still re-centres it but raises no
            // SelectionChanged.
            if (!isSame)
            {
                InvokeSelectionChanged();
            }
        }

        /// <summary>
        /// Recomputes geometry on every resize. With width 300 and 10 visible, item width is 30 and
        /// each side column 135, so the strip is padded by 135 and scrolling to i * 30 puts item i
        /// exactly in the middle column.
        /// </summary>
        protected override async void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            Dump();

            SetTouched(false);

            _itemWidth = Width / _visibleItemsCount;
            _columnWidth = (Width - _itemWidth) / 2;

            _container.Padding = new Thickness(_columnWidth, 0);

            ColumnDefinitions[1].Width = new GridLength(_itemWidth);

            UpdateContainerAndItems();

            // Snapping stays off for 300 ms so scroll events caused by the relayout are ignored,
            // then the stored selection is scrolled into place without animation.
            await Task.Delay(300);
            Dump("after wait");
            SetTouched(true);
            SetSelectedValue(SelectedValue, false);
        }

        private void UpdateContainerAndItems()
        {
            Dump();

            // The strip is n item widths plus both paddings; for 20 items at 30 with padding 135
            // that is 600 + 270 = 870.
            double containerRequiredWidth = _data.Length * _itemWidth;
            containerRequiredWidth += 2 * _columnWidth;

            _container.WidthRequest = containerRequiredWidth;

            int itemCount = 0;
            foreach (var item in _container.Children)
            {
                var label = item as ScrollerLabel<T>;
                if (label == null)
                {
                    System.Diagnostics.Debugger.Break();
                    continue;
                }

                // All labels share one grid cell, so each is moved into its slot with TranslationX
                // instead of columns.
                label.TranslationX = itemCount++ * _itemWidth;
                label.WidthRequest = _itemWidth;
            }
        }

        private void UpdateItems()
        {
            // Clears all old labels first; a label's Value is what tap selection returns.
            _container.Children.Clear();

            foreach (T value in _data)
            {
                var label = new ScrollerLabel<T>
                {
                    GestureRecognizers = { _tap },
                    TextColor = TextColor,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Fill,
                    Text = FormatString(value),
                    Value = value,
                };

                _container.Children.Add(label);
            }

            UpdateContainerAndItems();
        }

        private void EntryFocusedHandler(object sender, EventArgs e)
        {
            // While typing, scrolling is disabled and the field shows the current value, fully
            // selected, on a dark background.
            _scroll.IsEnabled = false;
            _entry.BackgroundColor = SelmerelColors.DarkGrayColor;
            _entry.Text = FormatEntryText(SelectedValue);
            _entry.SelectAll();
            EntryFocused?.Invoke();
        }

        private void EntryTextChangedHandler(object sender, TextChangedEventArgs e)
        {
        }

        private void EntryUnfocusedHandler(object sender, EventArgs e)
        {
            var text = _entry.Text;
            // The text is cleared and the strip restored before the typed value is applied.
            _entry.Text = string.Empty;
            _entry.BackgroundColor = SelmerelColors.Transparent;
            _scroll.IsEnabled = true;
            OnEntryUnfocused(text);
            EntryUnfocused?.Invoke();
        }

        /// <summary>
        /// Selects the parsed value only when it occurs in Data; anything else leaves the selection
        /// unchanged. This goes through SelectedValue, so it scrolls without animation and raises
        /// no SelectionChanged.
        /// </summary>
        protected virtual void OnEntryUnfocused(string text)
        {
            T value = ParseEntryText(text);
            var index = Array.IndexOf(Data, value);
            if (index >= 0 && index < Data.Length)
            {
                SelectedValue = value;
            }
        }

        /// <summary>
        /// Values missing from Data, or an empty Data, are ignored. Otherwise the value is stored
        /// even before layout, when the scroll is skipped because item width is 0; OnSizeAllocated
        /// scrolls to it later.
        /// </summary>
        private void SetSelectedValue(T value, bool animate)
        {
            Dump($"value:{value}");

            if (_data.Length == 0)
            {
                return;
            }

            if (!_data.Contains(value))
            {
                return;
            }

            var index = Array.IndexOf(_data, value);
            _selectedValue = _data[index];

            double xPos = index * _itemWidth;
            if (!IsLayoutDone())
            {
                return;
            }

            Dump($"call ScrollToAsync x:{xPos}");
            _scroll.ScrollToAsync(xPos, 0, animate);
        }

        protected virtual string FormatString(T value)
        {
            return value.ToString();
        }

        protected virtual string FormatEntryText(T value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Base parsing ignores the text and returns default(T); subclasses override it.
        /// </summary>
        protected virtual T ParseEntryText(string text)
        {
            T value = default(T);
            return value;
        }

        private void Dump(string message = "", [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "", [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
        }
    }

    public class ScrollerItem<T>
    {
        public T Value { get; set; }

        public string Text { get; set; }
    }

    public class ScrollerLabel<T> : SelmerelLabel
    {
        public T Value { get; set; }
    }
}
