/*
 * Row template for a product group, showing an image, a name and a "found" count in columns of
 * width 50, auto and star. Tapping any of the three views runs TapCommand with the row's binding
 * context as the parameter. IsSelected switches the row background between the accent and default
 * colors. Both are bindable properties, so the owning list can set them.
 */
using System.Windows.Input;

namespace JaldaLin
{
    public class ProductInfoTemplate : Grid
    {
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create("TapCommand",
            typeof(ICommand), typeof(ProductInfoTemplate));

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create("IsSelected",
            typeof(bool), typeof(ProductInfoTemplate));

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public ProductInfoTemplate()
        {
            // Starting color; the IsSelected binding below sets it again, and false also maps to
            // the default color.
            BackgroundColor = SelmerelColors.DefaultBackgroundColor;
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new() { Width = 50 },
                new() { Width = GridLength.Auto },
                new() { Width = GridLength.Star }
            };
            ColumnSpacing = 10;
            Padding = 0;
            
            // One recognizer is shared by all three views. Its command and parameter bind to this
            // template, so the command comes from TapCommand and the parameter is whatever item is
            // the current BindingContext.
            var tapGestureRecognizer = new TapGestureRecognizer()
                .Bind(TapGestureRecognizer.CommandProperty, nameof(TapCommand), source: this)
                .Bind(TapGestureRecognizer.CommandParameterProperty, nameof(BindingContext), source: this);
            
            // "Key", "Name" and "Count" resolve against the item in BindingContext, for example a
            // ProductInfoVersionGroup.
            var lightImageView = new LightImageView(false) { GestureRecognizers = { tapGestureRecognizer } }
                .Bind(ProductImageView.ProdKeyProperty, "Key");
            
            var idLabel = new SelmerelLabel
            {
                GestureRecognizers = { tapGestureRecognizer },
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
            }.Bind(Label.TextProperty, "Name");
            
            // Count is shown through the format string, so 3 becomes "3 found".
            var countLabel = new SelmerelLabel 
            { 
                Padding = new Thickness(10, 0),
                GestureRecognizers = { tapGestureRecognizer },
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
            }.Bind(Label.TextProperty, "Count", stringFormat: "{0} found");

            this.Children_Add(lightImageView);
            this.Children_Add(idLabel, 1);
            this.Children_Add(countLabel, 2);
            
            // The converter maps true to the accent color and false to the default background.
            this.Bind(BackgroundColorProperty, nameof(IsSelected), 
                converter: new FuncConverter<bool, Color>(isSelected => isSelected 
                    ? SelmerelColors.AccentColor 
                    : SelmerelColors.DefaultBackgroundColor), source: this);
        }
    }
}
