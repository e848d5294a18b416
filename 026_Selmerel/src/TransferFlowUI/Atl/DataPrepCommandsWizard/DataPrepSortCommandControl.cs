/*
 * Converts between an ATL sort command and the sort item data edited in the wizard's grid.
 * BuildControl reads an AtlSort, builds a record layout from the command's metadata, keeps only
 * the keys whose column appears in that layout, and stores the result as ItemData.
 * CurrentCommandInstance builds a fresh AtlSort from that ItemData each time it is read.
 * isPanelValid attaches three row rules to the editor's grid for a single validation pass.
 * ToAtlSortKey and ToSortKey map one key in each direction by column name and sort order.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepSortCommandControl : DataPrepBaseControlWPF
{
    /// <summary>
    /// Rebuilt on every read, so the command always reflects the current ItemData without a
    /// separate save step.
    /// </summary>
    public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

    protected override System.Type EditorControlType => typeof(DataPrepSortEditorControlWPF);
    /// <summary>
    /// Assumes editorControl is an instance of the type returned by EditorControlType; otherwise
    /// this cast throws.
    /// </summary>
    private DataPrepSortEditorControlWPF SortEditorControl => (DataPrepSortEditorControlWPF)editorControl;
    private DataGrid SortDataGrid => SortEditorControl.GetSortDataGrid();

    private AtlCommand BuildCurrentCommandInstance()
    {
        if (ItemData is DataflowItemDataSort sortItemData)
        {
            var sortCommand = new AtlSort(new List<AtlSortKey>());
            // Keys are appended in the same order as in the item data.
            sortItemData.SortKeys.ForEach(key => sortCommand.SortKeys.Nodes.Add(ToAtlSortKey(key)));
            sortCommand.IsDistinct = sortItemData.DistinctValuesOnly;
            sortCommand.IsCaseSensitive = sortItemData.IsCaseSensitive;
            return sortCommand;
        }
        // Any other ItemData, including null, yields a null command rather than a partial sort.
        return new AtlNullCommand();
    }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        // A command that is not a sort leaves ItemData unchanged.
        if (commandInfo.Command is not AtlSort sortCommand)
        {
            return;
        }
        DataflowItemDataSort currentInstanceContainer =
            new DataflowItemDataSort() { Layout = new RecordLayout(commandInfo.Meta) };
        PopulateSortKeys(sortCommand, currentInstanceContainer);
        currentInstanceContainer.DistinctValuesOnly = sortCommand.IsDistinct;
        currentInstanceContainer.IsCaseSensitive = sortCommand.IsCaseSensitive;
        ItemData = currentInstanceContainer;
    }

    private void PopulateSortKeys(AtlSort sortCommand, DataflowItemDataSort sortItemData)
    {
        // Keys that name a column absent from the layout are dropped silently. For example, a key
        // on "Region" is not added when the metadata holds only "Id" and "Name".
        sortCommand.SortKeys.Nodes.Where(sortKey => IsKeyExistInLayout(sortItemData, sortKey.Column.Name.Token))
            .ForEach(sortKey => sortItemData.SortKeys.Add(ToSortKey(sortKey)));
    }

    private bool IsKeyExistInLayout(DataflowItemDataSort sortItemData, string key) =>
        sortItemData.Layout.Fields
            .OfType<Core.IMetaElement>()
            .Select(element => element.Name)
            .Contains(key);

    public override bool isPanelValid()
    {
        // Clearing first stops rules from an earlier call from piling up on the grid.
        SortDataGrid.RowValidationRules.Clear();

        SortDataGrid.RowValidationRules.Add(
            new DuplicateRowsSpecificIndexValidationRule(SortDataGrid, string.Empty, DataPrepConstants.FieldName));
        SortDataGrid.RowValidationRules.Add(new NoRowsSelectedValidationRule(SortDataGrid, string.Empty));
        SortDataGrid.RowValidationRules.Add(new IsEmptyColumnValidationRule(
            SortDataGrid, new List<string>() { DataPrepConstants.FieldName }, string.Empty));

        bool isValid = DataGridValidationHelpers.TriggerGridRules(SortDataGrid, DataPrepConstants.Sort);

        // The rules are removed again, so they apply only to this explicit check.
        SortDataGrid.RowValidationRules.Clear();

        return isValid;
    }

    internal static AtlSortKey ToAtlSortKey(Transfer.SortKey key)
    {
        // The key round-trips by field name and sort order only.
        return new AtlSortKey(new AtlColumn(key.FieldName), key.SortOrder);
    }

    internal static Transfer.SortKey ToSortKey(AtlSortKey sortKey)
    {
        return new Transfer.SortKey(sortKey.Column.Name.Token, sortKey.SortOrder);
    }
}
