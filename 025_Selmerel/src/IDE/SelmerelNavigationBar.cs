/*
 * Navigation bar that takes its renderer from ColorSchemeFactory.GetColorMode and adds itself to a
 * shared static list.
 */
namespace Selmerel.IDE
{
    using System.Collections.Generic;
    using QuaneniaSoftware.UIStudio.NavigationBar;

    public class SelmerelNavigationBar : NavigationBar
    {
        public SelmerelNavigationBar()
        {
            Renderer = new ColorSchemeFactory().GetColorMode();
            ListNavigationBarRenderers.Add(this);
        }

        /// <summary>
        /// Shared by all instances; holds each bar constructed, in creation order.
        /// </summary>
        public static List<SelmerelNavigationBar> ListNavigationBarRenderers = new List<SelmerelNavigationBar>();

    }
}
