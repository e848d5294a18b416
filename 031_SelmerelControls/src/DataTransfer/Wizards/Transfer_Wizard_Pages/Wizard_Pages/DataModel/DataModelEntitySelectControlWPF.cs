namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.DataModel;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.TransferControls;
using Transfer;

/// <summary>
/// Control for selecting entity actions in a list box.
/// </summary>
public partial class DataModelEntitySelectControlWPF : BaseUserControlWPF, INotifyPropertyChanged
{
    private string _searchText = string.Empty;

    /// <summary>
    /// Gets or sets the text used to filter the action selections.
    /// </summary>
    public string SearchText
    {
        get => _searchText;
        set
        {
            if (_searchText == value)
                return;

            _searchText = value;
            OnPropertyChanged(nameof(SearchText));
            // The view is re-filtered on every change, which the TextBox binding triggers per
            // keystroke.
            FilteredActionSelections.Refresh();
        }
    }

    // Establish an observable collection for the actions we pass in for selecting
    private readonly ObservableCollection<ItemActionSelection> _actionSelections = [];

    /// <summary>
    /// Gets or sets the action selections collection.
    /// </summary>
    /// <value>The collection of action selections</value>
    public ObservableCollection<ItemActionSelection> ActionSelections
    {
        get => _actionSelections;
        set
        {
            // The backing collection is never replaced; items are copied in so the default view
            // and grid binding stay on the same instance. Assigning the same collection would
            // clear it first, so that case returns early.
            if (_actionSelections == value)
                return;

            _actionSelections.Clear();

            foreach (var action in value)
            {
                _actionSelections.Add(action);
            }

            OnPropertyChanged(nameof(ActionSelections));
            // The filter is attached to the default view after loading; an empty search text shows
            // every item.
            SetupFilter();
        }
    }

    /// <summary>
    /// Sets the filter that matches the search text against name and schema.
    /// </summary>
    private void SetupFilter()
    {
        FilteredActionSelections.Filter = item =>
        {
            if (string.IsNullOrEmpty(SearchText) || item is not ItemActionSelection action)
                return true;

            // Matching is case-insensitive and succeeds on either the name or the schema.
            return action.Name.Contains(SearchText, StringComparison.OrdinalIgnoreCase) ||
                   action.Schema.Contains(SearchText, StringComparison.OrdinalIgnoreCase);
        };
    }

    /// <summary>
    /// Gets the filtered view of the action selections.
    /// </summary>
    public ICollectionView FilteredActionSelections => CollectionViewSource.GetDefaultView(ActionSelections);

    /// <summary>
    /// Sets the action list.
    /// </summary>
    /// <value>The collection of actions</value>
    public IEnumerable<FlowDocumentItemAction> Actions
    {
        set
        {
            // Actions are cloned through XML serialization, so ticking entities never alters the
            // caller's objects; only entity-table items are kept.
            var selections = ConvertToActionSelections(value.CloneWithXmlSerialization());
            ActionSelections = selections;
            RefreshView();
        }
    }

    /// <summary>
    /// Gets or sets the selected actions.
    /// </summary>
    /// <value>The collection of selected actions</value>
    public List<string> SelectedActions
    {
        // Get only those SelectiontItemActions that has been checked.
        // Then retrieve the name off the wrapped FlowDocumentItemAction
        get => [.. (from x in ActionSelections where x.Selected select x.Name)];
        set
        {
            // Only adds ticks: names absent from the value keep whatever selection they already
            // had.
            foreach (var item in ActionSelections.Where(x => value.Contains(x.Name)))
            {
                item.Selected = true;
            }

            RefreshView();
        }
    }

    /// <summary>
    /// Gets the unselected actions.
    /// </summary>
    /// <value>The list of unselected action names</value>
    public List<string> UnselectedActions
    {
        get { return [.. (from x in ActionSelections where !x.Selected select x.Name)]; }
    }

    /// <summary>
    /// Converts the item actions into ItemActionSelections.
    /// </summary>
    /// <param name="actions">The collection of actions to convert</param>
    /// <returns>A collection of item action selections</returns>
    private static ObservableCollection<ItemActionSelection> ConvertToActionSelections(
        IEnumerable<FlowDocumentItemAction> actions
    ) => new(
            actions
                .Where(action => action.ItemData is DataModelItemDataEntityTable)
                .Select(action => new ItemActionSelection(action))
                .ToList()
        );

    /// <summary>
    /// Initializes a new instance of the <see cref="DataModelEntitySelectControlWPF"/> class.
    /// </summary>
    public DataModelEntitySelectControlWPF()
    {
        InitializeComponent();
        // Binds the search box and grid to this control's own properties rather than to an
        // inherited context.
        DataContext = this;
    }

    /// <summary>
    /// Checks if at least one action has been selected.
    /// </summary>
    /// <returns>True the SelectedActions is not empty, false otherwise</returns>
    public bool OkToProceed() => SelectedActions.Count > 0;

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
