/*
 * Offers a single editable combo for choosing or typing a table to create or replace. The choice
 * is written into a shared DatabaseInfo's TableInfo and announced through TableInfoChanged.
 * Setting DbInfo fills the list and calls RefreshView, which shows the stored table while
 * _ChangeByProgram mutes the handlers. Typed text fills a new TableInfo and a selection adopts a
 * listed one. The truncate and pick-text members only store or return values and have no effect on
 * the display.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Button = System.Windows.Controls.Button;

namespace Selmerel.WindowsControls.Database_Connection.Table_Controls
{
    using ITableInfoControl = Selmerel.UserInterface.ITableInfoControl;

    /// <summary>
    /// Interaction logic for CreateOrReplaceControlWPF.xaml
    /// </summary>
    public partial class CreateOrReplaceControlWPF : BaseUserControlWPF, ITableInfoControl, IConnectionControl
    {
        private bool _ChangeByProgram;
        private DatabaseInfo _DbInfo;

        public CreateOrReplaceControlWPF()
        {
            InitializeComponent();
            AddDelegates();

            bitmapButtonView.Content = new SelmerelDynamicImage
            {
                Source = IconManager.GetImage(Localization.Localizable.Images.PreviewDataField16)
            };
        }

        private void AddDelegates()
        {
            comboBoxCreateOrReplace.SelectionChanged += comboBoxCreateOrReplace_SelectedIndexChanged;
            comboBoxCreateOrReplace.TextChanged += comboBoxCreateOrReplace_TextChanged;
        }

        /// <summary>
        /// Runs on every text change. It acts only when nothing is selected and DbInfo is in create
        /// mode; DbInfo must be set.
        /// </summary>
        private void comboBoxCreateOrReplace_TextChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
            {
                return;
            }

            if (comboBoxCreateOrReplace.SelectedIndex < 0 && _DbInfo.CreateNewTable)
            {
                // A new TableInfo is used when the current one is null or comes from the list, so
                // typing never renames a listed table object.
                if (_DbInfo.TableInfo == null || comboBoxCreateOrReplace.Items.Contains(_DbInfo.TableInfo))
                {
                    _DbInfo.TableInfo = new TableInfo();
                }
                PopulateTableInfoWithFullTableName(comboBoxCreateOrReplace.Text);
                RaiseTableInfoChangedEvent();
            }
        }

        /// <summary>
        /// Splits at the first dot, so "sales.Orders" gives Schema "sales" and Name "Orders".
        /// Without a dot the schema is always empty; DbInfo.Schema is not used here.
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
                _DbInfo.TableInfo.Schema = String.Empty;
                _DbInfo.TableInfo.Name = fullTableName;
            }
        }

        /// <summary>
        /// Adopts the selected TableInfo and raises TableInfoChanged; CreateNewTable is left as it
        /// is.
        /// </summary>
        private void comboBoxCreateOrReplace_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ChangeByProgram)
            {
                return;
            }

            if (comboBoxCreateOrReplace.SelectedIndex >= 0)
            {
                var tableInfo = comboBoxCreateOrReplace.SelectedItem as TableInfo;
                _DbInfo.TableInfo = tableInfo;

                RaiseTableInfoChangedEvent();
            }
        }

        /// <summary>
        /// Selects the stored table when it is in the list and otherwise shows its full name as
        /// text, with the change handlers suppressed. Needs DbInfo to be non-null; a null
        /// TableInfo shows empty text.
        /// </summary>
        public void RefreshView()
        {
            _ChangeByProgram = true;
            comboBoxCreateOrReplace.SelectedItem = _DbInfo.TableInfo;

            if (comboBoxCreateOrReplace.SelectedItem == null)
            {
                comboBoxCreateOrReplace.Text = _DbInfo.TableInfo?.FullName ?? String.Empty;
            }

            _ChangeByProgram = false;
        }

        private void RaiseTableInfoChangedEvent()
        {
            TableInfoChanged?.Invoke(this, EventArgs.Empty);
        }

        private void bitmapButtonView_Click(object sender, EventArgs e)
        {
            JaldaLinContext.Client.DataViewer.ShowTableData(DbInfo, TableInfo);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelCreateOrReplace.Content = Localization.Localizable.Controls.CreateOrReplaceControl_labelCreateOrReplace_Text;
        }

        /// <summary>
        /// There is no same-instance check, so every set refills the list and refreshes the view.
        /// FillTableNames uses TableObjectTypes, which should therefore be set before DbInfo.
        /// </summary>
        [Browsable(false)]
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                _DbInfo = value;
                comboBoxCreateOrReplace.DbInfo = value;
                comboBoxCreateOrReplace.FillTableNames(TableObjectTypes);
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

        /// <summary>
        /// There is no pick-existing option here, so the text is always empty and assignments are
        /// dropped.
        /// </summary>
        public string PickTableText
        {
            get { return String.Empty; }
            set { }
        }

        public string CreateReplaceTableText
        {
            get { return labelCreateOrReplace.Content as string; }
            set { labelCreateOrReplace.Content = value; }
        }

        /// <summary>
        /// These auto-properties only store values; this control has no truncate checkbox.
        /// </summary>
        public bool TruncateCheckBoxIsVisible { get; set; }

        public bool TruncateCheckBoxIsChecked { get; set; }

        public bool TruncateCheckBoxIsEnabled { get; set; }

        public void FinalizeTableName()
        {

        }
    }
}
