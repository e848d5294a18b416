/*
 * Lets the user either pick an existing table or name one to create or replace, and keeps a shared
 * DatabaseInfo's TableInfo and CreateNewTable in step with two radio buttons and two table combo
 * boxes. Setting DbInfo passes it to both combos and calls RefreshView, which fills the lists and
 * then runs EnableComboboxes and SetComboValues to enable one side and show its split button. User
 * events on the combos, the radio buttons and the truncate checkbox write back into that
 * DatabaseInfo and raise TableInfoChanged or TruncateTableCheckChanged. The _ChangeByProgram flag
 * is raised around updates made from code so the combo, radio and table-type handlers ignore them.
 * Both split buttons offer view data, view schema and view in browser for the current table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;

using MenuItem = System.Windows.Controls.MenuItem;

namespace Selmerel.WindowsControls.Database_Connection.Table_Controls
{
    using ITableInfoControl = Selmerel.UserInterface.ITableInfoControl;

    /// <summary>
    /// Interaction logic for BothOptionsWithDefaultOptionsWPF.xaml
    /// </summary>
    public partial class BothOptionsWithDefaultOptionsWPF : BaseUserControlWPF, ITableInfoControl, IConnectionControl
    {
        /// <summary>
        /// True while code updates the controls itself; the combo, radio-button and table-type
        /// handlers return at once while it is set, so those updates are not written back into
        /// DbInfo.
        /// </summary>
        private bool _ChangeByProgram;
        /// <summary>
        /// The same instance is handed to both table combos by the DbInfo setter. TableInfo and
        /// most handlers dereference it without a null check, so DbInfo has to be set before they
        /// run.
        /// </summary>
        private DatabaseInfo _DbInfo;
        private bool _PickExistingAsTheDefaultItem;

        /// <summary>
        /// The localized labels also act as keys: splitButton_SplitButtonItemClick compares a
        /// clicked item's Header with these strings to choose what to show.
        /// </summary>
        private static readonly string VIEWTABLE = Localization.Localizable.Strings.ViewData;
        private static readonly string VIEWSCHEMA = Localization.Localizable.Strings.ViewSchema;
        private static readonly string VIEWINBROWSER = Localization.Localizable.Strings.ViewInDatabaseBrowser;
        
        public BothOptionsWithDefaultOptionsWPF()
        {
            InitializeComponent();
            AddDelegates();
            ConfigureDropdown();
        }

        public BothOptionsWithDefaultOptionsWPF(bool pickExistingAsTheDefaultItem)
        {
            InitializeComponent();
            AddDelegates();
            ConfigureDropdown();
            // The flag is raised while the radio buttons are checked from code, the same way
            // RefreshView does; DbInfo is still null here.
            _ChangeByProgram = true;
            PickExistingAsTheDefaultItem = pickExistingAsTheDefaultItem;
            _ChangeByProgram = false;
        }

        /// <summary>
        /// Builds one menu holding the three view commands, gives it to both split buttons as popup
        /// content, and wires their main Click to show table data. It runs from the constructors
        /// and again after every user pick in either combo.
        /// </summary>
        private void ConfigureDropdown()
        {
            var items = new List<string>();
            items.Add(VIEWTABLE);
            items.Add(VIEWSCHEMA);
            items.Add(VIEWINBROWSER);

            var menuItems = new QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Menu();

            foreach(var listItem in items)
            {
                var item = new MenuItem { Header = listItem };
                item.Click += splitButton_SplitButtonItemClick;
                menuItems.Items.Add(item);
            }

            splitButton.PopupContent = null;
            splitButton.PopupContent = menuItems;
            // The selection handlers call this method on every user pick, so any earlier Click
            // subscription is removed before it is added again.
            splitButton.Click -= splitButton_ButtonClick;
            splitButton.Click += splitButton_ButtonClick;
            splitButton.ImageSourceSmall = IconManager.GetImage(Localization.Localizable.Images.PreviewDataField16);

            splitButtonCreate.PopupContent = null;
            splitButtonCreate.PopupContent = menuItems;
            splitButtonCreate.Click -= splitButton_ButtonClick;
            splitButtonCreate.Click += splitButton_ButtonClick;
            splitButtonCreate.ImageSourceSmall = IconManager.GetImage(Localization.Localizable.Images.PreviewDataField16);

        }

        /// <summary>
        /// The main part of either split button always shows the table's data, the same as the
        /// first menu entry.
        /// </summary>
        private void splitButton_ButtonClick(object sender, EventArgs e)
        {
            JaldaLinContext.Client.DataViewer.ShowTableData(DbInfo, TableInfo);
        }

        /// <summary>
        /// Picks the action by comparing the clicked item's header text with the three labels. A
        /// sender that is not a MenuItem, or a header that matches none of them, does nothing.
        /// </summary>
        private void splitButton_SplitButtonItemClick(object sender, RoutedEventArgs e)
        {
            var selectedMenu = sender as MenuItem;
            var selectedItem = sender is MenuItem ? selectedMenu.Header?.ToString() : null;

            if (selectedItem == VIEWTABLE)
            {
                JaldaLinContext.Client.DataViewer.ShowTableData(DbInfo, TableInfo);
                return;
            }
            if (selectedItem == VIEWSCHEMA)
            {
                JaldaLinContext.Client.DataViewer.ShowTableSchema(DbInfo, TableInfo);
                return;
            }
            if (selectedItem == VIEWINBROWSER)
            {
                JaldaLinContext.Client.DataViewer.ShowTableInDbBrowser(DbInfo, TableInfo);
                return;
            }
        }

        /// <summary>
        /// Does nothing until DbInfo is set. Otherwise it mirrors CreateNewTable onto the radio
        /// buttons, fills both lists and lets EnableComboboxes set the enabled state and selection.
        /// </summary>
        private void RefreshView()
        {
            if (_DbInfo == null)
            {
                return;
            }

            _ChangeByProgram = true;
            radioButtonCreateOrReplace.IsChecked = _DbInfo.CreateNewTable;
            radioButtonUseExisting.IsChecked = !_DbInfo.CreateNewTable;

            // The create combo is filled for the current TableObjectTypes, so that property should
            // be set before DbInfo. Its returned names fill the existing-table combo; if it
            // returns null, that combo is left unchanged.
            var tableNames = comboBoxCreateOrReplace.FillTableNames(TableObjectTypes);

            if (tableNames != null)
            {
                comboBoxUseExisting.FillTableNames(tableNames);
            }

            EnableComboboxes();
            _ChangeByProgram = false;
        }

        /// <summary>
        /// Hides both split buttons, then shows only the one for the current mode. In create mode
        /// the stored table is selected when it is in the list and otherwise its schema-qualified
        /// name is shown as free text. In existing mode, selecting by SchemaTableName is tried
        /// first and Name is tried when that returns false; a null SchemaTableName skips both.
        /// _DbInfo.TableInfo must not be null.
        /// </summary>
        private void SetComboValues()
        {
            splitButton.Visibility = splitButtonCreate.Visibility = Visibility.Collapsed;
            if (_DbInfo.CreateNewTable)
            {
                if(comboBoxCreateOrReplace.Items.Contains(_DbInfo.TableInfo))
                {
                    comboBoxCreateOrReplace.SelectTable(_DbInfo.TableInfo.SchemaTableName);
                }
                else
                {
                    comboBoxCreateOrReplace.Text = _DbInfo.TableInfo.SchemaTableName;
                }

                splitButtonCreate.Visibility = Visibility.Visible;
                return;
            }

            if (_DbInfo.TableInfo.SchemaTableName != null && !comboBoxUseExisting.SelectTable(_DbInfo.TableInfo.SchemaTableName))
            {
                comboBoxUseExisting.SelectTable(_DbInfo.TableInfo.Name);
            }

            splitButton.Visibility = Visibility.Visible;
        }

        private void RaiseTableInfoChangedEvent()
        {
            TableInfoChanged?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Reads and writes DbInfo.TableInfo directly, so it throws a NullReferenceException while
        /// DbInfo is unset.
        /// </summary>
        public TableInfo TableInfo
        {
            get { return _DbInfo.TableInfo; }
            set { _DbInfo.TableInfo = value; }
        }

        public event EventHandler<EventArgs> TableInfoChanged;

        public event EventHandler<EventArgs> TruncateTableCheckChanged;

        public string PickTableText
        {
            // The getter and the setter both use Content, so a value that is set is what the
            // getter returns.
            get { return radioButtonUseExisting.Content as string; }
            set { radioButtonUseExisting.Content = value; }
        }

        public string CreateReplaceTableText
        {
            get { return radioButtonCreateOrReplace.Content as string; }
            set { radioButtonCreateOrReplace.Content = value; }
        }

        /// <summary>
        /// Runs the create-combo text handler at once, so typed text is stored in TableInfo even if
        /// the combo has not lost focus yet.
        /// </summary>
        public void FinalizeTableName()
        {
            comboBoxCreateOrReplace_TextChanged(this, null);
        } 

        /// <summary>
        /// The setter only checks the radio buttons. DbInfo.CreateNewTable and the enabled combos
        /// stay unchanged until EnableComboboxes runs.
        /// </summary>
        public bool PickExistingAsTheDefaultItem
        {
            get => _PickExistingAsTheDefaultItem;
            set
            {
                _PickExistingAsTheDefaultItem = value;
                radioButtonUseExisting.IsChecked = value;
                radioButtonCreateOrReplace.IsChecked = !value;
            }
        }

        /// <summary>
        /// Setting the same instance again is ignored and does not refresh. A new instance goes to
        /// both combos and then to RefreshView; setting null clears the combos and RefreshView
        /// returns early.
        /// </summary>
        [Browsable(false)]
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                if (_DbInfo == value)
                {
                    return;
                }
                _DbInfo = value;
                comboBoxUseExisting.DbInfo = value;
                comboBoxCreateOrReplace.DbInfo = value;

                RefreshView();
            }
        }

        public TableObjectTypes TableObjectTypes { get; set; }

        public bool TruncateCheckBoxIsVisible
        {
            // IsVisible is also false when an ancestor is hidden, so this can read false right
            // after it was set to true.
            get { return checkBoxTruncateTable.IsVisible; }
            set { checkBoxTruncateTable.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool TruncateCheckBoxIsChecked
        {
            get { return checkBoxTruncateTable.IsChecked == true; }
            set { checkBoxTruncateTable.IsChecked = value; }
        }

        public bool TruncateCheckBoxIsEnabled
        {
            get { return checkBoxTruncateTable.IsEnabled; }
            set { checkBoxTruncateTable.IsEnabled = value; }
        }

        /// <summary>
        /// The create combo's text is read on LostFocus, not on each keystroke. The radio buttons
        /// react to Click, so setting IsChecked from code does not run their handlers.
        /// </summary>
        private void AddDelegates()
        {
            comboBoxUseExisting.SelectionChanged += comboBoxUseExisting_SelectedIndexChanged;
            comboBoxCreateOrReplace.SelectionChanged += comboBoxCreateOrReplace_SelectedIndexChanged;
            comboBoxCreateOrReplace.LostFocus += comboBoxCreateOrReplace_TextChanged;
            radioButtonCreateOrReplace.Click += radioButtonCreateOrReplace_CheckedChanged;
            radioButtonUseExisting.Click += RadioButtonUseExisting_CheckedChanged;
            tableTypeComboControl.SelectionChanged += TableTypeComboControl_SelectedIndexChanged;
            checkBoxTruncateTable.Click += CheckBoxTruncateTable_Click;
        }

        private void CheckBoxTruncateTable_Click(object sender, RoutedEventArgs e)
        {
            TruncateTableCheckChanged?.Invoke(this, EventArgs.Empty);
        }

        private void TableTypeComboControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
            {
                return;
            }
            if (_DbInfo.TableInfo != null)
            {
                // Turns the combo's displayed text back into a ColumnarTableTypes value by its
                // description and stores it on the current table.
                _DbInfo.TableInfo.ColumnarTableType = (ColumnarTableTypes)EnumProcessor.GetValueForDescription(typeof(ColumnarTableTypes), tableTypeComboControl.SelectedItem.ToString());
            }
        }

        private void RadioButtonUseExisting_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
            {
                return;
            }
            EnableComboboxes();
        }

        private void radioButtonCreateOrReplace_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
            {
                return;
            }
            EnableComboboxes();
        }

        /// <summary>
        /// First stores the radio state in CreateNewTable, then enables the chosen side and clears
        /// the selection on the other.
        /// </summary>
        private void EnableComboboxes()
        {
            _DbInfo.CreateNewTable = radioButtonCreateOrReplace.IsChecked == true;

            if (radioButtonCreateOrReplace.IsChecked == true)
            {
                comboBoxCreateOrReplace.IsEnabled = true;
                comboBoxUseExisting.SelectedIndex = -1;
                comboBoxUseExisting.IsEnabled = false;
                tableTypeComboControl.IsEnabled = true;

                if (_DbInfo != null && !_DbInfo.CreateNewTable && !comboBoxUseExisting.Items.Contains(_DbInfo.TableInfo))
                {
                    _DbInfo.TableInfo = new TableInfo();
                }
            }
            else
            {
                comboBoxUseExisting.IsEnabled = true;
                comboBoxCreateOrReplace.SelectedIndex = -1;
                // The create combo is editable, so its typed text is cleared as well as its
                // selection.
                comboBoxCreateOrReplace.Text = String.Empty;
                comboBoxCreateOrReplace.IsEnabled = false;
                tableTypeComboControl.IsEnabled = false;
            }

            // The table-type controls are shown and filled only when the provider supports table
            // types; this method never hides them.
            if (_DbInfo.GetProvider().SupportsTableTypes)
            {
                tableType.Visibility = Visibility.Visible;
                tableTypeComboControl.Visibility = Visibility.Visible;
                tableTypeComboControl.FillTableTypes(_DbInfo.TableInfo);
            }

            // Runs last so the visible split button and the combo selection match the mode that
            // was just stored.
            SetComboValues();
        }

        /// <summary>
        /// Runs on LostFocus and from FinalizeTableName. It returns when the change comes from
        /// code, when DbInfo is unset, when the text is blank, or when the text already equals
        /// FullTableName. The text counts as a new name when there is no valid selection, or when
        /// the selected table's SchemaTableName differs from the text.
        /// </summary>
        private void comboBoxCreateOrReplace_TextChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram || _DbInfo == null || string.IsNullOrWhiteSpace(comboBoxCreateOrReplace.Text) || _DbInfo.FullTableName == comboBoxCreateOrReplace.Text)
            {
                return;
            }

            bool selectionIndexChanged;

            if (comboBoxCreateOrReplace.SelectedIndex >= 0 && comboBoxCreateOrReplace.SelectedIndex < comboBoxCreateOrReplace.Items.Count && comboBoxCreateOrReplace.SelectedItem != null)
            {
                var tableInfo = comboBoxCreateOrReplace.SelectedItem as TableInfo;
                selectionIndexChanged = tableInfo != null && tableInfo.SchemaTableName != comboBoxCreateOrReplace.Text;
            }
            else
            {
                selectionIndexChanged = true;
            }

            if (selectionIndexChanged)
            {
                // A new TableInfo replaces the current one when it is null or is an object from
                // either list, so typing a name never renames a listed table.
                if (_DbInfo.TableInfo == null || comboBoxCreateOrReplace.Items.Contains(_DbInfo.TableInfo) || comboBoxUseExisting.Items.Contains(_DbInfo.TableInfo))
                {
                    _DbInfo.TableInfo = new TableInfo();
                }
                // For example, "sales.Orders" gives Schema "sales" and Name "Orders".
                PopulateTableInfoWithFullTableName(comboBoxCreateOrReplace.Text);

                _DbInfo.CreateNewTable = true;
                splitButtonCreate.Visibility = Visibility.Visible;
                splitButton.Visibility = Visibility.Collapsed;

                // The table type currently chosen in the table-type combo is copied onto the new
                // table.
                if (_DbInfo.GetProvider().SupportsTableTypes && tableTypeComboControl.SelectedItem != null)
                {
                    _DbInfo.TableInfo.ColumnarTableType = (ColumnarTableTypes)EnumProcessor.GetValueForDescription(typeof(ColumnarTableTypes), tableTypeComboControl.SelectedItem.ToString());
                }
            }
        }

        /// <summary>
        /// Picking from the create list adopts that TableInfo, switches to create mode, raises
        /// TableInfoChanged and rebuilds the dropdown. When the provider supports table types, the
        /// table-type combo is then set from the table's stored type.
        /// </summary>
        private void comboBoxCreateOrReplace_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
            {
                return;
            }
            if (comboBoxCreateOrReplace.SelectedIndex >= 0 && _DbInfo != null)
            {
                var tableInfo = comboBoxCreateOrReplace.SelectedItem as TableInfo;
                _DbInfo.TableInfo = tableInfo;
                _DbInfo.CreateNewTable = true;
                RaiseTableInfoChangedEvent();

                splitButtonCreate.Visibility = Visibility.Visible;
                splitButton.Visibility = Visibility.Collapsed;

                // The dropdown is rebuilt here, which replaces the Click subscriptions each time.
                ConfigureDropdown();

                if (_DbInfo.GetProvider().SupportsTableTypes)
                {
                    tableTypeComboControl.SelectedItem = EnumProcessor.GetDescription(typeof(ColumnarTableTypes), _DbInfo.TableInfo.ColumnarTableType);
                }
            }
        }

        /// <summary>
        /// Picking from the existing list adopts that TableInfo, switches out of create mode,
        /// raises TableInfoChanged and shows the view split button.
        /// </summary>
        private void comboBoxUseExisting_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
            {
                return;
            }
            if (comboBoxUseExisting.SelectedIndex >= 0 && _DbInfo != null)
            {
                var tableInfo = comboBoxUseExisting.SelectedItem as TableInfo;
                _DbInfo.TableInfo = tableInfo;
                _DbInfo.CreateNewTable = false;
                RaiseTableInfoChangedEvent();

                splitButton.Visibility = Visibility.Visible;
                splitButtonCreate.Visibility = Visibility.Collapsed;

                ConfigureDropdown();
            }
        }

        /// <summary>
        /// Splits at the first dot. "a.b.c" gives Schema "a" and Name "b.c". Without a dot, the
        /// whole text becomes the Name, and the schema comes from DbInfo.Schema or is empty when
        /// that is null or empty.
        /// </summary>
        private void PopulateTableInfoWithFullTableName(string fullTableName)
        {
            if (fullTableName.Contains("."))
            {
                _DbInfo.TableInfo.Name = fullTableName.Substring(fullTableName.IndexOf(".", JaldaLinContext.Comparers.CaseSensitiveStringComparison) + 1);
                _DbInfo.TableInfo.Schema = fullTableName.Substring(0, fullTableName.IndexOf(".", JaldaLinContext.Comparers.CaseSensitiveStringComparison));
            }
            else
            {
                _DbInfo.TableInfo.Name = fullTableName;
                if (!string.IsNullOrEmpty(DbInfo.Schema))
                {
                    _DbInfo.TableInfo.Schema = DbInfo.Schema;
                }
                else
                {
                    _DbInfo.TableInfo.Schema = String.Empty;
                }
            }
        }

        /// <summary>
        /// Sets the same Content that PickTableText and CreateReplaceTableText read and write.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            checkBoxTruncateTable.Content = Localization.Localizable.Controls.WizardPageDataflowPickTableDbWriter_checkBoxTruncateTable_Text;
            radioButtonUseExisting.Content = Localization.Localizable.Controls.BothOptionsWithDefaultOptions_radioButtonUseExisting_Text;
            radioButtonCreateOrReplace.Content = Localization.Localizable.Controls.BothOptionsWithDefaultOptions_radioButtonCreateOrReplace_Text;
        }
    }
}
