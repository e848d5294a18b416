/*
 * Styled base entry that raises its own TextChanged, Unfocused and Completed events in place of
 * the base ones. Text set from code sets a flag so that its change notification is skipped, while
 * user edits are checked against MaxLength and passed to the virtual OnTextChanged, which
 * subclasses override to validate input. Completing the entry ends editing before raising
 * Completed.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class SelmerelEntry : Entry
{
    public event EventHandler<TextChangedEventArgs> TextChanged;
    public event EventHandler<FocusEventArgs> Unfocused;
    public event EventHandler Completed;

    private bool _settingText;

    public bool SelectAllOnFocus { get; set; }

    public SelmerelEntry()
    {
        FontSize = SelmerelSizes.Small;
        VerticalOptions = LayoutOptions.Fill;

        BackgroundColor = SelmerelColors.EntryBackgroundColor;
        TextColor = SelmerelColors.WhiteTextColor;
        PlaceholderColor = SelmerelColors.SilverColor;

        base.TextChanged += TextChangedEventHandler;
        base.Unfocused += UnfocusedHandler;
        Focused += OnFocused;
        base.Completed += CompletedHandler;
        Effects.Add(new EntryEffect());
    }

    protected virtual void OnFocused(object sender, FocusEventArgs e)
    {
        var textLength = Text?.Length ?? 0;

        CursorPosition = (SelectAllOnFocus) ? 0 : textLength;
        SelectionLength = (SelectAllOnFocus) ? textLength : 0;
    }

    /// <summary> Устанавливает курсор на первый (нулевой) символ и выделяет всё содержимое </summary>
    public void SelectAll()
    {
        CursorPosition = 0;
        SelectionLength = Text?.Length ?? 0;
    }

    public void EndEditing()
    {
        // Editing is ended by switching IsEnabled off and on again; the control is left enabled.
        IsEnabled = false;
        IsEnabled = true;
    }

    public new string Text
    {
        get => base.Text;
        set => SetText(value, true);
    }

    public void SetText(string text, bool settingText)
    {
        // The Text setter passes true, so the change it raises skips the length check and
        // OnTextChanged, and that change clears the flag.
        _settingText = settingText;
        base.Text = text;
    }

    void TextChangedEventHandler(object sender, TextChangedEventArgs e)
    {
        if (_settingText)
        {
            _settingText = false;
            return;
        }

        // Text longer than MaxLength is replaced by the old text, cut to MaxLength; a MaxLength of
        // 0 or int.MaxValue means no limit here.
        if (MaxLength > 0 && MaxLength < Int32.MaxValue && e.NewTextValue.Length > MaxLength)
        {
            var oldText = e.OldTextValue ?? string.Empty;
            Text = oldText.Length > MaxLength ? oldText.Substring(0, MaxLength) : oldText;
            return;
        }

        OnTextChanged(e);
    }

    protected virtual void OnTextChanged(TextChangedEventArgs e)
    {
        TextChanged?.Invoke(this, e);
    }

    void UnfocusedHandler(object sender, FocusEventArgs e)
    {
        OnUnfocused(e);
    }

    void CompletedHandler(object sender, EventArgs e)
    {
        OnCompleted();
    }

    protected void OnUnfocused(FocusEventArgs e)
    {
        Unfocused?.Invoke(this, e);
    }

    public virtual void OnCompleted()
    {
        EndEditing();
        Completed?.Invoke(this, EventArgs.Empty);
    }
}
