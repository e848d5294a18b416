/*
 * An Expander that takes its look from a shared style resource and starts expanded. It adds an
 * ExpandButtonPosition dependency property, defaulting to Right; the class itself only stores that
 * value for bindings to use.
 */
using System.Windows;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Expander styled from the SelmerelCollapsibleGroupBoxStyle resource; it starts expanded.
    /// </summary>
    public class SelmerelCollapsibleGroupBoxWPF : System.Windows.Controls.Expander
    {
        public static readonly DependencyProperty ExpandButtonPositionProperty = DependencyProperty.Register("ExpandButtonPosition", typeof(ExpandButtonPosition), typeof(SelmerelCollapsibleGroupBoxWPF),
           new PropertyMetadata(ExpandButtonPosition.Right));

        public SelmerelCollapsibleGroupBoxWPF()
        {
            // FindResource throws if the style key can't be found from this element.
            Style = (Style)FindResource("SelmerelCollapsibleGroupBoxStyle");

            IsExpanded = true;
        }

        public ExpandButtonPosition ExpandButtonPosition
        {
            get => (ExpandButtonPosition)GetValue(ExpandButtonPositionProperty);
            set => SetValue(ExpandButtonPositionProperty, value);
        }
    }
}
