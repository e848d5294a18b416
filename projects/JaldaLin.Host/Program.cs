namespace JaldaLin.Host;

/// <summary>
/// Runs the JaldaLin app as the phone would, up to its core page, and prints what it shows: each
/// page as it appears, each alert, and the page it is on at the end. Exits with 0 when the app
/// is on its core page and showed no alert or error.
/// </summary>
public static class Program
{
    public static int Main()
    {
        JaldaLinHost.Shown += Console.WriteLine;
        JaldaLinHost.Start();
        // What the core page shows as it settles (its tabs' hints, the core's first start).
        Thread.Sleep(3000);
        var page = JaldaLinHost.CurrentPage;
        Console.WriteLine("on page: " + page.GetType().Name);
        return page is SelmerelCorePage && JaldaLinHost.History.All(s => s.StartsWith("page: ")) ? 0 : 1;
    }
}
