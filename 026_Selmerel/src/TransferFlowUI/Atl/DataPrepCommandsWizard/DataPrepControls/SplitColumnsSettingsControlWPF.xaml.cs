/*
 * Edits the settings of a column-splitting step: the source column picked in a combo box, the
 * delimiter, and a grid of new column names. A SplitColumnProperties object is pushed in through
 * the property setter, which rebuilds the grid and fills the controls while _ModifiedByRefresh is
 * set, so the change handlers fired by that refresh do not write back. After that, edits flow the
 * other way: each handler writes the combo, delimiter or grid value into the same properties
 * object. The grid rows in Items are kept index-aligned with NewColumns.Nodes. Validation rules
 * are attached to the grid only for the duration of ValidateAllRequiredFields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;
using Selmerel.UserInterface;
using Microsoft.CodeAnalysis.CSharp;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls
{
    [PageProperties(ImageName = "Properties16", Title = "Split Column Properties", Tooltip = "Split Column Properties")]
    public partial class SplitColumnsSettingsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Public field raised after a user-chosen delimiter has been written into
        /// SplitColumnProperties; it is not raised during a refresh.
        /// </summary>
        public EventHandler<EventArgs> OnDelimiterChange;
        private SplitColumnProperties _SplitColumnProperties { get; set; } = new SplitColumnProperties();

        /// <summary>
        /// Maps localized display names to delimiter strings; the entry for no delimiter holds the
        /// same two-character value that RemoveNoDelimiterFromComboBox searches for.
        /// </summary>
        public readonly Dictionary<string, string> DefaultFieldDelimiters = new()
        {
            {Localizable.Delimiters.CommaDelimiter, ","},
            {Localizable.Delimiters.TabDelimiter, "\t"},
            {Localizable.Delimiters.SemicolonDelimiter, ";"},
            {Localizable.Delimiters.CrDelimiter, "\r"},
            {Localizable.Delimiters.LfDelimiter, "\n"},
            {Localizable.Delimiters.CrlfDelimiter, "\r\n"},
            {Localizable.Delimiters.SpaceDelimiter, " "},
            {Localizable.Delimiters.NoneDelimiter, "" + (char)65535 + (char)65535},
        };

        /// <summary>
        /// Grid rows, one per new column; row i corresponds to NewColumns.Nodes[i], which the
        /// cell-change handler relies on when it indexes Nodes by row.
        /// </summary>
        private ObservableCollection<DataPrepControlsWPF.DataGridViewModels.NameViewModel> Items { get; } = new();

        public SplitColumnsSettingsControlWPF()
        {
            // Controls must exist before CustomInitialization wires their events and edits the
            // delimiter items.
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            this.LocalizeStrings();

            SetEventsToControls();
            RemoveNoDelimiterFromComboBox();
            ValidateAllGridRows();
        }

        public SplitColumnProperties SplitColumnProperties
        {
            get => _SplitColumnProperties;
            set
            {
                // A null assignment is ignored, so the previous properties and control contents
                // stay in place.
                if (value == null)
                    return;
                _SplitColumnProperties = value;
                UpdateControlsWithProperties();
            }
        }

        private void SetEventsToControls()
        {
            ColumnNameSelmerelComboControl.SelectionChanged += ColumnNameSelmerelComboControl_OnSelectedValueChanged;
            ColumnNameSelmerelComboControl.TextChanged += ColumnNameSelmerelComboControl_OnSelectedValueChanged;

            DelimiterComboBox.SelectionChanged += DelimiterComboBox_SelectedValueChanged;
            DelimiterComboBox.TextChanged += DelimiterComboBox_SelectedValueChanged;

            Items.CollectionChanged += Items_CollectionChanged;
            FieldAdvancedDataGridView.SelectionChanged += FieldAdvancedDataGridView_SelectionChanged;
        }

        private void FieldAdvancedDataGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
            => DataGridValidationHelpers.ClearNewItemPlaceHolderError(FieldAdvancedDataGridView);

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (SplitColumnProperties is null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // Each added row gets an empty AtlColumn appended, keeping Nodes the same
                    // length as Items, and its name edits are subscribed so they reach the
                    // matching node.
                    if (e.NewItems is null)
                    {
                        return;
                    }

                    foreach (DataPrepControlsWPF.DataGridViewModels.NameViewModel item in e.NewItems)
                    {
                        SplitColumnProperties.NewColumns.Nodes.Add(new AtlColumn(string.Empty));
                        item.PropertyChanged += FieldAdvancedDataGridView_OnCellValueChanged;
                    }

                    break;
                }

                case NotifyCollectionChangedAction.Remove:
                {
                    // Removal may be at any index, so the node list is rebuilt wholesale from
                    // Items instead of removing one node; other actions such as Reset are not
                    // handled here.
                    UpdateNewColumnsAtlList();
                    ValidateAllGridRows();

                    if (e.OldItems is null)
                    {
                        return;
                    }

                    // Unsubscribing stops a removed row from writing into a node index that now
                    // belongs to another row.
                    foreach (var removedItem in e.OldItems)
                    {
                        ((DataPrepControlsWPF.DataGridViewModels.NameViewModel)removedItem).PropertyChanged -=
                            FieldAdvancedDataGridView_OnCellValueChanged;
                    }

                    break;
                }
            }
        }

        private void DelimiterComboBox_SelectedValueChanged(object sender, EventArgs eventArgs)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (SplitColumnProperties is null)
            {
                return;
            }

            // The same literal string is used for both constant arguments.
            var literalDelim = DelimiterComboBox.Delimiter;
            SplitColumnProperties.Delimiter = new AeConstant(literalDelim, literalDelim, false);
            
            OnDelimiterChange?.Invoke(this, EventArgs.Empty);
        }

        private void FieldAdvancedDataGridView_OnCellValueChanged(object sender,
            PropertyChangedEventArgs gridViewCellEventArgs)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var currentListRow = Items.IndexOf(sender as DataPrepControlsWPF.DataGridViewModels.NameViewModel);
            // Only changes to Name are handled; any other property yields -1 and the method
            // returns early.
            var columnIndex = gridViewCellEventArgs.PropertyName == nameof(DataPrepControlsWPF.DataGridViewModels.NameViewModel.Name)
                ? 0
                : -1;

            if (currentListRow < 0 || columnIndex < 0 || SplitColumnProperties is null)
            {
                return;
            }

            var nameVm = Items[currentListRow];
            // A null name is stored as an empty token. Example: editing row 2 to "City" sets
            // Nodes[2].Name.Token to "City".
            SplitColumnProperties.NewColumns.Nodes[currentListRow].Name.Token = nameVm.Name ?? string.Empty;

            ValidateAllGridRows();
        }

        private void ColumnNameSelmerelComboControl_OnSelectedValueChanged(object sender, EventArgs eventArgs)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (SplitColumnProperties is null)
            {
                return;
            }

            // The node is taken from SelectedItem, not from the typed text, even when TextChanged
            // triggered the call.
            SplitColumnProperties.ColumnName = new AtlColumn((string)ColumnNameSelmerelComboControl.SelectedItem);

            ValidateColumnName();
        }

        private void BuildGrid()
        {
            FieldAdvancedDataGridView.Columns.Clear();
            // The single text column binds to NameViewModel.Name and stretches to fill the grid;
            // CanUserAddRows lets the user append rows, which reach Items_CollectionChanged as
            // Add.
            var newColumnContentColumn = FieldAdvancedDataGridView.AddTextColumn("New Column Names", nameof(DataPrepControlsWPF.DataGridViewModels.NameViewModel.Name), false);
            newColumnContentColumn.Width = new System.Windows.Controls.DataGridLength(1, DataGridLengthUnitType.Star);
            FieldAdvancedDataGridView.CanUserAddRows = true;
        }

        private static List<string> GetFieldCollectionFromMeta(IMetaObject meta)
        {
            return CoalesceMeta(meta);
        }

        private static List<string> CoalesceMeta(IMetaObject meta)
        {
            List<string> metaCoalesced = [];

            if (meta == null)
            {
                return metaCoalesced;
            }

            // The typed range variable makes the query cast every field to AtlMetaElement, so a
            // field of another type throws InvalidCastException. A null meta returns an empty
            // list.
            metaCoalesced.AddRange(from AtlMetaElement atlMetaElement in meta.GetAllFields()
                select atlMetaElement.Name);

            return metaCoalesced;
        }

        private void PopulateSettingsControl()
        {
            var columnNamesList = GetFieldCollectionFromMeta(SplitColumnProperties.Meta);
            AddColumnToColumnNameComboBox(columnNamesList);

            var columnName = SplitColumnProperties.ColumnName.Name.Token;
            ColumnNameSelmerelComboControl.Text = columnName;

            // The stored delimiter is read without its quotes and then passed through the
            // default-delimiter lookup before being shown.
            var delimiter = SplitColumnProperties.Delimiter.GetLiteralStringWithoutQuotes();
            var symDelim = TryConvertLiteralDelimToSymbolic(delimiter);
            DelimiterComboBox.Delimiter = symDelim;

            // An empty node list, or a single node with an empty name, is treated as "no new
            // columns". Items is then left empty rather than showing one blank row.
            Items.Clear();
            // Items was already cleared, so in this case the grid is left with no rows.
            if (IsThereOnlyOneAtlColumnWhichIsNullOrEmpty())
            {
                return;
            }

            foreach (var atlColumn in SplitColumnProperties.NewColumns.Nodes)
            {
                var newVm = new DataPrepControlsWPF.DataGridViewModels.NameViewModel
                {
                    Name = atlColumn.Name.Token
                };
                newVm.PropertyChanged += FieldAdvancedDataGridView_OnCellValueChanged;
                Items.Add(newVm);
            }
        }

        private void AddColumnToColumnNameComboBox(List<string> columnNames)
        {
            ColumnNameSelmerelComboControl.Items.Clear();

            // preventing duplication of introduction of columns to combo box
            List<string> preventDuplicationColumnNamesList = [];
            // Where is evaluated lazily, so each Contains check sees names added in earlier
            // iterations. Example: ["A", "B", "A"] fills the combo with A and B, in first-seen
            // order.
            foreach (var columnName in columnNames.Where(column => !preventDuplicationColumnNamesList.Contains(column)))
            {
                preventDuplicationColumnNamesList.Add(columnName);
                ColumnNameSelmerelComboControl.Items.Add(columnName);
            }
        }

        private bool IsThereOnlyOneAtlColumnWhichIsNullOrEmpty()
        {
            var nodesFromNewColumns = SplitColumnProperties?.NewColumns?.Nodes;
            // A missing properties object, NewColumns or node list counts the same as an empty
            // one.
            if (nodesFromNewColumns == null || nodesFromNewColumns.Count == 0)
                return true;

            return nodesFromNewColumns.Count == 1 &&
                   string.IsNullOrEmpty(nodesFromNewColumns[0].Name.Token);
        }

        private void UpdateControlsWithProperties()
        {
            // Every control write below fires change handlers; the flag makes them return without
            // touching SplitColumnProperties.
            _ModifiedByRefresh = true;

            BuildGrid();

            // Setting ItemsSource to null first forces the grid to rebind to the rebuilt columns
            // even though Items is the same instance.
            FieldAdvancedDataGridView.ItemsSource = null;
            FieldAdvancedDataGridView.ItemsSource = Items;
            PopulateSettingsControl();

            _ModifiedByRefresh = false;
        }

        private void UpdateNewColumnsAtlList()
        {
            SplitColumnProperties.NewColumns.Nodes.Clear();
            foreach (var nameViewModel in Items)
            {
                SplitColumnProperties.NewColumns.Nodes.Add(new AtlColumn(nameViewModel.Name ?? string.Empty));
            }
        }

        public static AeConstant BuildAeConstant(string stringToAeConstant)
        {
            string newString = stringToAeConstant;
            // Only a matching pair is stripped. Example: "\"ab\"" becomes "ab", while a lone "\""
            // has length 1 and is kept as is.
            bool hasDoubleQuotes = newString.StartsWith("\"") && newString.EndsWith("\"");
            bool hasSingleQuotes = newString.StartsWith("'") && newString.EndsWith("'");

            if ((hasDoubleQuotes || hasSingleQuotes) && newString.Length >= 2)
            {
                newString = newString.Substring(1, newString.Length - 2);
            }

            return new AeConstant(newString, newString, false);
        }

        /// <summary>
        /// Looks the delimiter up among the default delimiter names and returns its literal form when found;
        /// otherwise the delimiter is returned unchanged.
        /// </summary>
        private string TryConvertLiteralDelimToSymbolic(string delimiterWithoutQuotes)
        {
            // A missing key leaves delim null, and an empty mapped value is also treated as not
            // found; both return the input unchanged.
            DefaultFieldDelimiters.TryGetValue(delimiterWithoutQuotes, out string delim);

            if (!string.IsNullOrEmpty(delim))
            {
                return delim;
            }
            return delimiterWithoutQuotes;
        }

        /// <summary>
        /// Formats the delimiter as a string literal with escape sequences and strips any surrounding quotes.
        /// </summary>
        public static AeConstant LiterallyFormatDelimiter(AeConstant removedEscapeCharactersColumnDelim)
        => BuildAeConstant(SymbolDisplay.FormatLiteral(removedEscapeCharactersColumnDelim.Token ?? string.Empty,
            false));

        /// <summary>
        /// Removes no delimiter from combobox because sending multiple collection columns without delimiters leads to wrong
        /// results in preview.
        /// </summary>
        private void RemoveNoDelimiterFromComboBox()
        {
            // Only the first matching item is removed; the break also avoids skipping an item
            // after RemoveAt shifts the indexes.
            for (var i = 0; i < DelimiterComboBox.Items.Count; i++)
            {
                var item = DelimiterComboBox.Items[i] as ComboControlItem;
                if (item != null && item.Value == "" + (char)65535 + (char)65535)
                {
                    DelimiterComboBox.Items.RemoveAt(i);
                    break;
                }
            }
        }
        
        private void AddValidationRules()
        {
            // All four rules receive this same empty string as their message.
            const string waringOnlyMessage = "";
            var noRowsSelectedValidationRule = new NoRowsSelectedValidationRule(FieldAdvancedDataGridView, waringOnlyMessage);
            var duplicateRowsSpecifiendIndex =
                new DuplicateRowsSpecificIndexValidationRule(FieldAdvancedDataGridView, waringOnlyMessage,
                    waringOnlyMessage);
            var validRowTextValidationRule = new ValidRowTextValidationRule(FieldAdvancedDataGridView);
            // The column-name rule gets the current Meta, so it is built anew on each call rather
            // than once at startup.
            var duplicateColumnNameValidationRule = new DuplicateColumnNameValidationRule(FieldAdvancedDataGridView, waringOnlyMessage)
            {
                ColumnMeta = SplitColumnProperties?.Meta
            };

            FieldAdvancedDataGridView.RowValidationRules.Add(noRowsSelectedValidationRule);
            FieldAdvancedDataGridView.RowValidationRules.Add(duplicateRowsSpecifiendIndex);
            FieldAdvancedDataGridView.RowValidationRules.Add(validRowTextValidationRule);
            FieldAdvancedDataGridView.RowValidationRules.Add(duplicateColumnNameValidationRule);
        }

        private bool ValidateAllGridRows()
            => DataGridValidationHelpers.TriggerGridRules(FieldAdvancedDataGridView, "");

        public bool ValidateColumnName()
        {
            var errorMessage = Localizable.Messages.ErrorColumnNameRequired.Text;
            // The localized required-field message is shown on ColumnNameErrorProvider when the
            // combo selection fails the check.
            return DataPrepValidations.ValidateComboBoxSelection(ColumnNameSelmerelComboControl, ColumnNameErrorProvider,
                errorMessage);
        }

        public bool ValidateAllRequiredFields()
        {
            var validate = false;
            // Rules are cleared before being added so repeated calls do not stack duplicates, and
            // cleared again after the check so the grid carries no rules between calls.
            FieldAdvancedDataGridView.RowValidationRules.Clear();

            AddValidationRules();
            var columnNameValidation = ValidateColumnName();
            // Both checks run even if the first fails, so each control shows its own error.
            var gridValidation = ValidateAllGridRows();

            if (columnNameValidation && gridValidation)
            {
                validate = true;
            }

            FieldAdvancedDataGridView.RowValidationRules.Clear();
            return validate;
        }

        public void ClearValidationErrors()
        {
            // Discards any pending row edit and then any pending cell edit in the grid.
            FieldAdvancedDataGridView.CancelEdit(DataGridEditingUnit.Row);
            FieldAdvancedDataGridView.CancelEdit(DataGridEditingUnit.Cell);
        }
    }
}
