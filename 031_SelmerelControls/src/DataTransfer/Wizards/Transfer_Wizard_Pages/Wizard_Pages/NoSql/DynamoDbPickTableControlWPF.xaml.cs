using System;
using System.Collections.Generic;
using System.Linq;

using Amazon.DynamoDBv2.Model;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.NoSql;
using DynamoDbEnums = Selmerel.NoSql.DynamoDbEnums;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql
{
    /// <summary>
    /// this is a dynamodb table control class
    /// this class handles the selection of a user table, its indexes, the action and the attributes
    /// </summary>
    public partial class DynamoDbPickTableControlWPF
    {

        /// <summary>
        /// While this is true, the radio button handlers skip their model updates, so RefreshView
        /// can set the controls from saved values without wiping Layout or the attribute flags.
        /// </summary>
        private bool _Refreshing;
        private const string _defaultValue = "Not Selected";
 
        /// <summary>
        /// this is a dynamodb controls constructor which calls the initialization method 
        /// </summary>
        public DynamoDbPickTableControlWPF()
        {
            InitializeComponent();

            comboBoxActions.EnumType = typeof(DynamoDbEnums.DynamoDbActions);

            /*  events of this class  */
            comboBoxTables.SelectionChanged += ComboBoxTables_SelectedIndexChanged;
            comboBoxActions.SelectionChanged += ComboBoxActions_SelectedIndexChanged;
            checkBoxSecondaryIndex.Click += CheckBoxSecondaryIndex_CheckedChanged;
            comboBoxIndexes.SelectionChanged += ComboBoxIndexes_SelectedIndexChanged;
            radioBtnSpecAttr.Click += RadioBtnSpecAttr_CheckedChanged;
            radioBtnAllAttr.Click += RadioBtnAllAttr_CheckedChanged;
        }

        private DataflowItemDataSourceDynamoDb _DynamoDbSource
        {
            get
            {
                // A null Action casts to null, which is why RefreshView checks for null before it
                // uses the source.
                return (DataflowItemDataSourceDynamoDb)Action;
            }
        }

        private TableDescription tableMetaData;

        /// <summary>
        /// handles the all attributes radio button, which discards any specific attribute selection once it is checked by the user
        /// </summary>
        private void RadioBtnAllAttr_CheckedChanged(object sender, EventArgs e)
        {

            /* omitting the event till we set the ui layout for this control */
            if (_Refreshing)
            {
                return;
            }

            if (radioBtnAllAttr.IsChecked == true)
            {

                /* all the previous column items will be discarded if user select all the columns*/
                groupBoxSpecificAttributes.IsEnabled = false;
                _DynamoDbSource.SelectAllAttribute = true;
                // Layout is cleared so it is built again from the full attribute set instead of
                // the earlier specific selection.
                _DynamoDbSource.Layout = null;

                /* multiselectlistselectedtems will get the null values*/
                multiSelectAttributes.SelectedItems?.Clear();
                // The placeholder text matches the guard in MultiSelectAttributes_TextChanged, so
                // writing it does not count as a new selection.
                multiSelectAttributes.Text = _defaultValue;
            }
        }

        /// <summary>
        /// handles the specific attributes radio button, which enables the attribute selection once it is checked by the user
        /// </summary>
        private void RadioBtnSpecAttr_CheckedChanged(object sender, EventArgs e)
        {
            /* omitting the event till we set the ui layout for this control */
            if (_Refreshing)
            {
                // During a refresh only the group box is enabled. SelectAllAttribute and Layout
                // keep their saved values instead of being reset as they are on a user click.
                groupBoxSpecificAttributes.IsEnabled = true;
                return;
            }

            /* user can manually choose the table columns using checkbox list*/
            if (radioBtnSpecAttr.IsChecked == true)
            {
                /* if there are existing layouts and user clicks on the use specific attributes button, the
                 * existing layout columns will be deleted quietly*/
                _DynamoDbSource.Layout = null;
                groupBoxSpecificAttributes.IsEnabled = true;
                _DynamoDbSource.SelectAllAttribute = false;
            }
        }

        /// <summary>
        /// this is an overrride method to refresh the control ui
        /// it is basically called to refresh the ui layout after some changes are made in this class
        /// </summary>
        protected override void RefreshView()
        {
            // Setting the combo boxes and radio buttons below raises their handlers. The flag
            // keeps those handlers from overwriting the values being restored.
            _Refreshing = true;
            if (_DynamoDbSource != null)
            {
                panelPickTable.Visibility = System.Windows.Visibility.Visible;

                /* first, clear the existing list*/
                comboBoxTables?.Items?.Clear();

                // The full table list is read first and then narrowed by the helper. Only names
                // that pass the filter can be picked or restored.
                var items = FilterTableList(DynamoDbMetaDataHelper.GetTableList(_DynamoDbSource.DbInfo).ToArray());

                /* assign the new table list to the combobox*/
                items.ForEach(e => comboBoxTables.Items.Add(e));

                // This must run after the combo box is filled, so a saved table name that is no
                // longer offered is dropped. A null TableName then makes SetPanelLayout show no
                // query options.
                CheckTableExists(items);

                /* show dynamodb actions on the wpf control*/
                PopulateComboBoxActions();

                /* assigning specific values to this classs controls */
                checkBoxSecondaryIndex.IsChecked = _DynamoDbSource.IndexSelected == true;
                // The index is restored by text only. The index list itself is filled only when
                // the secondary index check box is ticked.
                comboBoxIndexes.Text = _DynamoDbSource.IndexedTable;
                radioBtnAllAttr.IsChecked = _DynamoDbSource.SelectAllAttribute == true;
                // When SelectAllAttribute is null, both radio buttons end up unchecked.
                radioBtnSpecAttr.IsChecked = _DynamoDbSource.SelectAllAttribute == false;

                /* set the layout of the ui control */
                SetPanelLayout();
            }
            // The flag is cleared even when there is no DynamoDb source, so later user events are
            // handled normally.
            _Refreshing = false;
        }

        private void CheckTableExists(object[] items)
        {
            // An exact, case-sensitive match against the filtered names decides whether the saved
            // table is kept.
            if (items.Contains(_DynamoDbSource.TableName))
            {
                comboBoxTables.Text = _DynamoDbSource.TableName;
            }
            else
            {
                _DynamoDbSource.TableName = null;
            }
        }

        /// <summary>
        /// filters the given table list through the metadata helper
        /// </summary>
        private object[] FilterTableList(string[] tables)
        {
            var items = DynamoDbMetaDataHelper.GetFilteredTable(_DynamoDbSource.DbInfo, tables).ToArray();
            return items;
        }

        /// <summary>
        /// this is an index selection changed method, it invokes when the user selects an index table item from the list
        /// </summary>
        private void ComboBoxIndexes_SelectedIndexChanged(object sender, EventArgs e)
        {
            /* first list all the possible indexes of a table, after that we have to populate all possible
             * attributes of a global secondary table if a user selects this option*/
            _DynamoDbSource.IndexSelected = checkBoxSecondaryIndex.IsChecked == true;

            // IndexSelected follows the check box even when the index text is empty. The
            // attribute list and keys are still rebuilt in that case.
            if (!string.IsNullOrEmpty(comboBoxIndexes.Text))
            {
                _DynamoDbSource.IndexedTable = comboBoxIndexes.Text;

                /* clear the attribute list of the index table */
                _DynamoDbSource.IndexTableAttributesList ??= new List<string>();
                // The list is created on first use and then cleared, so attributes from the
                // previously picked index never add up.
                _DynamoDbSource.IndexTableAttributesList.Clear();
                _DynamoDbSource.Layout = null;
            }

            /* setting up the attributes of the index table*/
            SetAttributeList();

            /* setting up the partition key and the sort key of the index table */
            SetIndexTableKeys();

            /* setting up the layout of the ui settings*/
            SetPanelLayout();
        }

        /// <summary>
        /// this is the method that reads the meta data of a sepecific table item that is of index type
        /// and sets up partion keys and sort keys of that particular index table
        /// </summary>
        private void SetIndexTableKeys()
        {
            var globalSecondaryIndexList = tableMetaData.GlobalSecondaryIndexes;
            var localSecondaryIndexList = tableMetaData.LocalSecondaryIndexes;

            foreach (var globalitem in globalSecondaryIndexList)
            {
                if (_DynamoDbSource.IndexedTable == globalitem.IndexName)
                {
                    // CheckKeys is called for each name that matches. Because index names are
                    // unique within a table, at most one global or local index sets the keys.
                    CheckKeys(globalitem, null);
                }
            }

            foreach (var localitem in localSecondaryIndexList)
            {
                if (_DynamoDbSource.IndexedTable == localitem.IndexName)
                {
                    CheckKeys(null, localitem);
                }
            }
        }

        /// <summary>
        /// this method checks for the keys associated with a specific index table only
        /// </summary>
        private void CheckKeys(GlobalSecondaryIndexDescription globalitem, LocalSecondaryIndexDescription localitem)
        {
            // Both keys are emptied first. An index without a RANGE key element therefore leaves
            // CheckSortKey empty instead of keeping the table's sort key.
            _DynamoDbSource.CheckSortKey = string.Empty;
            _DynamoDbSource.CheckPartitionKey = string.Empty;

            if (globalitem != null)
            {
                ForGlobalSecondaryIndex(globalitem);
                return;
            }

            ForLocalSecondaryIndex(localitem);
        }

        /// <summary>
        /// setting up the local seconary index table keys while users selects a local secondary index
        /// </summary>
        private void ForLocalSecondaryIndex(LocalSecondaryIndexDescription localitem)
        {
            foreach (var keys in localitem.KeySchema)
            {
                // The key type from the SDK is compared as a string with the enum member names
                // HASH and RANGE. Any other key type is ignored.
                if (keys.KeyType.Value == DynamoDbEnums.DynamoDbKeys.HASH.ToString())
                {
                    _DynamoDbSource.CheckPartitionKey = keys.AttributeName;
                }
                else if (keys.KeyType.Value == DynamoDbEnums.DynamoDbKeys.RANGE.ToString())
                {
                    _DynamoDbSource.CheckSortKey = keys.AttributeName;
                }
            }
        }

        /// <summary>
        /// setting up the global secondary index table keys while users selects a global secondary index
        /// </summary>
        private void ForGlobalSecondaryIndex(GlobalSecondaryIndexDescription globalitem)
        {
            foreach (var keys in globalitem.KeySchema)
            {
                if (keys.KeyType.Value == DynamoDbEnums.DynamoDbKeys.HASH.ToString())
                {
                    _DynamoDbSource.CheckPartitionKey = keys.AttributeName;
                }
                else if (keys.KeyType.Value == DynamoDbEnums.DynamoDbKeys.RANGE.ToString())
                {
                    _DynamoDbSource.CheckSortKey = keys.AttributeName;
                }
            }
        }

        /// <summary>
        /// user has an option to select an index table on the ui using the checkbox, this method toggles
        /// the combo box values of a specific index table
        /// </summary>
        private void CheckBoxSecondaryIndex_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSecondaryIndex.IsChecked == true)
            {
                comboBoxIndexes.IsEnabled = true;
                // The index list can only be filled when table metadata has been loaded.
                if (tableMetaData != null)
                {
                    _DynamoDbSource.IndexSelected = true;
                    FillIndexes();
                    return;
                }

                // Without metadata the tick is undone, and execution falls through to clear every
                // index setting as if the box had been unticked.
                checkBoxSecondaryIndex.IsChecked = false;
            }

            /* clearing the index related properties of this class
             * if no index table is selected
             */
            _DynamoDbSource.IndexedTable = null;
            _DynamoDbSource.IndexTableAttributesList = null;
            _DynamoDbSource.IndexSelected = false;
            comboBoxIndexes.IsEnabled = false;

            /* if no index table is selected referesh the combo box */
            comboBoxIndexes.Items.Clear();

            /* reset the control using the primary table details */
            ResetTable();
        }

        /// <summary>
        /// it basically adds the index names into the items collection of the combo box
        /// </summary>
        private void FillIndexes()
        {
            /* it includes both global and local indexes in the items list of the combo box*/

            foreach (var item in tableMetaData.GlobalSecondaryIndexes)
            {
                // Global indexes are added before local ones. The order of items in the combo box
                // follows this.
                comboBoxIndexes.Items.Add(item.IndexName.ToString());
            }

            foreach (var item in tableMetaData.LocalSecondaryIndexes)
            {
                comboBoxIndexes.Items.Add(item.IndexName.ToString());
            }
        }

        /// <summary>
        /// this is an action selection changed listening event handler, it invokes when a specific action item in the combo box is selected
        /// </summary>
        private void ComboBoxActions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxActions.CurrentEnumValue is Enum selectedValue)
            {
                _DynamoDbSource.ActionType = (DynamoDbEnums.DynamoDbActions)selectedValue;

                /* layout panel needs to be alredy set for operations of dynamodb*/
                SetPanelLayout();
            }
        }
        private void PopulateComboBoxActions()
        {
            // The saved action is restored only when a table is shown. Otherwise the first action
            // is selected.
            if (_DynamoDbSource.ActionType != null && !string.IsNullOrEmpty(comboBoxTables.Text))
            {
                comboBoxActions.EnumType = typeof(DynamoDbEnums.DynamoDbActions);
                comboBoxActions.CurrentEnumValue = _DynamoDbSource.ActionType;
            }
            else
            {
                comboBoxActions.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// this is an event handler that listens for the change in attribute selection, if a user checks the 'Use specific attributes' radion button
        /// it invokes the method that populates the ui using the specific attributes selected by the user
        /// </summary>
        private void MultiSelectAttributes_TextChanged(object sender, EventArgs e)
        {
            /* omits the event till we get a valid attribute
               text value */
            if (multiSelectAttributes.Text == _defaultValue)
            {
                return;
            }

            // The source keeps the control's own selection collection, not a copy made here.
            _DynamoDbSource.SelectedAttributesList = multiSelectAttributes.SelectedItems;

            /* if the selection contains all the attributes then no specific attributes are regarded as selected */
            if (_DynamoDbSource.SelectedAttributesList.Count == _DynamoDbSource.TotalTableAttributes)
            {
                _DynamoDbSource.SpecAttributesSelected = false;
            }
            else
            {
                /* set the properties of this class related to attributes selection*/
                _DynamoDbSource.SpecAttributesSelected = true;
            }

            /* we again need to refreh the layout because we just changed values regarding to attributes selection */
            _DynamoDbSource.Layout = null;

            SetPanelLayout();
        }
        #region PopulateControls
        /// <summary>
        /// this is a method that sets the user interface of this control, if a user selects query option for any table
        /// then the ui will be set up accordingly
        /// </summary>
        public void SetPanelLayout()
        {
            // The panel is always emptied first, so switching away from Query removes the old
            // query options.
            panelBody.Children.Clear();

            /* if the user has not selected a table name then return*/
            if (_DynamoDbSource.TableName == null)
            {
                return;
            }

            /* if the action selected is query then create query options controls instance*/
            if (_DynamoDbSource.ActionType.ToString() == DynamoDbEnums.DynamoDbActions.Query.ToString())
            {
                /* panelbody is the overall parent panel, the query options control is added to it
                 * and receives the data source of this control*/
                DynamoDbQueryOptionOneControlWPF queryControlWPF = new();
                panelBody.Children.Add(queryControlWPF);
                // The data source is assigned after the control is added to the panel.
                queryControlWPF.DynamoDbSourceItemData = _DynamoDbSource;
            }
        }

        private void ComboBoxTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                /* as soon as the user changes the table name, all the values associated with the previously 
                 * selected table will be discarded and null*/
                if (_DynamoDbSource.TableName != comboBoxTables.SelectedItem?.ToString())
                {
                    if (!string.IsNullOrEmpty(comboBoxTables.SelectedItem?.ToString()))
                    {
                        _DynamoDbSource.TableName = comboBoxTables?.SelectedItem.ToString();

                        // Resetting the action raises the action handler, which rebuilds the panel
                        // layout.
                        comboBoxActions.SelectedIndex = 0;
                        _DynamoDbSource.Layout = null;

                        /* clear the other variables as well */
                        ClearValues();
                    }
                }
                // The action and attribute group is enabled even when no table is selected.
                groupBoxActionAttributes.IsEnabled = true;

                ResetTable();
            }
            catch (Exception ex)
            {
                // Errors from metadata calls are shown to the user instead of being thrown from
                // the event handler.
                MessageBoxWPF.Show(ex.Message);
            }
        }

        /// <summary>
        /// this is a method which refreshes the control values as soon as the user switches to a
        /// different table, after this method a user will be able to select indexes,
        /// specific attribute selection and query attribute selection
        /// </summary>
        private void ResetTable()
        {
            // The null check covers the case where no attribute list has been assigned yet.
            multiSelectAttributes.ItemsSource?.Clear();

            /* if the user changes the table name get the metadata for the selected table by calling a function
             * in datahelper class
             * */
            tableMetaData = DynamoDbMetaDataHelper.GetTableMetadata(_DynamoDbSource.DbInfo, _DynamoDbSource.TableName);

            if (tableMetaData != null)
            {
                /* getting table keys using table metadata threough combobox selection */
                SetKeys(tableMetaData);

                /* enable the secondary index selection checkbox once the table metadata is available*/
                checkBoxSecondaryIndex.IsEnabled = true;
                // Unticking here does not raise the Click handler, because that event only fires
                // on user clicks. The index settings on the source stay as they are.
                checkBoxSecondaryIndex.IsChecked = false;
                SetAttributeList();
                SetPanelLayout();
            }
        }

        /// <summary>
        /// this method clears the previous existing values of a selected table if any user changes it to a different
        /// one
        /// if the user changes the table name the selected attributes and query values will become empty
        /// any index table selection is null
        /// </summary>
        private void ClearValues()
        {
            // The shared list is cleared in place, so anything else holding this list sees it
            // empty.
            _DynamoDbSource.SelectedAttributesList.Clear();
            _DynamoDbSource.PartitionKeyQueryValue = string.Empty;
            _DynamoDbSource.SortKeyQueryValue = string.Empty;
            _DynamoDbSource.SortKeyQueryValueBetween = string.Empty;
            _DynamoDbSource.SortKeyOrderDesc = false;
            // This also clears the numeric sort key flag, because CheckSortkeyDatatype only ever
            // sets it to true.
            _DynamoDbSource.SortKeyDatatype = false;
            // IndexTableAttributesList and IndexSelected are cleared along with the index name.
            _DynamoDbSource.IndexTableAttributesList = null;
            _DynamoDbSource.IndexSelected = false;
            _DynamoDbSource.IndexedTable = null;
        }

        /// <summary>
        /// first get the index of the index item in the list
        /// we need the to generate the attributes of an index table
        /// </summary>
        private int GetItemPosition(string targetIndexTable)
        {
            var globalSecondaryIndexList = tableMetaData.GlobalSecondaryIndexes;

            // Only global indexes are searched. For example, with indexes [a, b, c] and a target
            // of b the result is 1. A name that is not found also gives 0, which means the first
            // global index.
            int itemPosition = 0;
            foreach (var i in globalSecondaryIndexList)
            {
                if (i.IndexName == targetIndexTable)
                {
                    return itemPosition;
                }

                itemPosition++;
            }
            return 0;
        }

        private void GetIndexedTableAttributeList(string projectionType, GlobalSecondaryIndexDescription secondaryIndexItem, List<Dictionary<string, AttributeValue>> attributeItems)
        {
            switch (projectionType)
            {
                // The projection type is matched as a string against the SDK's names ALL, INCLUDE
                // and KEYS_ONLY. Any other value adds no attributes.
                case "ALL":
                    {
                        /* in the all option all the columns have the table column and index columns will be the same */
                        AllAttributesSelected(attributeItems);
                        break;
                    }

                case "INCLUDE":
                    {
                        /* in the include type index, only the projected non key attributes of the table are added
                         * to the index table attributes and to the attribute selection list*/
                        SpecificAttributesSelected(secondaryIndexItem, attributeItems);
                        break;
                    }

                case "KEYS_ONLY":
                    {
                        /* the keys only projection type indexes does not include any other columns apart from the
                         * key attributes of the index
                         */
                        KeyAttributesSelected(secondaryIndexItem);
                        break;
                    }
                default: return;
            }
        }

        private void KeyAttributesSelected(GlobalSecondaryIndexDescription secondaryIndexItem)
        {
            foreach (var item in secondaryIndexItem.KeySchema)
            {
                _DynamoDbSource.IndexTableAttributesList.Add(item.AttributeName);
                // This appends to the list that SetAttributeList cleared just before, so only the
                // index's key attributes are offered.
                multiSelectAttributes.ItemsSource.Add(item.AttributeName);
            }
        }

        private void SpecificAttributesSelected(GlobalSecondaryIndexDescription secondaryIndexItem, List<Dictionary<string, AttributeValue>> attributeItems)
        {
            var nonKeyAttributes = secondaryIndexItem.Projection.NonKeyAttributes;

            // Attribute names are taken from the first row that was read. Projected attributes
            // that are missing from that row are not offered.
            foreach (var item in attributeItems[0])
            {
                /* if the provided keys from the secondary index are present in the list we want to show then add them
                 * to the custome list
                 */
                if (nonKeyAttributes.Contains(item.Key))
                {
                    _DynamoDbSource.IndexTableAttributesList.Add(item.Key);
                    multiSelectAttributes.ItemsSource.Add(item.Key);
                }
            }
        }

        private void AllAttributesSelected(List<Dictionary<string, AttributeValue>> attributeItems)
        {
            // A new list replaces the item source, so the index offers the same names as the
            // table.
            multiSelectAttributes.ItemsSource = attributeItems[0].Keys.ToList();
        }

        /// <summary>
        /// this is the set attribute method which basically generates the attributes of a table for both primary tables and the 
        /// table indexes section
        /// </summary>
        private void SetAttributeList()
        {
            // Both of the last two arguments are null, so the columns are read from the primary
            // table even when an index is selected.
            var tableAttributes = DynamoDbMetaDataHelper.GetTableColumns(_DynamoDbSource.DbInfo, _DynamoDbSource.TableName, null, null);

            // The total is the key count of the first row, which is the number
            // MultiSelectAttributes_TextChanged compares against.
            _DynamoDbSource.TotalTableAttributes = tableAttributes[0].Count();

            // The attribute list is built from the index only when IndexedTable is set. Otherwise
            // the table's own attributes are used.
            if (_DynamoDbSource.IndexedTable != null)
            {
                multiSelectAttributes.ItemsSource.Clear();

                int itemPosition = GetItemPosition(_DynamoDbSource.IndexedTable);

                // A local index is found by name. Otherwise the projection is read from a global
                // index, found by its position in the global list.
                var localIndexItem = tableMetaData.LocalSecondaryIndexes.FirstOrDefault(i => i.IndexName == _DynamoDbSource.IndexedTable);
                var secondaryIndexItem = localIndexItem != null
                    ? new GlobalSecondaryIndexDescription { IndexName = localIndexItem.IndexName, KeySchema = localIndexItem.KeySchema, Projection = localIndexItem.Projection }
                    : tableMetaData.GlobalSecondaryIndexes[itemPosition];
                var projectionType = secondaryIndexItem.Projection.ProjectionType;

                /* the attributes of the index table depend on its projection type, since dynamodb is a nosql database there is no
                 * fixed template, so the attribute list is built from the table columns read above
                 */
                GetIndexedTableAttributeList(projectionType.ToString(), secondaryIndexItem, tableAttributes);
            }
            else
            {
                multiSelectAttributes.ItemsSource = tableAttributes[0].Keys.ToList();
            }
            // Names are sorted before the saved selection is applied, so the order shown does not
            // depend on the order of the row.
            multiSelectAttributes.ItemsSource.Sort();
            // The saved selection is handed back to the control as the same list.
            multiSelectAttributes.SelectedItems = _DynamoDbSource.SelectedAttributesList;
        }

        /// <summary>
        /// this is a method that assigns the key values, the partition key and the sort key of the table
        /// </summary>
        public void SetKeys(TableDescription tableMetadata)
        {
            _DynamoDbSource.CheckSortKey = string.Empty;
            _DynamoDbSource.CheckPartitionKey = string.Empty;

            // Both keys are emptied first, so a table without a RANGE key ends up with an empty
            // CheckSortKey.
            foreach (var item in tableMetadata?.KeySchema)
            {
                if (item.KeyType.Value == DynamoDbEnums.DynamoDbKeys.HASH.ToString())
                {
                    _DynamoDbSource.CheckPartitionKey = item.AttributeName;
                }
                else if (item.KeyType.Value == DynamoDbEnums.DynamoDbKeys.RANGE.ToString())
                {
                    _DynamoDbSource.CheckSortKey = item.AttributeName;
                    // The numeric type check runs only for the sort key.
                    CheckSortkeyDatatype(item.AttributeName, tableMetaData);
                }
            }
        }

        /// <summary>
        /// this method checks for sort key datattype only
        /// if the sort key is numeric then the sort key datatype flag is set
        /// </summary>
        public void CheckSortkeyDatatype(string checkItem, TableDescription tableMetadata)
        {
            // "N" is the DynamoDB number type. The method reads the class's metadata field and
            // does not use its parameter of the same name.
            foreach (var item in tableMetaData?.AttributeDefinitions)
            {
                if (item.AttributeName.Equals(checkItem) && item.AttributeType.Value == "N")
                {
                    // This only ever sets the flag. It stays false for a non-numeric sort key only
                    // after ClearValues has reset it.
                    _DynamoDbSource.SortKeyDatatype = true;
                    return;
                }
            }
        }

        /// <summary>
        /// this is a localization method of this class which assigns values to all the ui components existing
        /// in this class
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            /* localizing check boxes*/
            checkBoxSecondaryIndex.Content = Localizable.Controls.SecondaryIndex_Checkbox;

            /* localizing labels */
            lblActions.Content = Localizable.Controls.Action_Dropdown;
            // Labels and radio buttons get localized text here, which replaces the text set in
            // XAML.
            lblAttributes.Content = Localizable.Controls.Attribute_Selection;

            /* localizing radio buttons*/
            radioBtnAllAttr.Content = Localizable.Controls.RadioButtonAllAttributes;
            radioBtnSpecAttr.Content = Localizable.Controls.RadioButtonSpecificAttributes;

            /* localizing the pick table label*/
            labelPickTable.Content = Localizable.Controls.PickTable;
        }
        #endregion
    }
}
