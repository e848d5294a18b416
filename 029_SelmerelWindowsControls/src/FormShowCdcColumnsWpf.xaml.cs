/*
 * Shows the change-data-capture column names of a table in a read-only grid. The constructor asks
 * the database provider for a CDC provider, checks that CDC is enabled, and reads the column
 * names. If either check fails, an error box is shown and no grid column is added. Otherwise one
 * text column bound to ColumnName is added, with one ColumnDataViewModel row per name. The grid is
 * resized to follow the body panel.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;


namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Description for FormShowCdcColumns.
    /// </summary>
    public partial class FormShowCdcColumnsWpf : OKCancelDialogFormWPF
    {
        #region Constants

        private const string Strcolumnname = "Column Name";

        #endregion

        #region Constructor

        public FormShowCdcColumnsWpf(CdcProviderOptions options)
        {
            InitializeComponent();
            // GetCdcColumns can show its error box while the form is still being built; a null
            // result leaves the grid without columns.
            InitializeDataGridView(GetCdcColumns(options));
            panelBody.SizeChanged += PanelBodyOnSizeChanged;
        }
        #endregion 

        private void PanelBodyOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A 10-unit margin is kept on each axis; for example, a 300 by 500 panel gives a 290
            // by 490 grid.
            dataGridView.Height = panelBody.ActualHeight - 10;
            dataGridView.Width = panelBody.ActualWidth - 10;
        }

        #region Local methods

        /// <summary>
        /// Returns columns of CDC enabled tables.
        /// </summary>
        /// <returns>Returns column names.</returns>
        private IEnumerable<string> GetCdcColumns(CdcProviderOptions options)
        {
            // The as-cast yields null when the created provider is missing or is not a
            // CdcProviderBase, which is handled just below.
            var providerInstance = options.DbInfo.GetProvider().CreateCdcProvider(options) as CdcProviderBase;

            if (providerInstance == null)
            {
                InfoBoxWPF.ShowError(Messages.CDCIsNotSupportedForThisDatabase.Text);
                // default here is a null sequence, which InitializeDataGridView takes as the
                // signal to add nothing.
                return default;
            }

            if (!providerInstance.IsCdcEnabled())
            {
                InfoBoxWPF.ShowError(Messages.CDCIsNotEnabledForThisTable.Text);
                return default;
            }

            return providerInstance.GetCdcTableColumnNames();
        }

        /// <summary>
        /// Initialize grid view using provided columns.
        /// </summary>
        /// <param name="columnNames">Columns to shows to the grid view.</param>
        private void InitializeDataGridView(IEnumerable<string> columnNames)
        {
            // Null means an error was already reported, so the grid is left empty.
            if (columnNames == null)
            {
                return;
            }

            // The binding path "ColumnName" must match the property name on ColumnDataViewModel,
            // or the cells stay blank.
            dataGridView.AddTextColumn(Strcolumnname, "ColumnName", true);
            
            PopulateDataGridView(columnNames);
        }

        #endregion

        #region Local methods

        private void PopulateDataGridView(IEnumerable<string> data)
        {
            var source = data
                .Select(columnName => new ColumnDataViewModel
                {
                    ColumnName = columnName
                })
                .ToList();
            // WPF does not allow ItemsSource to be set while Items still holds entries directly,
            // so they are cleared first.
            dataGridView.Items.Clear();
            dataGridView.ItemsSource = source;
        }
        #endregion


    }
}
