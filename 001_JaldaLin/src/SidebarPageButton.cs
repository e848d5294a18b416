/*
 * Sidebar button that creates a new T through its parameterless constructor on each click and
 * pushes it.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class SidebarPageButton<T> : SidebarButton where T : ISelmerelPage, new()
    {
        public SidebarPageButton(string text)
        {
            Text = text;
            Clicked += (a, b) =>
            {
                ISelmerelPage mainPage = new T();
                SelmerelNavigation.Current.PushAsync(mainPage);
            };
        }
    }
}
