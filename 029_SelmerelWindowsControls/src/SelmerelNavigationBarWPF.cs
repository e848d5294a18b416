/*
 * A navigation bar that adds each instance it constructs to the public static list
 * ListNavigationBarRenderers, so other code can reach them all.
 */
using System.Collections.Generic;
using QuaneniaSoftware.Windows.Controls.Navigation;

namespace Selmerel.WindowsControls
{
    public class SelmerelNavigationBarWPF : NavigationBar
    {
        public SelmerelNavigationBarWPF()
        {
            ListNavigationBarRenderers.Add(this);
        }

        public static List<SelmerelNavigationBarWPF> ListNavigationBarRenderers = new List<SelmerelNavigationBarWPF>();
    }
}
