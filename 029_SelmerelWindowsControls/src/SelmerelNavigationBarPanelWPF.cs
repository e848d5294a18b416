/*
 * A navigation bar panel that adds each instance it constructs to the public static list
 * ListNavigationBarRenderers, so other code can reach every panel created.
 */
using System.Collections.Generic;
using QuaneniaSoftware.Windows.Controls.Navigation.Primitives;

namespace Selmerel.WindowsControls
{
    public class SelmerelNavigationBarPanelWPF : NavigationBarPanel
    {
        public SelmerelNavigationBarPanelWPF()
            : base()
        {
            ListNavigationBarRenderers.Add(this);
        }

        public static List<SelmerelNavigationBarPanelWPF> ListNavigationBarRenderers = new List<SelmerelNavigationBarPanelWPF>();
    }
}
