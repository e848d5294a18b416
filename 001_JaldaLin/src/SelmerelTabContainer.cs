/*
 * Shows one tab at a time in a grid. Each tab is created on first use through CreateTab, cached in
 * Tabs and kept afterwards as a hidden child. ShowTab hides and notifies the outgoing tab before
 * it notifies and reveals the incoming one.
 */
namespace JaldaLin;

public abstract class SelmerelTab : ContentView
{
    protected SelmerelTab()
    {
        BackgroundColor = SelmerelColors.Black;
    }

    public void Appearing()
    {
        OnAppearing();
    }

    public void Disappearing()
    {
        OnDisappearing();
    }

    protected virtual void OnAppearing() { }

    protected virtual void OnDisappearing() { }

    public virtual void OnTabSelected() { }

    public virtual void OnTabDeselected() { }
}

public class SelmerelTabContainer : Grid
{
    public SelmerelTab[] Tabs { get; }

    /// <summary>
    /// -1 means no tab has been shown yet.
    /// </summary>
    public int CurrentTabIndex = -1;

    public SelmerelTabContainer(int length)
    {
        Tabs = new SelmerelTab[length];
    }

    public SelmerelTab CurrentTab => CurrentTabIndex >= 0 ? Tabs[CurrentTabIndex] : null;

    public bool ShowTab(int index)
    {
        // Selecting the current tab again does nothing and returns false.
        if (CurrentTabIndex == index)
            return false;

        var current = CurrentTab;
        if (current != null)
        {
            current.IsVisible = false;
            current.Disappearing();
            current.OnTabDeselected();
        }

        CurrentTabIndex = index;
        var newTab = CurrentTab;
        if (newTab == null)
        {
            newTab = CreateTab(CurrentTabIndex);
            Tabs[CurrentTabIndex] = newTab;
        }

        if (!Children.Contains(newTab))
            Children.Add(newTab);

        newTab.OnTabSelected();
        newTab.Appearing();

        newTab.IsVisible = true;

        return true;

    }

    /// <summary>
    /// Subclasses supply the tab for an index; the base returns null.
    /// </summary>
    protected virtual SelmerelTab CreateTab(int index)
    {
        return null;
    }
}
