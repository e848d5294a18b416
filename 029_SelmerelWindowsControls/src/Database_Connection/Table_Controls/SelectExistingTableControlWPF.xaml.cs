using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls.Database_Connection.Table_Controls
{
    using ITableInfoControl = Selmerel.UserInterface.ITableInfoControl;

    /// <summary>
    /// Picks an existing table of the data source, with an optional truncate check box. The list is
    /// narrowed by the filtered and allowed data model entity types.
    /// </summary>
    public partial class SelectExistingTableControlWPF : BaseUserControlWPF, ITableInfoControl, IConnectionControl
    {
        private bool _ChangeByProgram;
        private DatabaseInfo _DbInfo;

        public SelectExistingTableControlWPF()
        {
            InitializeComponent();
            comboBoxUseExisting.SelectionChanged += comboBoxUseExisting_SelectedIndexChanged;
            checkBoxTruncateTable.Click += (s, e) => TruncateTableCheckChanged?.Invoke(this, EventArgs.Empty);
            bitmapButtonView.Content = new SelmerelDynamicImage
            {
                Source = IconManager.GetImage(Localization.Localizable.Images.PreviewDataField16)
            };
        }

        public List<DataModelEntityType> FilteredEntityTypes { get; set; }

        public List<DataModelEntityType> AllowedEntityType { get; set; }

        public void SetLabelContent(string content)
        {
            labelInfo.Content = content;
        }

        public void SetLabelVisibility(bool visible)
        {
            labelInfo.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void comboBoxUseExisting_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram || comboBoxUseExisting.SelectedIndex < 0)
            {
                return;
            }

            _DbInfo.TableInfo = comboBoxUseExisting.SelectedItem as TableInfo;
            TableInfoChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Selects the stored table by its schema-qualified name, falling back to the bare name.
        /// </summary>
        private void RefreshView()
        {
            if (_DbInfo?.TableInfo == null)
            {
                return;
            }

            _ChangeByProgram = true;
            if (!comboBoxUseExisting.SelectTable(_DbInfo.TableInfo.SchemaTableName ?? string.Empty))
            {
                comboBoxUseExisting.SelectTable(_DbInfo.TableInfo.Name ?? string.Empty);
            }
            _ChangeByProgram = false;
        }

        private void bitmapButtonView_Click(object sender, EventArgs e)
        {
            JaldaLinContext.Client.DataViewer.ShowTableData(DbInfo, TableInfo);
        }

        [Browsable(false)]
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                _DbInfo = value;
                comboBoxUseExisting.DbInfo = value;
                _ChangeByProgram = true;
                comboBoxUseExisting.FillTableNames(TableObjectTypes, FilteredEntityTypes, AllowedEntityType);
                _ChangeByProgram = false;
                RefreshView();
            }
        }

        public TableObjectTypes TableObjectTypes { get; set; }

        public TableInfo TableInfo
        {
            get { return _DbInfo.TableInfo; }
            set { _DbInfo.TableInfo = value; }
        }

        public event EventHandler<EventArgs> TableInfoChanged;

        public event EventHandler<EventArgs> TruncateTableCheckChanged;

        public string PickTableText
        {
            get { return labelPickTable.Content as string; }
            set { labelPickTable.Content = value; }
        }

        public string CreateReplaceTableText
        {
            get { return String.Empty; }
            set { }
        }

        public bool TruncateCheckBoxIsVisible
        {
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

        public void FinalizeTableName()
        {
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            checkBoxTruncateTable.Content = Localization.Localizable.Controls.WizardPageDataflowPickTableDbWriter_checkBoxTruncateTable_Text;
        }
    }
}
