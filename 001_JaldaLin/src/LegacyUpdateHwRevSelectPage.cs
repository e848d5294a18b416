/*
 * Lists one tappable row per product, ordered by hardware revision, and opens the load page for
 * the tapped product. Each row formats its revision as three digits, so 5 becomes 005, and uses
 * that for the image file display_hw005.png and the localized label with HW005. A row's touch
 * handler only raises its Clicked action, which the page binds to the product that row was built
 * for.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin
{

    public class LegacyUpdateHwRevSelectPage : SelmerelPage
    {
        public LegacyUpdateHwRevSelectPage(IEnumerable<Product> products)
        {
            Title = Localization.Current.sidebar_update_lights;

            var layout = new StackLayout
            {
                Padding = SelmerelSizes.EditorPadding
            };

            products = products.OrderBy((model) => model.Key.HwRev);
            foreach (var product in products)
            {
                var view = new LegacyUpdateHwRevView(product.Key.HwRev);
                // foreach gives each pass its own product variable, so every row's lambda opens
                // its own product.
                view.Clicked += () => ClickedHandler(product);
                layout.Children.Add(view);
            }

            SetScrollContent(layout);
        }

        private void ClickedHandler(Product product)
        {
            LegacyUpdateLoadPage.PushForProduct(product);
        }
    }

    public class LegacyUpdateHwRevView : Grid
    {
        public System.Action Clicked;

        public LegacyUpdateHwRevView(int hwrev)
        {
            Padding = 10;
            BackgroundColor = SelmerelColors.DarkGrayColor;

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = 100 }
            };

            // Three-digit padding must match the image file names and label text.
            var name = hwrev.ToString("000");

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = ResourceHelper.GetImageSource("display_hw" + name + ".png")
            };

            var text = string.Format(Localization.Current.lights_update_legacy_hw, "HW" + name);
            var label = new SelmerelLabel
            {
                Text = text,
                VerticalTextAlignment = TextAlignment.Center
            };

            var touch = new SelmerelTouch();
            // The touch helper is attached to the whole grid, so taps on image or label both raise
            // Clicked.
            touch.AddClickedHandler(ClickedHandler);
            touch.Attach(this);

            ViewExtensions.Children_Add(this, image, 0, 0);
            ViewExtensions.Children_Add(this, label, 1, 0);
        }

        void ClickedHandler()
        {
            Clicked?.Invoke();
        }
    }
}
