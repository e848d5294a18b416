// Stand-in for the XAML namespace mappings of QuaneniaSoftware's shared WPF controls, written from the XAML this product uses; not the vendor's code.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/editors", "QuaneniaSoftware.Windows.Controls.Editors")]
[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/grids", "QuaneniaSoftware.Windows.Controls.Grids")]
[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/shared", "QuaneniaSoftware.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/quaneniawindows", "QuaneniaSoftware.Windows")]
