/*
 * Builds an expander whose header is a grid holding a title, an arrow icon and a 2-unit underline.
 * Every expand or collapse runs ExpandedChangedHandler. The handler creates or loads the content,
 * swaps the arrow image, and on expansion scrolls the nearest ancestor ScrollView so the section
 * comes into view. Content can come either from a LazyView already set as Content or from the
 * ContentTemplate factory.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
    public class SelmerelExpander : Expander
    {
        private readonly bool _dark;
        private readonly Image _arrow;
        /// <summary>
        /// Set-only factory. It runs on the first expand or collapse change while Content is still
        /// null and is not a LazyView, so it builds the content once.
        /// </summary>
        private Func<View> _contentTemplate;

        public Func<View> ContentTemplate
        {
            set { _contentTemplate = value; }
        }

        public SelmerelExpander(string title, bool dark = false)
        {
            _dark = dark;
            IsClippedToBounds = true;
            var titelLabel = new SelmerelLabel()
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = dark ? SelmerelColors.White : SelmerelColors.Black,
                Text = title
            };
            _arrow = new Image()
            {
                WidthRequest = SelmerelSizes.StandardHeight,
                HeightRequest = SelmerelSizes.StandardHeight,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            };
            var titelLine = new BoxView()
            {
                HeightRequest = 2,
                Color = SelmerelColors.GrayColor,
                VerticalOptions = LayoutOptions.End,
                InputTransparent = true
            };
            var grid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition()
                    {
                        Height = SelmerelSizes.StandardHeight
                    },
                    new RowDefinition()
                    {
                        Height = 2,
                    },
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition()
                    {
                        Width = GridLength.Star
                    },
                    new ColumnDefinition()
                    {
                        Width = SelmerelSizes.StandardHeight
                    },
                }
            };
            grid.Children_Add(titelLabel, 0, 0);
            grid.Children_Add(_arrow, 1, 0);
            grid.Children_Add(titelLine, 0, 1);
            // The underline spans both columns, so it runs under the title and the arrow.
            Grid.SetColumnSpan(titelLine, 2);
            Header = grid;

            ExpandedChanged += ExpandedChangedHandler;
            // Called once here so the arrow matches the initial expanded state before any change
            // event.
            UpdateArrow();
        }

        private void ExpandedChangedHandler(object sender, ExpandedChangedEventArgs e)
        {
            // A LazyView is asked to load on every expansion, and the call is not awaited. The
            // factory path does not check IsExpanded.
            if (Content is not LazyView lazyView)
            {
                if (_contentTemplate != null && Content == null)
                {
                    Content = _contentTemplate();
                }
            }
            else
            {
                if (IsExpanded)
                {
                    lazyView.LoadViewAsync();
                }
            }

            UpdateArrow();
            UpdateParentScrollView();
        }

        private void UpdateArrow()
        {
            // With dark false and collapsed, the name becomes "ic_action_collapse_black_down.png".
            // With dark true and expanded, it becomes "ic_action_collapse.png".
            var dark = _dark ? "" : "_black";
            var down = IsExpanded ? "" : "_down";
            var name = $"ic_action_collapse{dark}{down}.png";
            _arrow.Source = ResourceHelper.GetImageSource(name);
        }

        /// <summary>
        /// Declared async void and started without awaiting, so the handler returns before the
        /// scroll happens.
        /// </summary>
        private async void UpdateParentScrollView()
        {
            if (!IsExpanded)
                return;

            var scroll = GetParentElement<ScrollView>(this);
            if (scroll == null)
                return;

            //wait for animation
            await Task.Delay(100);

            // Y is this view's offset within its direct parent. Example: content height 1000,
            // scroll height 400 and Y 800 give 800 + 400 > 1000, so scrollTo = 1000 - 400 + 4 * 6
            // = 624.
            var scrollTo = Y;

            // If the scroll is beyond the max scrollable portion of the scrollview, scroll to the max.
            if (scrollTo + scroll.Height > scroll.Content.Height)
                scrollTo = scroll.Content.Height - scroll.Height + 4 * SelmerelSizes.Spacing;

            // Don't scroll if content height is shorter than the scrollview height
            if (scroll.Content.Height <= scroll.Height)
                return;

            await scroll.ScrollToAsync(0, scrollTo, false);
        }

        /// <summary>
        /// Walks up the Parent chain, counting the starting view itself. It returns null when it
        /// reaches the root without a match.
        /// </summary>
        private static TElement GetParentElement<TElement>(Element view) where TElement : Element
        {
            if (view == null)
                return null;

            var parent = view as TElement ?? GetParentElement<TElement>(view.Parent);
            return parent;
        }
    }
}
