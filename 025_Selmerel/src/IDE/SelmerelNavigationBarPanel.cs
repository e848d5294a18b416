/*
 * Navigation bar panel that takes its renderer from ColorSchemeFactory.GetColorMode when built and
 * adds itself to a static list.
 */
namespace Selmerel.IDE
{
    using System.Collections.Generic;
    using QuaneniaSoftware.UIStudio.NavigationBar;

    public class SelmerelNavigationBarPanel : NavigationBarPanel
    {
        public SelmerelNavigationBarPanel()
        {
            Renderer = new ColorSchemeFactory().GetColorMode();
            ListNavigationBarRenderers.Add(this);
        }

        /// <summary>
        /// One list shared by every panel instance, filled in creation order.
        /// </summary>
        public static List<SelmerelNavigationBarPanel> ListNavigationBarRenderers = new List<SelmerelNavigationBarPanel>();

    }
}
