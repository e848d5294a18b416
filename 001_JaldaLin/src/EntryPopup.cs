
/*
 * Tracks the popup's entries in add order and maps each entry's focus and unfocus to the keyboard
 * show and hide hooks. On disappearing it unfocuses every entry and then calls OnCompleted on each
 * only when PopupResult is OK, so a cancelled popup skips OnCompleted.
 */
namespace JaldaLin;

public class EntryPopup : SelmerelPopup
{
    private readonly List<SelmerelEntry> _entries; 

    protected EntryPopup()
    {
        _entries = new List<SelmerelEntry>();
    }

    protected override void OnDisappearing()
    {
        UnfocusEntries();
        EndEditing();
        base.OnDisappearing();
    }

    /// <summary>
    /// The null-conditional call makes this do nothing when no entry was added.
    /// </summary>
    protected void FocusFirstEntry() => _entries.FirstOrDefault()?.Focus();

    protected virtual T AddEntry<T>(T entry) where T : SelmerelEntry
    {
        entry.Focused += FocusedHandler;
        entry.Unfocused += UnfocusedHandler;
        _entries.Add(entry);
        return entry;
    }

    protected virtual void ClearEntries()
    {
        UnfocusEntries();
        _entries.Clear();
    }

    private void UnfocusEntries()
    {
        foreach (var entry in _entries)
        {
            entry.Unfocus();
        }
    }

    protected void EndEditing()
    {
        foreach (var entry in _entries)
        {
            if (PopupResult == PopupResult.OK)
                entry.OnCompleted();
        }

    }

    private void FocusedHandler(object? sender, FocusEventArgs e)
    {
        OnKeyboardShow();
    }

    private void UnfocusedHandler(object? sender, FocusEventArgs e)
    {
        OnKeyboardHide();
    }
}
