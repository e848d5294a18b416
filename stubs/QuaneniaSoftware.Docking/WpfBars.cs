// Stand-in for QuaneniaSoftware bars (WPF toolbar controls), written from the calls this product makes; not the vendor's code.
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/bars", "QuaneniaSoftware.Windows.Controls.Bars")]

namespace QuaneniaSoftware.Windows.Controls.Bars
{
    public enum VariantSize { Collapsed, Small, Medium, Large }
    public class StandaloneToolBar : ToolBar { }
    public class BarButton : Button
    {
        public VariantSize VariantSize { get; set; }
        public ImageSource MediumImageSource { get; set; }
    }
    public class BarComboBox : ComboBox { }
}
