/*
 * WPF validation rules that check the rows of a data-prep DataGrid when the user applies changes.
 * Each rule gets the grid, and sometimes column names, metadata or option values, from its
 * constructor or public fields, and receives a TriggerRulesObject as the value to validate. A rule
 * reports a failure only when that object's RunOnApplyChangesButtonClick flag is set; any other
 * value, or the flag left off, yields ValidResult. The row checks themselves are done by
 * DataGridValidationHelpers, and the rule turns a positive finding into a ValidationResult
 * carrying a localized message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Metadata;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.WindowsControls;
using ValidationRule = System.Windows.Controls.ValidationRule;
using ValidationResult = System.Windows.Controls.ValidationResult;

namespace Selmerel.TransferFlowUI.Atl;

/// <summary>
/// Checks one row, the one at the trigger's Index, against the other grid items for a repeated
/// value in a single named column.
/// </summary>
public class DuplicateRowsSpecificIndexValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    private string ErrorMessage = string.Empty;
    private string ColumnName = string.Empty;

    public DuplicateRowsSpecificIndexValidationRule(DataGrid grid, string errorMessage = "", string columnName = "")
    {
        LayoutGrid = grid;
        // A blank or whitespace message falls back to the localized duplicate-column text; several
        // rules below repeat this pattern.
        ErrorMessage = !string.IsNullOrWhiteSpace(errorMessage)
            ? errorMessage
            : Messages.ErrorDuplicateColumn.Text;
        // A blank column name falls back to "Name", and that name is what the duplicate lookup
        // compares.
        ColumnName = !string.IsNullOrWhiteSpace(columnName) ? columnName : "Name";
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // The rule is skipped when the grid has one item or none, or when Index is still -1, the
        // TriggerRulesObject default; because && short-circuits, the helper runs only after all
        // the cheaper conditions pass.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 1
                                                                                    && param.Index != -1 &&
                                                                                    DataGridValidationHelpers
                                                                                        .DoesDuplicateColumnNameExistForParticularIndex(
                                                                                            LayoutGrid.Items,
                                                                                            ColumnName, param.Index))
            result = new ValidationResult(false, ErrorMessage);

        return result;
    }
}

/// <summary>
/// Compares the grid items against column metadata instead of a single row, so param.Index is not
/// used.
/// </summary>
public class DuplicateColumnNameValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    private string ErrorMessage = string.Empty;
    /// <summary>
    /// Public field assigned after construction; until it is set, Validate returns ValidResult
    /// without looking at the grid.
    /// </summary>
    public IMetaObject ColumnMeta;

    public DuplicateColumnNameValidationRule(DataGrid grid, string errorMessage = "")
    {
        LayoutGrid = grid;
        ErrorMessage = !string.IsNullOrWhiteSpace(errorMessage)
            ? errorMessage
            : Messages.ErrorDuplicateColumn.Text;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        if (ColumnMeta == null)
        {
            return ValidationResult.ValidResult;
        }

        var result = ValidationResult.ValidResult;

        // With fewer than two grid items no duplicate can be reported, whatever ColumnMeta holds.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 1
                                                                                    && DataGridValidationHelpers
                                                                                        .ContainsDuplicateColumnName(
                                                                                            LayoutGrid.Items,
                                                                                            ColumnMeta))
            result = new ValidationResult(false, ErrorMessage);

        return result;
    }
}

public class ValidRowTextValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();

    public ValidRowTextValidationRule(DataGrid grid)
    {
        LayoutGrid = grid;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // A failure always reports ErrorColumnNameInvalid; this rule has no constructor-supplied
        // message.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 1
                                                                                    && DataGridValidationHelpers
                                                                                        .RowTextInvalid(LayoutGrid
                                                                                            .Items))
            result = new ValidationResult(false, Messages.ErrorColumnNameInvalid.Text);

        return result;
    }
}

/// <summary>
/// Configured entirely through public members after construction; the grid property is not read by
/// Validate.
/// </summary>
public class AllRowsSelectedValidationRule<T> : ValidationRule
{
    public DataGrid LayoutGrid { get; set; } = new();
    public ObservableCollection<T> RemoveColumns;
    public IEnumerable<string> ColumnMeta;

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        // If either collection is missing the rule cannot compare counts and treats the input as
        // valid.
        if (ColumnMeta == null || RemoveColumns == null)
        {
            return ValidationResult.ValidResult;
        }

        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick)
        {
            // Count() walks the ColumnMeta sequence on each validation.
            var columCount = ColumnMeta.Count();

            // The error fires only when the counts are equal: with 4 column names and 4 entries in
            // RemoveColumns it fails, with 3 entries it passes.
            if (RemoveColumns.Count == columCount)
            {
                return new ValidationResult(false, Messages.ErrorCannotRemoveAllColumns.Text);
            }
        }

        return ValidationResult.ValidResult;
    }
}

public class DuplicateDataSetNameValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();

    public DuplicateDataSetNameValidationRule(DataGrid grid)
    {
        LayoutGrid = grid;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 1
                                                                                    && DataGridValidationHelpers
                                                                                        .ContainsDuplicateDataSetNames(
                                                                                            LayoutGrid.Items))
        {
            // The Count > 1 guard above keeps this index at zero or more; with 3 items it reads
            // index 1, the second-to-last item.
            var currentItem =
                LayoutGrid.Items[LayoutGrid.Items.Count - 2] as NameExpressionViewModel;

            // If that item is not a NameExpressionViewModel, currentItem is null, and
            // string.Format inserts an empty string for the null argument.
            result = new ValidationResult(false,
                string.Format(Messages.ErrorDatasetNameExists.Text, currentItem?.DatasetName));
        }

        return result;
    }
}

public class IsEmptyColumnValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    private string ErrorMessage = string.Empty;
    /// <summary>
    /// Column names the empty-value helper inspects, passed in by the caller.
    /// </summary>
    private List<string> ColumnNames = new();

    public IsEmptyColumnValidationRule(DataGrid grid, List<string> columnNames, string errorMessage = "")
    {
        LayoutGrid = grid;
        ErrorMessage = !string.IsNullOrWhiteSpace(errorMessage)
            ? errorMessage
            : Messages.ErrorColumnNameRequired.Text;
        ColumnNames = columnNames;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // The out argument targets the ErrorMessage field itself, so after every helper call the
        // field holds the helper's output rather than the constructor's message.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 1
                                                                                    && DataGridValidationHelpers
                                                                                        .DoesEmptyColumnExist(
                                                                                            param.Index, ColumnNames,
                                                                                            LayoutGrid.Items,
                                                                                            out ErrorMessage))
        {
            // Two returned values are swapped for their display counterparts before being inserted
            // into ErrorEmptyColumn; any other value is inserted unchanged.
            if (ErrorMessage == DataPrepConstants.AggregateType)
            {
                ErrorMessage = DataPrepConstants.AggregateFunction;
            }
            else if (ErrorMessage == DataPrepConstants.DataSetName)
            {
                ErrorMessage = DataPrepConstants.DataSetNameUI;
            }

            result = new ValidationResult(false, string.Format(Messages.ErrorEmptyColumn.Text, ErrorMessage));
        }

        return result;
    }
}

public class StackValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    private string ErrorMessage = string.Empty;

    public StackValidationRule(DataGrid grid)
    {
        LayoutGrid = grid;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // param is { Index: not -1 } is the same Index != -1 test written as a property pattern;
        // unlike most rules here, a single grid item is enough to run the checks.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 0 &&
            param is { Index: not -1 })
        {
            // The empty-category check runs first; the whole-grid check runs only if it passes,
            // and its out argument then overwrites ErrorMessage with its own text.
            if (DataGridValidationHelpers.IsStackContainsEmptyCategory(LayoutGrid.Items, param.Index,
                    out ErrorMessage))
            {
                result = new ValidationResult(false, ErrorMessage);
            }
            else if (!DataGridValidationHelpers.IsStackGridValid(LayoutGrid.Items, out ErrorMessage))
            {
                result = new ValidationResult(false, ErrorMessage);
            }
        }

        return result;
    }
}

public class UnStackValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    /// <summary>
    /// Option values captured once at construction and passed unchanged to the helper on every
    /// validation.
    /// </summary>
    private double? GroupCount;
    private bool IsPivotChecked;
    private bool IsGroupCountChecked;
    private int DriverValuesCount;

    public UnStackValidationRule(DataGrid layoutGrid, double? groupCount = 0, bool isPivotChecked = false,
        bool isGroupCountChecked = false, int driverValuesCount = 0)
    {
        LayoutGrid = layoutGrid;
        GroupCount = groupCount;
        IsGroupCountChecked = isGroupCountChecked;
        IsPivotChecked = isPivotChecked;
        DriverValuesCount = driverValuesCount;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // errorMessage is the helper's out value and is used only when the grid is reported
        // invalid.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 0
                                                                                    && !DataGridValidationHelpers
                                                                                        .IsUnStackGridValid(
                                                                                            LayoutGrid.Items,
                                                                                            GroupCount,
                                                                                            IsPivotChecked,
                                                                                            IsGroupCountChecked,
                                                                                            DriverValuesCount,
                                                                                            out var errorMessage))
        {
            result = new ValidationResult(false, errorMessage);
        }

        return result;
    }
}

public class JoinValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    /// <summary>
    /// Left and right metadata let the helper compare data types of the selected key columns.
    /// </summary>
    private IMetaObject LeftColumnMeta;
    private IMetaObject RightColumnMeta;

    public JoinValidationRule(DataGrid layoutGrid, IMetaObject leftColumnMeta,
        IMetaObject rightColumnMeta)
    {
        LayoutGrid = layoutGrid;
        LeftColumnMeta = leftColumnMeta;
        RightColumnMeta = rightColumnMeta;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // Requires a selected row and at least two grid items before the key data types are
        // checked.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && param.Index != -1 &&
            LayoutGrid.Items.Count > 1)
        {
            if (DataGridValidationHelpers.IsErrorInSelectedKeysDataTypes(param.Index, LayoutGrid, LeftColumnMeta,
                    RightColumnMeta, out var errorMessage))
            {
                result = new ValidationResult(false, errorMessage);
            }
        }

        return result;
    }
}

public class LookupValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    private IMetaObject LeftColumnMeta;
    private IMetaObject RightColumnMeta;

    public LookupValidationRule(DataGrid layoutGrid, IMetaObject leftColumnMeta,
        IMetaObject rightColumnMeta)
    {
        LayoutGrid = layoutGrid;
        LeftColumnMeta = leftColumnMeta;
        RightColumnMeta = rightColumnMeta;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // Unlike JoinValidationRule there is no item-count guard, and the whole DataGrid rather
        // than its Items is passed to the helper.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && param.Index != -1)
        {
            if (DataGridValidationHelpers.IsErrorInSelectedKeysDataTypes(param.Index, LayoutGrid, LeftColumnMeta,
                    RightColumnMeta, out var errorMessage))
            {
                result = new ValidationResult(false, errorMessage);
            }
        }

        return result;
    }
}

public class IsValidColumnValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    private List<string> ColumnNames = new();

    public IsValidColumnValidationRule(DataGrid grid, List<string> columnNames)
    {
        LayoutGrid = grid;
        ColumnNames = columnNames;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // No Index guard here, so an Index of -1 is passed to the helper as is.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 1)
        {
            if (DataGridValidationHelpers.DoesInvalidColumnExist(param.Index, LayoutGrid.Items,
                    ColumnNames, out var name))
            {
                // The helper's out name is inserted into ErrorInvalidColumnValue.
                result = new ValidationResult(false, string.Format(Messages.ErrorInvalidColumnValue.Text, name));
            }
        }

        return result;
    }
}

public class DuplicateColumnNameSpecificValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    private string ErrorMessage = string.Empty;
    private List<string> ColumnNames = new();

    public DuplicateColumnNameSpecificValidationRule(DataGrid grid, List<string> columnNames, string errorMessage = "")
    {
        LayoutGrid = grid;
        ErrorMessage = !string.IsNullOrWhiteSpace(errorMessage)
            ? errorMessage
            : Messages.ErrorDuplicateColumn.Text;
        ColumnNames = columnNames;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        // Looks for duplicates across the listed columns of all items, not one row.
        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick && LayoutGrid.Items.Count > 1
                                                                                    && DataGridValidationHelpers
                                                                                        .DoesDuplicateColumnExist(
                                                                                            LayoutGrid.Items,
                                                                                            ColumnNames))
            result = new ValidationResult(false, ErrorMessage);

        return result;
    }
}

public class RouteValidationRule : ValidationRule
{
    private DataGrid LayoutGrid = new();
    /// <summary>
    /// Name the grid rows must not reuse; it is also inserted into the error text.
    /// </summary>
    private string DefaultDatasetName = string.Empty;

    public RouteValidationRule(DataGrid grid, string datasetName)
    {
        LayoutGrid = grid;
        DefaultDatasetName = datasetName;
    }

    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
        var result = ValidationResult.ValidResult;

        if (value is TriggerRulesObject param && param.RunOnApplyChangesButtonClick)
        {
            // One item or none means no dataset has been routed yet, so the rule fails with
            // ErrorUseDataset; with more items it fails only if the default dataset name appears
            // among them.
            if (LayoutGrid.Items.Count > 1)
            {
                if (DataGridValidationHelpers.DoesDefaultDatasetExistsInGrid(LayoutGrid.Items, DefaultDatasetName))
                {
                    result = new ValidationResult(false,
                        string.Format(Messages.ErrorDatasetNameExists.Text, DefaultDatasetName));
                }
            }
            else
            {
                result = new ValidationResult(false, Messages.ErrorUseDataset.Text);
            }
        }

        return result;
    }
}
