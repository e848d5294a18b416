using System.Windows;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// GroupBox styled from the SelmerelGroupBoxStyle resource.
    /// </summary>
    public class SelmerelGroupBoxWPF : System.Windows.Controls.GroupBox
    {
        public SelmerelGroupBoxWPF()
        {
            // FindResource throws if the style resource is missing.
            Style = (Style)FindResource("SelmerelGroupBoxStyle");
        }
    }
}
