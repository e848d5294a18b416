/*
 * Shows a horizontal strip of effect-group icons and picks one group, either by a tap or by where
 * the user stops scrolling. The constructor builds one EffectIconView per repository group and
 * keeps each in both _icons and the stack. It also pads the content by half the view's width on
 * each side, so the first and last icons can reach the centre. Setting GroupEffectId highlights
 * and centres the matching icon. Taps and settled scrolls both go through IconClickedHandler,
 * which sets that id and then raises Changed. Scroll snapping stays off until the first
 * SetCurrentIcon finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class EffectGroupSelectorView : ScrollView
    {
        /// <summary>
        /// Raised after a tap or a settled scroll selects a group; assigning GroupEffectId directly
        /// does not raise it.
        /// </summary>
        public Action Changed;

        private readonly IEditor _editor;
        private readonly List<EffectIconView> _icons;
        private EffectIconView _selectedIcon;
        private readonly EffectIconView _layersIcon;
        private readonly StackLayout _stack;
        /// <summary>
        /// Each RenderIcons call increments this, and a delayed full render runs only if no later
        /// call has incremented it meanwhile.
        /// </summary>
        private int _renderCounter;
        /// <summary>
        /// Starts at -1 so that the first assignment of a real id gets past the equality check in
        /// the setter.
        /// </summary>
        private int _groupEffectId = -1;
        /// <summary>
        /// Replaced on every scroll event, so only the last event in a burst of scrolling leads to
        /// snapping.
        /// </summary>
        private CancellationTokenSource _scrollCts;
        /// <summary>
        /// Stays false until SetCurrentIcon has scrolled once, so scroll events from the initial
        /// positioning do not select anything.
        /// </summary>
        private bool _initiated;

        public int GroupEffectId
        {
            get => _groupEffectId;
            set
            {
                if (_groupEffectId == value)
                {
                    return;
                }

                _groupEffectId = value;
                // An id with no matching icon is still stored, but the current highlight and
                // scroll position stay as they are.
                var icon = _icons.FirstOrDefault(x => x.EffectId == _groupEffectId);
                if (icon != null)
                {
                    SetCurrentIcon(icon);
                }

                return;

            }
        }

        public EffectGroupSelectorView(IEditor editor)
        {
            AutomationId = "effect_group_selector_scroll";
            _editor = editor;
            var height = SelmerelSizes.EffectGroupSelectorHeight;
            var spacing = SystemInfo.Current.IsPhone ? SelmerelSizes.StandardSpacing : SelmerelSizes.EffectGroupSelectorSpacing;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            Orientation = ScrollOrientation.Horizontal;
            Effects.Add(new SelmerelScrollViewEffect());
            Margin = new(-SelmerelSizes.EditorPadding, 0);
            HeightRequest = height;
            HorizontalOptions = LayoutOptions.Fill;
            _stack = new StackLayout()
            {
                HeightRequest = height,
                Spacing = spacing,
                Orientation = StackOrientation.Horizontal,
            };
            _icons = new();
            foreach (var group in EffectsRepository.GetGroups())
            {
                var icon = new EffectIconView(group.EffectId)
                {
                    BorderSize = 0,
                    WidthRequest = height,
                };
                icon.Clicked += IconClickedHandler;
                _stack.Children.Add(icon);
                _icons.Add(icon);
            }
            // First throws if no group has effect id 999, so the repository must contain it;
            // UpdateLayerIcon gives the program's layers to this icon alone.
            _layersIcon = _icons.First(x => x.EffectId == 999);
            // Binds Padding to Width: a view 400 wide gets 200 on the left and the right, so at
            // scroll 0 the first icon's left edge sits at the centre.
            SetBinding(PaddingProperty, new Binding(WidthProperty.PropertyName, converter: new FuncConverter<double, Thickness>(w => new(w / 2, 0)), source: this));
            Content = _stack;
            Scrolled += OnScrolledHandler;
        }

        private void OnScrolledHandler(object sender, ScrolledEventArgs e)
        {
            if (!_initiated || !IsVisible)
            {
                return;
            }

            // Cancelling the pending delay restarts the 350 ms wait, so snapping happens only once
            // scrolling has been still for that long.
            if (_scrollCts != null)
            {
                _scrollCts.Cancel();
                _scrollCts.Dispose();
                this.CancelAnimations();
            }
            _scrollCts = new CancellationTokenSource();
            _ = Task.Delay(350, _scrollCts.Token)
                    .ContinueWith(async task =>
                        {
                            if (task.IsFaulted && task.Exception != null)
                            {
                                return;
                            }

                            if (task.Status == TaskStatus.Canceled)
                            {
                                return;
                            }

                            // With both side paddings at Width/2, HorizontalThickness equals Width
                            // and this works out to 0, so scrollX is effectively the event's
                            // scroll offset.
                            var padding = (Width / 2) - (Padding.HorizontalThickness / 2);
                            var scrollX = e.ScrollX + padding;
                            // Takes the first icon not lying wholly left of scrollX: with 60-wide
                            // icons at X 200, 270 and 340 and scrollX 300, the limit is 240, so
                            // the icon at 270 is chosen.
                            var icon = _icons.FirstOrDefault(i => i.X >= scrollX - i.Width);
                            // When no icon qualifies, the code falls back to the first icon if the
                            // current offset is below padding and to the last icon otherwise.
                            icon ??= (ScrollX < padding) ? _icons.First() : _icons.Last();
                            var animated = SystemInfo.Current.IsIOS;
                            await ScrollToAsync(icon, ScrollToPosition.Center, animated);
                            // Snapping back onto the icon that is already selected does not raise
                            // Changed again.
                            if (icon != _selectedIcon)
                            {
                                IconClickedHandler(icon);
                            }
                        },
                        CancellationToken.None,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void SetColors(EffectColors colors)
        {
            foreach (var icon in _icons)
            {
                icon.EColors = colors;
            }
        }

        public void UpdateLayerIcon()
        {
            if (_layersIcon != null && _editor.Program != null)
            {
                _layersIcon.Layers = _editor.Program.Layers;
            }
        }

        private void IconClickedHandler(EffectIconView icon)
        {
            GroupEffectId = icon.EffectId;
            Changed?.Invoke();
        }

        /// <summary>
        /// Callers do not wait for this async void method; it clears the old highlight at once,
        /// waits 200 ms and then centres the icon.
        /// </summary>
        private async void SetCurrentIcon(EffectIconView icon)
        {
            if (_selectedIcon != null)
            {
                _selectedIcon.IsSelected = false;
            }

            _selectedIcon = icon;
            const int delay = 200;
            var animated = SystemInfo.Current.IsIOS;
            await Task.Delay(delay);
            await ScrollToAsync(icon, ScrollToPosition.Center, animated);
            // A newer call may have replaced _selectedIcon during the awaits, so only the latest
            // icon gets highlighted.
            if (_selectedIcon == icon)
            {
                _selectedIcon.IsSelected = true;
            }
            // Turns on scroll snapping once the view has been positioned from code at least once.
            _initiated = true;
        }

        public async void RenderIcons(EffectColors colors)
        {
            var globalLocation = UIUtils.GetLocationOnPage(this);
            // Renders at once only when the bottom of the strip lies below the editor's AbsoluteY.
            // Visible icons are those from one view-height left of the scroll offset up to the
            // right edge.
            if (globalLocation.Y + Height > _editor.AbsoluteY)
            {
                var visible = _icons.Where(x => x.X - ScrollX > -Height && x.X - ScrollX < Width);
                RenderIcons(visible, colors);
            }

            // For two calls 100 ms apart, the first captures 1 and the second captures 2. When the
            // first delay ends the counter is already 2, so only the second call renders all
            // icons.
            _renderCounter++;
            var index = _renderCounter;
            await Task.Delay(500);
            if (index == _renderCounter)
            {
                RenderIcons(_icons, colors);
            }
        }

        private void RenderIcons(IEnumerable<EffectIconView> icons, EffectColors effectColors)
        {
            foreach (var icon in icons)
            {
                // Each icon gets its own copy built from the argument, whereas SetColors gives
                // every icon the same instance.
                icon.EColors = new EffectColors(effectColors);
            }
        }
    }
}
