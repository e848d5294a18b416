/*
 * Static helpers that validate the rows of WPF DataGrids and show the result on each row. The
 * rule-driven checks, TriggerGridRules and TriggerSpecificGridRule, call each ValidationRule with
 * a TriggerRulesObject that carries the row index and feature name. They then mark or clear an
 * error on the binding expression of the row's Tag property, creating that binding on demand so
 * that Validation.MarkInvalid and ClearInvalid have a target. Row containers come from
 * GetDataGridRow, which may force a layout pass. The other predicates read the items collection
 * directly, most by reflecting over public properties whose names match the requested columns, and
 * report empty, malformed or duplicate values.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataGridViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl
{
	public static class DataGridValidationHelpers
	{
		/// <summary>
		/// Depth-first search of the visual tree that checks each child before descending into it,
		/// and returns the first descendant of type T, or null when none exists.
		/// </summary>
		private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);

				if (child != null && child is T target)
					return target;
				
				var childOfChild = FindVisualChild<T>(child);
				
				if (childOfChild != null)
					return childOfChild;
			}

			return null;
		}
        
        /// <summary>
        /// Clears validation errors on every row whose container can be obtained, and skips the
        /// others. A row with no Tag binding first gets one bound to its own item, because
        /// Validation.ClearInvalid needs a BindingExpression to act on.
        /// </summary>
        public static void ClearErrors(DataGrid layoutGrid)
        {
            for (int newIndex = 0; newIndex < layoutGrid.Items.Count; newIndex++)
            {
                var row = GetDataGridRow(layoutGrid,newIndex);

                if (row != null)
                {
                    var binding = row.GetBindingExpression(DataGridRow.TagProperty);

                    if (binding == null)
                    {
                        // A binding with a Source but no Path makes Tag the item itself, and its
                        // expression becomes the target for the validation error state.
                        var tagProperty = new Binding { Source = row.Item };
                        row.SetBinding(DataGridRow.TagProperty, tagProperty);
                        
                        binding = row.GetBindingExpression(DataGridRow.TagProperty);

                    }

                    Validation.ClearInvalid(binding);
                }
            }
        }

        /// <summary>
        /// Same as ClearErrors, but limited to the new-item placeholder row that an editable grid
        /// shows for adding rows.
        /// </summary>
        public static void ClearNewItemPlaceHolderError(DataGrid layoutGrid)
        {
            for (int newIndex = 0; newIndex < layoutGrid.Items.Count; newIndex++)
            {
                // Compared by reference with the shared CollectionView.NewItemPlaceholder
                // sentinel.
                if (layoutGrid.Items[newIndex] == CollectionView.NewItemPlaceholder)
                {
                    var row = GetDataGridRow(layoutGrid, newIndex);

                    if (row != null)
                    {
                        var binding = row.GetBindingExpression(DataGridRow.TagProperty);

                        if (binding == null)
                        {
                            var tagProperty = new Binding { Source = row.Item };
                            row.SetBinding(DataGridRow.TagProperty, tagProperty);

                            binding = row.GetBindingExpression(DataGridRow.TagProperty);

                        }
                        Validation.ClearInvalid(binding);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an out-of-range index. ContainerFromIndex yields null when no row has
        /// been generated yet for that index, so one UpdateLayout pass is forced and the lookup is
        /// retried. The result can still be null, and callers must handle that.
        /// </summary>
        private static DataGridRow GetDataGridRow(DataGrid dataGrid, int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGrid.Items.Count)
            {
                return null;
            }

            // First try the standard approach
            var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            if (row != null)
            {
                return row;
            }

            // If that fails, try to force the grid to update its containers
            dataGrid.UpdateLayout();
            row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;

            return row;
        }

        /// <summary>
        /// Returns true at the first NameViewModel whose Name fails the uniqueness check against
        /// the column metadata. Items of other types are ignored, and an empty collection gives
        /// false.
        /// </summary>
        public static bool ContainsDuplicateColumnName(ItemCollection items, IMetaObject columnMeta)
	    {
	        foreach (var item in items)
	        {
	            if (item is NameViewModel record && !DataPrepValidations.IsColumnNameUniqueAgainstColumnMeta(record.Name, columnMeta, null))
	            {
	                return true;
	            }
	        }
	        return false;
	    }

        /// <summary>
        /// Returns true at the first NameViewModel whose Name fails ValidateNotEmptyDatasetName.
        /// Other items, such as a placeholder, are skipped.
        /// </summary>
        public static bool RowTextInvalid(ItemCollection items)
	    {
	        foreach (var item in items)
	        {
	            if (item is NameViewModel record && !DataPrepValidations.ValidateNotEmptyDatasetName(record.Name))
	            {
	                return true;
	            }
	        }
	        return false;
	    }

        /// <summary>
        /// Runs every rule in the grid's RowValidationRules against each evaluated row, in rule
        /// order. On each row, the first failing rule marks the row and ends that row's checks. The
        /// method returns false if any row failed.
        /// </summary>
        public static bool TriggerGridRules(DataGrid layoutGrid,string featureName = "")
        {
            var isValid = true;
            // Resets all rows first, so marks from an earlier run do not linger on rows that now
            // pass or are no longer evaluated.
            ClearErrors(layoutGrid);

            var GridRulesToEvaluate = layoutGrid.Items.Count;
            // For Aggregate, Stack and UnStack the last item is not evaluated. For example, 4
            // items means rows 0 to 2 are checked and row 3 keeps the cleared state.
            if (featureName == DataPrepConstants.Aggregate || featureName == DataPrepConstants.Stack || featureName == DataPrepConstants.UnStack)
            {
                GridRulesToEvaluate = layoutGrid.Items.Count - 1;
            }

            for (var rowIndex = 0; rowIndex < GridRulesToEvaluate; rowIndex++)
            {
                foreach (var rule in layoutGrid.RowValidationRules)
                {
                    // Rules receive an index-carrying TriggerRulesObject instead of the row item,
                    // and RunOnApplyChangesButtonClick is set because the rule classes act only
                    // when that flag is true.
                    var validationResult = rule.Validate(new TriggerRulesObject() { Index = rowIndex, FeatureType = featureName,RunOnApplyChangesButtonClick = true }, CultureInfo.CurrentCulture);
                    var row = GetDataGridRow(layoutGrid, rowIndex);

                    if (!validationResult.IsValid)
                    {
                        var validationError = new ValidationError(rule, validationResult.ErrorContent);

                        if (string.IsNullOrEmpty(validationError.ErrorContent as string))
                            validationError.ErrorContent = validationResult.ErrorContent;

                        // A fresh Tag binding is set on each failure. When no container exists,
                        // row is null and nothing is marked, but isValid still becomes false.
                        var tagProperty = new Binding { Source = row?.Item };
                        row?.SetBinding(DataGridRow.TagProperty, tagProperty);

                        var binding = row?.GetBindingExpression(DataGridRow.TagProperty);
                        if (binding != null)
                        {
                            Validation.MarkInvalid(binding, validationError);
                        }

                        isValid = false;

                       // Leaves the rule loop only, so the remaining rules for this row are
                       // skipped and the next row is evaluated.
                       break;
                    }

                    // Each passing rule clears the row, so a row that passes rule 1 and fails rule
                    // 2 ends up marked with rule 2's error.
                    var tagProperty2 = new Binding { Source = row?.Item };
                    row?.SetBinding(DataGridRow.TagProperty, tagProperty2);

                    var binding2 = row?.GetBindingExpression(DataGridRow.TagProperty);
                    if (binding2 != null)
                    {
                        Validation.ClearInvalid(binding2);
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Runs one rule against every item, with no feature-based exclusion of the last row. An
        /// existing Tag binding is reused, and one is created only when missing. Returns false if
        /// any evaluated row failed.
        /// </summary>
        public static bool TriggerSpecificGridRule(DataGrid layoutGrid, ValidationRule rule, string featureName = "",bool isGeneralRule = false)
        {
            var isValid = true;
            ClearErrors(layoutGrid);
            for (var rowIndex = 0; rowIndex < layoutGrid.Items.Count; rowIndex++)
            {
                var validationResult = rule.Validate(new TriggerRulesObject() { Index = rowIndex, FeatureType = featureName,RunOnApplyChangesButtonClick = true }, CultureInfo.CurrentCulture);
                var row = GetDataGridRow(layoutGrid, rowIndex);

                if (!validationResult.IsValid)
                {
                    var validationError = new ValidationError(rule, validationResult.ErrorContent);

                    if (string.IsNullOrEmpty(validationError.ErrorContent as string))
                        validationError.ErrorContent = validationResult.ErrorContent;

                    var bindingExpression = row?.GetBindingExpression(DataGridRow.TagProperty);
                    if (bindingExpression == null)
                    {
                        var tagProperty = new Binding { Source = row?.Item };

                        row?.SetBinding(DataGridRow.TagProperty, tagProperty);

                        bindingExpression = row?.GetBindingExpression(DataGridRow.TagProperty);
                    }
                    
                    if (bindingExpression != null)
                    {
                        Validation.MarkInvalid(bindingExpression, validationError);
                    }

                    isValid = false;

                    // With isGeneralRule, evaluation stops at the first failing row. Rows after it
                    // are not validated and keep the state ClearErrors gave them.
                    if (isGeneralRule)
                    {
                        break;
                    }

                    // Otherwise every row is checked, so each failing row gets its own mark.
                    continue;
                }

                // Passing row: its Tag binding is ensured and any error on it is cleared.
                var expression = row?.GetBindingExpression(DataGridRow.TagProperty);
                if (expression == null)
                {
                    var tagProperty = new Binding { Source = row?.Item };

                    row?.SetBinding(DataGridRow.TagProperty, tagProperty);
                    expression = row?.GetBindingExpression(DataGridRow.TagProperty);
                }

                if (expression != null)
                {
                    Validation.ClearInvalid(expression);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Uses HashSet.Add, which returns false for a value already present. The comparison is
        /// ordinal and case-sensitive, so "Sales" and "sales" are distinct, while two "Sales" give
        /// true. Non-NameExpressionViewModel items are ignored.
        /// </summary>
        public static bool ContainsDuplicateDataSetNames(ItemCollection items)
        {
            HashSet<string> names = [];
            foreach (var item in items)
            {
                if (item is NameExpressionViewModel record && !names.Add(record.DatasetName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inspects only the item at indexOfItems. Among its public properties whose names appear
        /// in columnNames, it reports the first one whose value is null, whitespace or not a
        /// string. The report order follows GetProperties, not columnNames. Names that match no
        /// property are ignored, and an out-of-range index returns false with an empty name.
        /// </summary>
        public static bool DoesEmptyColumnExist(int indexOfItems, List<string> columnNames, ItemCollection items, out string emptyCoulmnName)
        {
            emptyCoulmnName = string.Empty;

            if (indexOfItems >= items.Count || indexOfItems <0)
            {
                return false;
            }
            
            var item = items[indexOfItems];

            if (item != null)
            {
                var itemType = item?.GetType();

                if(itemType != null)
                {
                    foreach (var prop in itemType.GetProperties())
                    {
                        foreach (var columnName in columnNames)
                        {
                            if(columnName == prop.Name && string.IsNullOrWhiteSpace(prop.GetValue(item) as string))
                            {
                                emptyCoulmnName = columnName;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the string value of the property named columnName from each item and returns
        /// true at the first repeat. Null and non-string values are skipped. For example, Name
        /// values "A", "B", "A" return true on the third item.
        /// </summary>
        public static bool DoesDuplicateColumnNameExist(ItemCollection items, string columnName)
        {
            HashSet<string> columns = [];

            foreach (var item in items)
            {
                var itemType = item.GetType();

                if(itemType != null)
                {
                    foreach (var prop in itemType.GetProperties())
                    {
                        if (columnName == prop.Name)
                        {
                            if (item != null && prop.GetValue(item)as string != null )
                            {
                                if (!columns.Add(prop?.GetValue(item) as string))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares items 0 to index with the item at index on the property named columnName. Only
        /// values equal to the value at index enter the set, so the Add fails exactly when an
        /// earlier item matches. For example, with index 2 and values "A", "B", "A", i=0 adds "A",
        /// i=1 is skipped and i=2 returns true. Values are compared through ToString.
        /// </summary>
        public static bool DoesDuplicateColumnNameExistForParticularIndex(ItemCollection items, string columnName, int index)
        {
            HashSet<string> columns = new HashSet<string>();

            for (int i = 0; i <= index; i++)
            {
                // When the item at index is the placeholder, nothing is compared and the result is
                // false.
                if (items[index] != CollectionView.NewItemPlaceholder)
                {
                    var itemType = items[i].GetType();

                    if(itemType != null)
                    {
                        foreach (var prop in itemType.GetProperties())
                        {
                            if(prop != null)
                            {
                                if(prop.GetValue(items[index])?.ToString() != null)
                                {
                                    if (columnName == prop.Name)
                                    {
                                        if (items[i] != null)
                                        {
                                            if (prop.GetValue(items[i])?.ToString() != null)
                                            {
                                                if (prop.GetValue(items[i])?.ToString() == prop?.GetValue(items[index])?.ToString())
                                                {
                                                    if (!columns.Add(prop.GetValue(items[i])?.ToString()))
                                                    {
                                                        return true;
                                                    }
                                                }
                                                
                                            }
                                            
                                        }
                                    }
                                }
                                
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A null or empty collection fails with the missing-column message. Otherwise
        /// StackViewModel rows are counted: StackingOption exactly "Repeat" (case-sensitive) counts
        /// as a repeat, and anything else counts as a dataset. Valid means at least two dataset
        /// rows and at least one repeat row, so 1 Repeat plus 2 others passes and 3 Repeat plus 1
        /// other fails.
        /// </summary>
        public static bool IsStackGridValid(ItemCollection items, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (items == null || items.Count < 1)
            {
                errorMessage = Messages.ColumnNameIsMissing.Text;
                return false;
            }

            int repeatCount = 0;
            int datasetCount = 0;
            foreach (var item in items)
            {
                if(item is StackViewModel field)
                {
                    if(field.StackingOption == "Repeat")
                    {
                        repeatCount++;
                    }
                    else
                    {
                        datasetCount++;
                    }
                }
            }

            if(datasetCount < 2 || repeatCount == 0)
            {
                errorMessage = Messages.CantAllowInvalidStackColumnsCount.Text;

                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Flags only a non-Repeat StackViewModel at index whose Category is null or empty. A
        /// whitespace-only category is not treated as empty, and an out-of-range index returns
        /// false.
        /// </summary>
        public static bool IsStackContainsEmptyCategory(ItemCollection items, int index, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (index < 0 || index >= items.Count)
            {
                return false;
            }

            if (items[index] is StackViewModel stackModel)
            {
                if(stackModel.StackingOption != "Repeat")
                {
                    if (string.IsNullOrEmpty(stackModel.Category))
                    {
                        errorMessage = Messages.EmptyCategoryInStack.Text;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks run in a fixed priority order: a Key row, an Input row, then either the pivot
        /// rules or the group-count rules. Only the first failure's message is reported, and when
        /// both checkboxes are set only the pivot branch runs.
        /// </summary>
        public static bool IsUnStackGridValid(ItemCollection layoutItems, double? groupCount, bool isPivotChecked,bool isGroupCountChecked, int DriverValuesCount, out string errorMessage)
        {
            errorMessage = string.Empty;

            bool isGridValid = true;

            // Case-insensitive match on UnstackOption through ToLower, and only FieldSelection
            // items count. A null collection gives false.
            bool DoesGridContainsUnStackOption(string unstackingOption)
            {
                if (layoutItems != null)
                {
                    return layoutItems.OfType<FieldSelection>().Any(field => field.UnstackOption.ToLower() == unstackingOption.ToLower());
                }

                return false;
            }

            // With a null collection this lifted comparison is false, so it falls through, and the
            // Key check then fails because the local function returns false.
            if (layoutItems?.Count <= 1 )
            {
                errorMessage = Messages.CantAllowNonSelectedUnstackOptionKey.Text;
                return false;
            }

            if (!DoesGridContainsUnStackOption("Key"))
            {
                errorMessage = Messages.CantAllowNonSelectedUnstackOptionKey.Text;
                isGridValid = false;
            }
            else if (!DoesGridContainsUnStackOption("Input"))
            {
                errorMessage = Messages.CantAllowNonSelectedUnstackOptionInput.Text;
                isGridValid = false;
            }
            else if (isPivotChecked)
            {
                // Pivot mode needs exactly one Pivot row and more than one driver value. For
                // example, one Pivot row with DriverValuesCount 1 still fails.
                var countPivots = layoutItems?.OfType<FieldSelection>().Count(field => field.UnstackOption.ToLower() == "Pivot".ToLower());

                if (countPivots == 0)
                {
                    errorMessage = Messages.CantAllowNonSelectedUnstackOptionPivot.Text;
                    isGridValid = false;
                }
                else if (countPivots > 1)
                {
                    errorMessage = Messages.CantAllowMoreThanOneUnstackOptionPivot.Text;
                    isGridValid = false;
                }
                else if (DriverValuesCount <= 1)
                {
                    errorMessage = Messages.CantAllowZeroDriverValuesUnstack.Text;
                    isGridValid = false;
                }
            }
            else if (isGroupCountChecked)
            {
                // A null groupCount makes this comparison false, so only the Pivot-column check
                // applies. Group-count mode forbids any Pivot row.
                if (groupCount < 2)
                {
                    errorMessage = Messages.CantAllowLessThanTwoGroupCountUnstack.Text;
                    isGridValid = false;
                }
                else if (DoesGridContainsUnStackOption("Pivot"))
                {
                    errorMessage = Messages.CantContainPivotColumn.Text;
                    isGridValid = false;
                }
            }

            return isGridValid;
        }

        /// <summary>
        /// Resolves the data types of the row's left and right key columns from their metadata and
        /// reports a formatted mismatch message. Because GetCellDataType returns null for an
        /// unknown column, two unknown columns compare equal and give no error, while a null type
        /// against a known type is a mismatch.
        /// </summary>
        public static bool IsErrorInSelectedKeysDataTypes(int index , DataGrid grid, IMetaObject LeftColumnMeta, IMetaObject RightColumnMeta, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool ErrorExists = false;

            if (grid.Items.Count < 1 || index < 0)
            {
                return ErrorExists;
            }
            // Rows that are not JoinKeyViewModel, such as the placeholder, produce no error.
            var item = grid.Items[index] as Selmerel.DataTransfer.Atl.JoinKeyViewModel;
            if (item == null)
            {
                return ErrorExists;
            }
            var leftCell = item.LeftKey;
            var rightCell = item.RightKey;

            var leftType = GetCellDataType(LeftColumnMeta, leftCell);
            var rightType = GetCellDataType(RightColumnMeta, rightCell);

            if(leftType != rightType)
            {
                errorMessage = String.Format(Messages.ErrorDataTypeMismatch.Text, leftCell?.ToString(), leftType, rightCell?.ToString(), rightType);
                ErrorExists = true;
                return ErrorExists;
            }

            errorMessage = string.Empty;
            return ErrorExists;
        }

        /// <summary>
        /// A row is incomplete when either side is empty by IsCellNullOrEmpty.
        /// </summary>
        public static bool IsRowIncomplete(object leftCell, object rightCell)
        {
            if(IsCellNullOrEmpty(leftCell) || IsCellNullOrEmpty(rightCell))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Judges any object by its ToString text, so null, an empty string or whitespace-only text
        /// count as empty.
        /// </summary>
        public static bool IsCellNullOrEmpty(object value)
        {
            if(string.IsNullOrWhiteSpace(value?.ToString()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the first metadata element whose Name equals the value's ToString exactly
        /// (case-sensitive). Returns null for missing or empty metadata, a null value, or no match.
        /// </summary>
        public static DataType? GetCellDataType(IMetaObject meta, object value)
        {
            if (meta == null || value == null || meta.Elements.Count == 0)
            {
                return null;
            }

            string cellValue = value.ToString();
            var columnMeta = meta.Elements
                                .Cast<IMetaElement>()
                                .FirstOrDefault(element => element.Name == cellValue);

            if (columnMeta == null)
            {
                return null;
            }

            return columnMeta.DataType;
        }

        /// <summary>
        /// For the item at index, a string property named in columnNames is rejected if it starts
        /// with a digit or contains anything other than ASCII letters, digits and underscore. The
        /// out parameter receives the offending property's name. For example, "1abc" fails the
        /// first test and "my col" fails the second. An empty string passes, because the pattern
        /// allows zero characters.
        /// </summary>
        public static bool DoesInvalidColumnExist(int index, ItemCollection items, List<string> columnNames, out string emptyCoulmnName)
        {
            emptyCoulmnName = string.Empty;

            if (items.Count <= 0 ||index >= items.Count||index < 0)
            {
                return false;
            }

            var item = items[index];
            
            if (item != null)
            {
                var itemType = item?.GetType();

                if(itemType != null)
                {
                    foreach (var prop in itemType.GetProperties())
                    {
                        foreach (var columnName in columnNames)
                        {
                            string field = prop.GetValue(item) as string;

                            if (field != null && columnName == prop.Name)
                            {
                                if (Regex.IsMatch(field , @"^\d") || !Regex.IsMatch(field , @"^[a-zA-Z0-9_]*$"))
                                {
                                    emptyCoulmnName = columnName;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses one set for all listed columns across all items, so a value repeated in two
        /// different columns of the same item also counts. For example, Left="Id" and Right="Id" on
        /// one row return true.
        /// </summary>
        public static bool DoesDuplicateColumnExist(ItemCollection items, List<string> columnNames)
        {
            HashSet<string> columns = new HashSet<string>();

            if (items.Count <= 0)
            {
                return false;
            }

            foreach (var item in items)
            {
                if (item != null)
                {
                    var itemType = item?.GetType();

                    if(itemType != null)
                    {
                        foreach (var prop in itemType.GetProperties())
                        {
                            foreach (var columnName in columnNames)
                            {
                                var field = prop.GetValue(item) as string;

                                if ( field != null && columnName == prop.Name)
                                {
                                    if (!columns.Add(field))
                                    {
                                       return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For each row with a generated container, re-runs its BindingGroup validation without
        /// pushing values to the source. Rows without a container are skipped.
        /// </summary>
        public static void RemoveGridErrors(DataGrid dataGrid)
        {
            foreach (var rowItem in dataGrid.Items)
            {
                if (dataGrid.ItemContainerGenerator.ContainerFromItem(rowItem) is DataGridRow row)
                {
                    row.BindingGroup?.ValidateWithoutUpdate();
                }
            }
        }

        /// <summary>
        /// Returns true when any public string property of any item equals defaultDataset exactly,
        /// whichever property holds it.
        /// </summary>
        public static bool DoesDefaultDatasetExistsInGrid(ItemCollection items, string defaultDataset)
        {
            if (items.Count <= 0)
            {
                return false;
            }

            foreach (var item in items)
            {
                if (item != null)
                {
                    var itemType = item?.GetType();

                    if(itemType != null)
                    {
                        foreach (var prop in itemType.GetProperties())
                        {
                            string field = prop.GetValue(item) as string;

                            if (field != null && field == defaultDataset)
                            {
                               return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
