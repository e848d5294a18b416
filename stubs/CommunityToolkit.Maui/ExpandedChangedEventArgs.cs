// Stand-in for CommunityToolkit.Maui.Core.ExpandedChangedEventArgs (the library is not served here).
namespace CommunityToolkit.Maui.Core;

public class ExpandedChangedEventArgs : EventArgs
{
    public ExpandedChangedEventArgs(bool isExpanded) => IsExpanded = isExpanded;

    public bool IsExpanded { get; }
}
