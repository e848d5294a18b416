/*
 * Lays out value-entry popups: a description label in an auto-height top row above a one-row grid
 * that AddLabel and AddEntry fill left to right in call order. Cancel and OK set PopupResult and
 * close through SelmerelNavigation; OK first goes through the overridable OnConfirm. The first
 * entry gets focus 300 ms after the popup appears.
 */
namespace JaldaLin;

public class BaseEntryPopup : EntryPopup
{
    private readonly SelmerelLabel _description;
    private readonly Grid _container;

    /// <summary>
    /// Protected so subclasses can enable or disable OK, as required-text popups do.
    /// </summary>
    protected readonly SelmerelButton _confirm;

    protected string Description
    {
        get => _description.Text;
        set => _description.Text = value;
    }
    
    
    protected BaseEntryPopup(bool cancelable = true)
    {
        var root = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            },
        };

        _description = new SelmerelLabel
        {
            VerticalOptions = LayoutOptions.Center,
        };
        ViewExtensions.Children_Add(root, _description, 0, 0);

        _container = new Grid();
        ViewExtensions.Children_Add(root, _container, 0, 1);

        Content = root;

        if (cancelable) AddCancelButton(CancelHandler);
        _confirm = AddOKButton(ConfirmHandler);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        await Task.Delay(300);
        FocusFirstEntry();
    }

    protected SelmerelLabel AddLabel(string text)
    {
        _container.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var label = new SelmerelLabel
        {
            Text = text,
            VerticalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
        };

        // Column index equals the child count before adding, so each label or entry fills the
        // column just appended.
        ViewExtensions.Children_Add(_container, label, _container.Children.Count, 0);
        return label;
    }

    protected override T AddEntry<T>(T entry)
    {
        _container.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ViewExtensions.Children_Add(_container, entry, _container.Children.Count, 0);
        base.AddEntry(entry);
        return entry;
    }

    protected override void ClearEntries()
    {
        base.ClearEntries();
        _container.Children.Clear();
    }

    private void CancelHandler(object? sender, EventArgs e)
    {
        PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void ConfirmHandler(object? sender, EventArgs e)
    {
        OnConfirm();
    }

    protected virtual void OnConfirm()
    {
        // PopupResult is set before closing because EntryPopup.EndEditing completes entries only
        // when the result is OK.
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
