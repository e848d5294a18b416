/*
 * Edits a code lookup map as a two-column grid of incoming and mapped values, plus a
 * case-sensitivity option. RefreshView rebuilds the columns, copies the item's lookups into the
 * ObservableCollection LookupList and binds the grid to it. After that, UpdateList mirrors the
 * collection back into the item whenever rows are added or removed or the current cell moves.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Map_Editors;

using Selmerel.Localization;

using static Selmerel.Localization.Localizable;

/// <summary>
///     Interaction logic for ListLookupControl.xaml
/// </summary>
public partial class ListLookupControlWPF
{
    public ObservableCollection<Lookup> LookupList;

    public ListLookupControlWPF()
    {
        InitializeComponent();

        checkBoxIsCaseSensitive.Click += checkBoxIsCaseSensitive_CheckedChanged;
        dataGridViewCodeLookUp.CurrentCellChanged += DataGridViewCodeLookUp_CurrentCellChanged;
    }

    /// <summary>
    /// Runs UpdateList each time the current cell moves, so the item is re-synced after in-grid
    /// edits as well as after row additions and removals.
    /// </summary>
    private void DataGridViewCodeLookUp_CurrentCellChanged(object sender, EventArgs e)
    {
        UpdateList();
    }

    private DataflowItemDataCodeLookupMap CurrentInstance => Action as DataflowItemDataCodeLookupMap;

    private void checkBoxIsCaseSensitive_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.IsChecked.GetValueOrDefault();
    }

    /// <summary>
    ///     Populates data grid view with appropriate columns
    /// </summary>
    private void BuildCodeLookUpDataGridView()
    {
        // The columns are cleared first so repeated refreshes do not add duplicates, and each
        // column binds to the named Lookup property.
        dataGridViewCodeLookUp.Columns.Clear();
        dataGridViewCodeLookUp.AddTextColumn(Strings.SourceField, "IncomingValue");
        dataGridViewCodeLookUp.AddTextColumn(Strings.DestinationField, "OurValue");
    }

    protected override void RefreshView()
    {
        base.RefreshView();

        _ModifiedByRefresh = true;

        BuildCodeLookUpDataGridView();

        PopulateList();

        dataGridViewCodeLookUp.ItemsSource = LookupList;
        LookupList.CollectionChanged += LookupList_CollectionChanged;

        checkBoxIsCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;

        _ModifiedByRefresh = false;
    }

    public void UpdateList()
    {
        // Rebuilds the item's list from scratch, so it ends with the same entries in grid order;
        // an empty grid leaves it empty.
        CurrentInstance.LookupList.Clear();
        LookupList.ForEach(e => CurrentInstance.LookupList.Add(e));
    }

    private void LookupList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateList();
    }

    private void PopulateList()
    {
        // A new collection is made on each refresh, and RefreshView then binds the grid and the
        // change handler to it again.
        LookupList = [];

        foreach (Lookup lookup in CurrentInstance.LookupList)
        {
            LookupList.Add(lookup);
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        checkBoxIsCaseSensitive.Content = Localizable.Controls.ListLookupControl_checkBoxIsCaseSensitive_Text;

        groupBoxListLookup.Header = Localizable.Controls.ListLookupControl_groupBoxListLookup_Text;
    }
}
