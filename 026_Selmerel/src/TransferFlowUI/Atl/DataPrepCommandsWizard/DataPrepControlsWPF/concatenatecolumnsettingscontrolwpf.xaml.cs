/*
 * Edits the settings of a concatenate-columns step in WPF: a grid of source column names, a
 * delimiter combo box and a new column name. Assigning ConcatenateColumnsProperties rebuilds the
 * grid's combo column from the metadata fields and loads the stored values into the controls.
 * While this happens, _ModifiedByRefresh holds the change handlers off. Edits to the name and
 * delimiter are written straight into the properties object, but the grid rows are copied back
 * only when the property getter is read. ValidateAllRequiredFields adds row rules to the grid, and
 * ClearValidationErrors removes them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataGridViewModels;
using Selmerel.WindowsControls;
using Constant = Selmerel.RulesEngine.AeConstant;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public partial class ConcatenateColumnSettingsControlWPF : BaseDataFlowItemEditorControlWPF
{
    public ComboBoxFieldDelimiterWPF DelimiterComboBoxControl => DelimiterComboBox;

    private readonly string _FieldName = Localizable.Strings.Field;

    public ConcatenateColumnSettingsControlWPF()
    {
        InitializeComponent();
        // This must run after InitializeComponent, because it localizes and wires events on the
        // controls created there.
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        this.LocalizeStrings();
        SetEventsToControls();
    }

    private ConcatenateColumnsProperties _ConcatenateColumnsProperties;

    public ConcatenateColumnsProperties ConcatenateColumnsProperties
    {
        // Reading the property first overwrites FieldNames.Nodes with the grid's current rows, so
        // callers receive the user's edits. A value must have been assigned beforehand, because
        // the copy reads the backing object.
        get
        {
            SetConcatenateColumnsPropertiesFieldNames();
            return _ConcatenateColumnsProperties;
        }
        set
        {
            // A null assignment is ignored, which leaves the previous object and the displayed
            // values unchanged.
            if (value == null) return;
            _ConcatenateColumnsProperties = value;
            UpdateControlsWithProperties(value);
        }
    }

    private void UpdateControlsWithProperties(ConcatenateColumnsProperties value)
    {
        // The flag stays true while the controls are filled. This stops the TextChanged and
        // SelectionChanged handlers from writing the values being loaded back into the properties
        // object.
        _ModifiedByRefresh = true;
        BuildGrid(value);
        // The grid is set to null before the same collection is assigned again, so that it rebinds
        // to the refilled rows.
        FieldAdvancedDataGridView.ItemsSource = null;
        FieldAdvancedDataGridView.ItemsSource = ConcatenateColumns;
        PopulateSettingsControls();
        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// These are the grid rows. The same collection is used for the control's whole lifetime and is
    /// cleared and refilled on each load.
    /// </summary>
    private ObservableCollection<NameViewModel> ConcatenateColumns { get; } = new();
    
    private void SetEventsToControls()
    {
        NewColumnNameTextBox.TextChanged += NewColumnNameTextBox_TextChanged;
        DelimiterComboBox.SelectionChanged += DelimiterComboBox_SelectedValueChanged;
        DelimiterComboBox.SelectionChanged += DelimiterComboBox_SelectedValueChanged;
        // Typed delimiter text also reaches the handler through TextChanged, not only selections
        // from the list.
        DelimiterComboBox.TextChanged += DelimiterComboBox_SelectedValueChanged;
        FieldAdvancedDataGridView.SelectionChanged += FieldAdvancedDataGridView_SelectionChanged;
    }

    private void FieldAdvancedDataGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        DataGridValidationHelpers.ClearNewItemPlaceHolderError(FieldAdvancedDataGridView);
    }
    
    private void DelimiterComboBox_SelectedValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        if (_ConcatenateColumnsProperties == null) return;
        {
            string delimiter = DelimiterComboBox.Delimiter;
            // Each change replaces the constant instead of editing it. The same delimiter string
            // is passed as both of its first two arguments.
            _ConcatenateColumnsProperties.Delimiter = new Constant(delimiter, delimiter, false);
        }
    }

    private void NewColumnNameTextBox_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        if (_ConcatenateColumnsProperties == null) return;
        // The new name is stored before it is validated, so a name that fails validation is still
        // kept while the error provider marks it.
        _ConcatenateColumnsProperties.DestinationColumn = new(NewColumnNameTextBox.Text);
        ValidateNewColumnName();
    }

    private void BuildGrid(ConcatenateColumnsProperties properties)
    {
        // Clearing the columns first stops repeated loads from adding a second combo column.
        FieldAdvancedDataGridView.Columns.Clear();
        List<string> fields = GetFieldCollectionFromMeta(properties.Meta);
        FieldAdvancedDataGridView.AddComboBoxColumn("Column Name(s)", fields, "Name");
        // The single column takes all remaining width (one star).
        FieldAdvancedDataGridView.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        FieldAdvancedDataGridView.CanUserAddRows = true;
    }

    private static List<string> GetFieldCollectionFromMeta(IMetaObject meta)
    {
        return CoalesceMeta(meta);
    }
    
    /// <summary>
    /// Null metadata gives an empty list, so the combo column offers no choices. Cast throws
    /// InvalidCastException if any field is not an AtlMetaElement.
    /// </summary>
    private static List<string> CoalesceMeta(IMetaObject meta)
    {
        List<string> fieldCollection = [];
        if (meta == null)
        {
            return fieldCollection;
        }

        fieldCollection.AddRange(meta.GetAllFields().Cast<AtlMetaElement>().Select(atlMetaElement => atlMetaElement.Name));
        return fieldCollection;
    }

    private void PopulateSettingsControls()
    {
        if (_ConcatenateColumnsProperties == null) return;
        // The delimiter's Value is cast to string, so it must hold a string or null.
        NewColumnNameTextBox.Text = _ConcatenateColumnsProperties.DestinationColumn.Name.Token;
        DelimiterComboBox.Delimiter = (string)_ConcatenateColumnsProperties.Delimiter.Value;
        SetConcatenateColumns(_ConcatenateColumnsProperties.FieldNames);
        // Without field names, or with a single null or empty one, the metadata check is skipped.
        // The empty list from the default constructor is one such case.
        if (IsThereOnlyOneAtlColumnWhichIsNullOrEmpty())
            return;
        ValidateIfMetaChanged();
    }

    private void ValidateIfMetaChanged()
    {
        if (_ConcatenateColumnsProperties == null) return;
        int concatenateColumnsCount = FieldAdvancedDataGridView.Items.Count;
        int previousFieldNamesCount = _ConcatenateColumnsProperties.PreviousFieldNames.Nodes.Count;
        // If the first previous name contains "ColumnName", the check stops here.
        if (previousFieldNamesCount > 0 && _ConcatenateColumnsProperties.PreviousFieldNames.Nodes[0].Name.Token.Contains("ColumnName")) return;
        // The grid rules run only when the grid holds exactly one item and previous names exist.
        // For example, one item plus earlier names triggers them, while two items do not.
        if (concatenateColumnsCount == 1 && previousFieldNamesCount != 0)
        {
            {
                ValidateFirstSecondRow();
            }
        }
    }

    private void SetConcatenateColumns(AtlSelectedColumns selectedColumns)
    {
        // The old rows are cleared first, and then each node's Token becomes one row, in node
        // order.
        ConcatenateColumns.Clear();
        foreach (var selectedColumn in selectedColumns.Nodes) 
        {
            ConcatenateColumns.Add(new NameViewModel
            {
                Name = selectedColumn.Token
            });
        }
    }

    private void SetConcatenateColumnsPropertiesFieldNames()
    {
        // The nodes are rebuilt from the rows in grid order. Each row yields one AtlColumn,
        // including a row whose Name is empty.
        _ConcatenateColumnsProperties.FieldNames.Nodes.Clear();
        foreach (var concatenateColumn in ConcatenateColumns)
        {
            _ConcatenateColumnsProperties.FieldNames.Nodes.Add(new AtlColumn(concatenateColumn.Name));
        }
    }

    private bool IsThereOnlyOneAtlColumnWhichIsNullOrEmpty()
    {
        var nodes = _ConcatenateColumnsProperties?.FieldNames?.Nodes;
        if (nodes == null || nodes.Count == 0)
        {
            return true;
        }

        return nodes.Count == 1 && string.IsNullOrEmpty(nodes[0].Name.Token);
    }

    public AeConstant LiterallyFormatDelimiter(AeConstant removedEscapeCharactersColumnDelim)
    {
        // Roslyn's FormatLiteral escapes the token as C# literal text without adding quotes. For
        // example, a tab character becomes a backslash followed by "t". A null token is treated as
        // an empty string.
        var literallyFormattedDelimiter = Microsoft.CodeAnalysis.CSharp.SymbolDisplay.
            FormatLiteral(removedEscapeCharactersColumnDelim.Token ?? string.Empty, false);

        return BuildAeConstant(literallyFormattedDelimiter);
    }

    private AeConstant BuildAeConstant(string literallyFormattedDelimiter)
    {
        return new AeConstant(literallyFormattedDelimiter, literallyFormattedDelimiter, false);
    }

    public bool ValidateFirstSecondRow()
    {
        // This runs only the row rules currently attached to the grid, so nothing is checked here
        // until SetValidationRule has added them.
        return DataGridValidationHelpers.TriggerGridRules(FieldAdvancedDataGridView, "");
    }

    private void SetValidationRule()
    {
        // A required-value rule on the Name column and a TwoRowsSelectedValidationRule are both
        // attached to the grid. Existing rules are not removed here; ClearValidationErrors clears
        // them.
        IsEmptyColumnValidationRule requiredValidationRule = new(FieldAdvancedDataGridView, new List<string>() { DataPrepConstants.Name }, "");
        TwoRowsSelectedValidationRule twoRowsSelectedValidationRule = new TwoRowsSelectedValidationRule(FieldAdvancedDataGridView, "");
        FieldAdvancedDataGridView.RowValidationRules.Add(twoRowsSelectedValidationRule);
        FieldAdvancedDataGridView.RowValidationRules.Add(requiredValidationRule);
    }
    
    private bool ValidateNewColumnName()
    {
        string value = NewColumnNameTextBox.Text;
        // The name must pass the dataset-name check and then be unique among the metadata's
        // columns. The first failure ends the checks, and the error appears on
        // ColumnNameErrorProvider.
        if (!DataPrepValidations.ValidateDatasetName(value, ColumnNameErrorProvider, true))
        {
            return false;
        }
        if (!DataPrepValidations.IsColumnNameUniqueAgainstColumnMeta(value, _ConcatenateColumnsProperties?.Meta, ColumnNameErrorProvider))
        {
            return false;
        }
        return true;
    }
    
    public bool ValidateAllRequiredFields()
    {
        SetValidationRule();
        // Both checks run before their results are combined, so errors on the name and on the grid
        // are shown together rather than stopping at the first.
        bool newColumnNameResult = ValidateNewColumnName();
        bool result = ValidateFirstSecondRow();
        if(newColumnNameResult && result) return true;
        return false;
    }
    
    public void ClearValidationErrors()
    {
        // This removes the rules added by SetValidationRule and cancels any pending row and cell
        // edits.
        FieldAdvancedDataGridView.RowValidationRules.Clear();
        FieldAdvancedDataGridView.CancelEdit(DataGridEditingUnit.Row);
        FieldAdvancedDataGridView.CancelEdit(DataGridEditingUnit.Cell);
    }
}
