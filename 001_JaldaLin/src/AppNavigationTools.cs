/*
 * Returns whatever is topmost, by priority: an alert, then a popup, then on a core page its
 * visible sidebar or first visible tab, and otherwise the top page. First throws when no sidebar,
 * visible tab or page exists.
 */
namespace JaldaLin;

public static class AppNavigationTools
{
    public static object GetTopObject()
    {
        var nav = SelmerelNavigation.Current;

        var alert = nav.FindTop<SelmerelAlert>().FirstOrDefault();
        if (alert != null)
            return alert;

        var popup = nav.FindTop<BasePopup>().FirstOrDefault();
        if (popup != null)
            return popup;


        var corePage = nav.FindTop<SelmerelCorePage>().FirstOrDefault();
        if (corePage != null)
        {
            var sidebar = corePage.Find<SelmerelSidebar>().First();
            if (sidebar.IsVisible)
                return sidebar;

            return corePage.Find<CoreTab>().First(t => t.IsVisible);
        }

        var page = nav.FindTop<Page>().First();
        return page;
    }
}
