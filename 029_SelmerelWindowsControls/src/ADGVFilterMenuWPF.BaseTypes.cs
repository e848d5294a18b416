using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Selmerel.WindowsControls
{
    public partial class ADGVFilterMenuWPF : ToggleButton, System.Windows.Markup.IComponentConnector
    {
    }
}
