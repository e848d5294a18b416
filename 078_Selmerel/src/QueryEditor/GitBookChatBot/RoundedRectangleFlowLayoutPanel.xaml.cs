/*
 * A user control whose look is set through six dependency properties: corner radius, fill and
 * border brushes, hosted content, and padding and margin values. Setting DataContext to the
 * control itself lets bindings without an explicit source resolve against these properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.QueryEditor.GitBookChatBot
{
    public partial class RoundedRectangleFlowLayoutPanel : UserControl
    {
        public RoundedRectangleFlowLayoutPanel()
        {
            InitializeComponent();
            // This replaces any DataContext inherited from the parent, so bindings that a parent
            // places on this control without an explicit source also resolve against the control,
            // not against the parent's data.
            DataContext = this;
        }

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(double),
                typeof(RoundedRectangleFlowLayoutPanel),
                new PropertyMetadata(20.0));

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush),
                typeof(RoundedRectangleFlowLayoutPanel),
                new PropertyMetadata(Brushes.White));

        public static readonly DependencyProperty BorderColorProperty =
            DependencyProperty.Register("BorderColor", typeof(Brush),
                typeof(RoundedRectangleFlowLayoutPanel),
                new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty InnerContentProperty =
            DependencyProperty.Register("InnerContent", typeof(object),
                typeof(RoundedRectangleFlowLayoutPanel),
                new PropertyMetadata(null));

        /// <summary>
        /// Typed as object, so the int 0 default is accepted and reads back as a boxed int until a
        /// value is set; the same holds for MarginValue.
        /// </summary>
        public static readonly DependencyProperty PaddingValueProperty =
            DependencyProperty.Register("PaddingValue", typeof(object),
                typeof(RoundedRectangleFlowLayoutPanel),
                new PropertyMetadata(0));

        public static readonly DependencyProperty MarginValueProperty =
            DependencyProperty.Register("MarginValue", typeof(object),
                typeof(RoundedRectangleFlowLayoutPanel),
                new PropertyMetadata(0));

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. XAML and bindings set the
        /// dependency property directly, so any logic added to a wrapper would be skipped.
        /// </summary>
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Brush BorderColor
        {
            get => (Brush)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public object InnerContent
        {
            get => GetValue(InnerContentProperty);
            set => SetValue(InnerContentProperty, value);
        }
        public object PaddingValue
        {
            get => GetValue(PaddingValueProperty);
            set => SetValue(PaddingValueProperty, value);
        }
        public object MarginValue
        {
            get => GetValue(MarginValueProperty);
            set => SetValue(MarginValueProperty, value);
        }
    }
}
