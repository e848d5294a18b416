/*
 * Builds the navigation strip for flow set positions. It is one 60-unit row split into columns in
 * the ratio 1:3:1, holding a previous button, a centred label and, in the third column, both the
 * add and next buttons. The fields are public and readonly, so the owning page can wire their
 * Clicked events and update the label text.
 */
namespace JaldaLin
{
    public class SetPositionView : Grid
    {
        public readonly Label Text;
        public readonly SelmerelImageButton Prev;
        public readonly SelmerelImageButton Next;
        public readonly SelmerelImageButton Add;

        public SetPositionView() : base()
        {
            RowSpacing = 8;
            ColumnSpacing = 0;

            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star,
            });
            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(3, GridUnitType.Star),
            });
            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star,
            });

            RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(60)
            });

            Prev = new SelmerelImageButton
            {
                Source = ResourceHelper.GetImageSource("navigation_previous_item.png"),
                Margin = new Thickness(0, 0, SelmerelSizes.Spacing, 0),
            };

            Next = new SelmerelImageButton
            {
                Source = ResourceHelper.GetImageSource("navigation_next_item.png"),
                Margin = new Thickness(SelmerelSizes.Spacing, 0, 0, 0),
            };

            // Hidden at first; the owning page makes it visible on the last position.
            Add = new SelmerelImageButton
            {
                Source = ResourceHelper.GetImageSource("ic_action_new.png"),
                IsVisible = false,
                Margin = new Thickness(SelmerelSizes.Spacing, 0, 0, 0),
            };

            Text = new SelmerelMicroLabel()
            {
                BackgroundColor = SelmerelColors.GrayColor,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
            };


            this.Children_Add(Prev, 0, 0);
            this.Children_Add(Text, 1, 0);
            this.Children_Add(Add, 2, 0);
            // Placed in the same cell as Add, so the two overlap and only their visibility decides
            // which one the user sees.
            this.Children_Add(Next, 2, 0);

            // Placeholder shown until a valid position is set.
            Text.Text = "--";
        }
    }
}
