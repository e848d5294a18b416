/*
 * Lets the user pick a table and a set of its columns for a CDC data event item, and writes those
 * choices back to the item behind Action. RefreshView copies the item's connection and table into
 * the table picker, then rebuilds the grid, with _ModifiedByRefresh set so that change events
 * raised while the controls fill do not write back. BuildGrid recreates one combo-box column whose
 * choices come from the table schema through GetFields, and FillGrid adds one row per stored
 * column name. Cell edits, row removals and a table change each rebuild CdcColumnNames from the
 * grid rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Control UI for editing an Selmerel Data event control.
    /// </summary>
    public class DbTableCdcEditor : BaseDataFlowItemEditorControl
    {
        #region Constructors

        public DbTableCdcEditor()
        {
            
            InitializeComponent();

            tableInfoControlCdc.TableControlUsage = TableControlUsage.CdcTableInButton;

            tableInfoControlCdc.TableInfoChanged += tableInfoControlCdc_TableInfoChanged;

            dataGridViewCdcColumns.CellValueChanged += dataGridViewCdcColumns_CellValueChanged;
            // A row removal, such as a deleted row, rewrites the stored list so it matches what
            // the grid still shows. The flag check skips removals caused by the Rows.Clear calls
            // during a refresh.
            dataGridViewCdcColumns.RowsRemoved += (sender, e) => { if (!_ModifiedByRefresh) FillCdcColumnValues(); };
        }

        #endregion

        #region Control Properties

        private DataflowItemDataEventDbTableCdc CurrentInstance
        {
            get { return (DataflowItemDataEventDbTableCdc)Action; }
        }

        protected override void RefreshView()
        {
            // The flag is set before any control is touched, so handlers wired in the constructor
            // ignore the values being loaded here.
            _ModifiedByRefresh = true;

            tableInfoControlCdc.CurrentInstance = new DataSource(CurrentInstance.DbInfo);
            tableInfoControlCdc.TableInfo = CurrentInstance.DataTableInfo;
            tableInfoControlCdc.RefreshView();
            
            // The column and its combo choices must exist before FillGrid adds rows that hold
            // values.
            BuildGrid();

            FillGrid();

            _ModifiedByRefresh = false;
        }

        #endregion

        #region Property Modifiers

        /// <summary>
        /// The stored list is rebuilt in full from the grid each time. The new-row placeholder and
        /// empty cells are skipped, and duplicates are kept as entered. For example, rows "Id", an
        /// empty cell and the new row give ["Id"].
        /// </summary>
        private void FillCdcColumnValues()
        {
            CurrentInstance.CdcColumnNames.Clear();
            foreach (DataGridViewRow drv in dataGridViewCdcColumns.Rows)
            {
                if (drv.IsNewRow)
                {
                    continue;
                }

                if (drv.Cells[0].Value != null)
                {
                    CurrentInstance.CdcColumnNames.Add(drv.Cells[0].Value.ToString());
                }
            }
        }

        

        private void BuildGrid()
        {
            dataGridViewCdcColumns.Rows.Clear();
            dataGridViewCdcColumns.Columns.Clear();

            // Add CDC Columns column
            var colCdcColNames = new DataGridViewComboBoxColumn();
            // The formatted column is taken from SetColumnFormatting's return value and cast back,
            // with _CdcColNames passed as its text.
            colCdcColNames = (DataGridViewComboBoxColumn)SetColumnFormatting(colCdcColNames, _CdcColNames,
                                                                             typeof(string), 0);

            colCdcColNames.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Each cell offers only the columns of the currently chosen table.
            colCdcColNames.DataSource = GetFields();
            dataGridViewCdcColumns.Columns.Add(colCdcColNames);
        }

        /// <summary>
        /// Returns an empty list when the item has no connection or table, or when the provider
        /// returns no schema. Otherwise it returns every column name in schema order.
        /// </summary>
        private List<string> GetFields()
        {
            List<string> columns = new List<string>();

            if (CurrentInstance.DbInfo == null || CurrentInstance.DataTableInfo == null)
            {
                return columns;
            }

            var table = CurrentInstance.DbInfo.GetProvider().GetTableSchema(CurrentInstance.DataTableInfo, CurrentInstance.DbInfo);

            if (table != null)
            {
                foreach (IColumn column in table.Columns)
                {
                    columns.Add(column.Name);
                }
            }

            return columns;
        }

        private void FillGrid()
        {
            dataGridViewCdcColumns.Rows.Clear();

            foreach (var item in CurrentInstance.CdcColumnNames)
            {
                dataGridViewCdcColumns.Rows.Add(new object[] {item});
            }
        }
        #endregion

        #region Event Handlers

        private void dataGridViewCdcColumns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if(_ModifiedByRefresh)
            {
                return;
            }

            FillCdcColumnValues();
        }

        /// <summary>
        /// A new table is stored, and then the column choices are rebuilt. BuildGrid clears all
        /// rows, so the following FillCdcColumnValues leaves CdcColumnNames empty: picking a table
        /// discards any earlier column picks.
        /// </summary>
        void tableInfoControlCdc_TableInfoChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.DataTableInfo = tableInfoControlCdc.TableInfo;

            BuildGrid();
            FillCdcColumnValues();
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            groupBox1 = new GroupBox();
            dataGridViewCdcColumns = new SelmerelDataGridView();
            label1 = new Label();
            tableInfoControlCdc = new TableInfoControl();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataGridViewCdcColumns)).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.SystemColors.Window;
            groupBox1.Controls.Add(dataGridViewCdcColumns);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(tableInfoControlCdc);
            groupBox1.Dock = DockStyle.Top;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Margin = new Padding(4);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(4);
            groupBox1.Size = new System.Drawing.Size(876, 247);
            groupBox1.TabIndex = 5;
            groupBox1.TabStop = false;
            groupBox1.Text = "Data Table Information";
            // 
            // dataGridViewCdcColumns
            // 
            dataGridViewCdcColumns.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCdcColumns.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewCdcColumns.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewCdcColumns.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dataGridViewCdcColumns.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewCdcColumns.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            dataGridViewCdcColumns.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewCdcColumns.DisplayDeleteCommand = true;
            dataGridViewCdcColumns.DisplayNullValues = false;
            dataGridViewCdcColumns.DisplayRowNumbers = false;
            dataGridViewCdcColumns.Dock = DockStyle.Fill;
            dataGridViewCdcColumns.GridColor = System.Drawing.Color.LightGray;
            dataGridViewCdcColumns.Location = new System.Drawing.Point(4, 102);
            dataGridViewCdcColumns.Margin = new Padding(4);
            dataGridViewCdcColumns.MRUTag = null;
            dataGridViewCdcColumns.Name = "dataGridViewCdcColumns";
            dataGridViewCdcColumns.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            dataGridViewCdcColumns.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dataGridViewCdcColumns.RowHeadersWidth = 38;
            dataGridViewCdcColumns.ShowCellToolTips = false;
            dataGridViewCdcColumns.Size = new System.Drawing.Size(868, 141);
            dataGridViewCdcColumns.TabIndex = 14;
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Dock = DockStyle.Top;
            label1.Location = new System.Drawing.Point(4, 81);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(868, 21);
            label1.TabIndex = 15;
            label1.Text = "Please pick the CDC columns:";
            // 
            // tableInfoControlCdc
            // 
            tableInfoControlCdc.AllowSkinning = true;
            tableInfoControlCdc.ApplyControlFormatting = false;
            tableInfoControlCdc.BackColor = System.Drawing.SystemColors.Window;
            tableInfoControlCdc.CreateReplaceTableText = null;
            tableInfoControlCdc.CurrentTableName = null;
            tableInfoControlCdc.Dock = DockStyle.Top;
            tableInfoControlCdc.Location = new System.Drawing.Point(4, 19);
            tableInfoControlCdc.Margin = new Padding(5);
            tableInfoControlCdc.Name = "tableInfoControlCdc";
            tableInfoControlCdc.PickTableText = null;
            tableInfoControlCdc.Size = new System.Drawing.Size(868, 62);
            tableInfoControlCdc.TabIndex = 13;
            tableInfoControlCdc.TableControlUsage = TableControlUsage.CdcTableInButton;
            tableInfoControlCdc.TableObjectTypes = TableObjectTypes.Table;
            // 
            // DbTableCdcEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            Controls.Add(groupBox1);
            Margin = new Padding(5);
            Name = "DbTableCdcEditor";
            Size = new System.Drawing.Size(876, 580);
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dataGridViewCdcColumns)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The designer's English texts are replaced with localized strings after the base class
        /// has localized its own.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox1.Text = Localizable.Controls.DbTableCdcEditor_groupBox1_Text;
            label1.Text = Localizable.Controls.DbTableCdcEditor_label1_Text;
        }

        private SelmerelDataGridView dataGridViewCdcColumns;
        private GroupBox groupBox1;
        private Label label1;
        private TableInfoControl tableInfoControlCdc;

        /// <summary>
        /// Text passed to SetColumnFormatting for the grid's only column.
        /// </summary>
        private const string _CdcColNames = "CDC Column Names";
    }
}
