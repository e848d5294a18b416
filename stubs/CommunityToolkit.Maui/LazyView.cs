// Stand-in for CommunityToolkit.Maui.Views.LazyView (the library is not served here): a view whose content is
// created when LoadViewAsync is called.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public abstract class LazyView : ContentView
{
    public abstract ValueTask LoadViewAsync(CancellationToken token = default);
}
