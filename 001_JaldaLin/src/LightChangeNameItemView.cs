/*
 * Shows one LightChangeNameItem as a row of old name, an arrow and the new name. The text and
 * enabled state are bound by property name to the item's OldName, Name and IsEnabled.
 */
using System.Net.Http.Headers;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
    public class LightChangeNameItemView : Grid
    {
        public LightChangeNameItemView()
        {
            // The two name columns share the leftover width equally, and the arrow column is one
            // standard height wide.
            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = SelmerelSizes.StandardHeight },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
            };

            _oldName = new NameLabel();
            _name = new NameLabel();

            _oldName.SetBinding(Label.TextProperty, "OldName");
            _name.SetBinding(Label.TextProperty, "Name");

            this.SetBinding(IsEnabledProperty, "IsEnabled");

            var arrow = new Image() { Source = ResourceHelper.GetImageSource("ic_fa_angle_double_right.png") };

            this.Children_Add(_oldName, 0, 0);
            this.Children_Add(arrow, 1, 0);
            this.Children_Add(_name, 2, 0);
        }

        private readonly NameLabel _oldName;
        private readonly NameLabel _name;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is not LightChangeNameItem item)
            {
                return;
            }

            // Text color is not bound, so it is set here whenever the context changes, gray for
            // disabled items. A context that is not a LightChangeNameItem, such as null, leaves
            // the color untouched.
            var color = item.IsEnabled ? SelmerelColors.TextColor : SelmerelColors.GrayColor;
            _oldName.TextColor = _name.TextColor = color;
        }

        private class NameLabel : SelmerelLabel
        {
            public NameLabel()
            {
                VerticalOptions = LayoutOptions.Center;
                HorizontalTextAlignment = TextAlignment.Center;
            }
        }

    }
}
