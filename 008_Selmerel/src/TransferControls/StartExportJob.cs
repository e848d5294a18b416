/*
 * Edits an export workflow item through the base Action property, which must be a
 * WorkflowItemDataDataDump, and lets the user pick a source and a destination: a database table, a
 * delimited file or an Excel file. RefreshView copies the item's values into the controls while
 * _Suspended is true, so the change handlers fired by those assignments return at once instead of
 * writing back. User input then goes the other way: radio handlers set SourceType or
 * DestinationType and clear the other file pickers, and every handler then calls
 * HandleEnableDisable so the enabled controls match the stored types. File, table and connection
 * edits are written straight into the item, and the two connection dialogs share one stored
 * default under the key "ExportJob".
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class StartExportJob : FlowActionControlBase
    {
        /// <summary>
        /// FilePathChanged and TableInfoChanged are hooked here, after InitializeComponent has
        /// created the controls, because the designer code only wires the Click and CheckedChanged
        /// events.
        /// </summary>
        public StartExportJob()
        {
            InitializeComponent();
            
            fileTextBoxAndButtonDelimitedDest.FilePathChanged += fileTextBoxAndButtonDelimitedDest_FilePathChanged;
            fileTextBoxAndButtonExcelDest.FilePathChanged += fileTextBoxAndButtonExcelDest_FilePathChanged;

            fileTextBoxAndButtonExcelSource.FilePathChanged += fileTextBoxAndButtonExcelSource_FilePathChanged;
            fileTextBoxAndButtonDelimitedSource.FilePathChanged += fileTextBoxAndButtonDelimitedSource_FilePathChanged;
            tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
        }

        /// <summary>
        /// The cast uses `as`, so this yields null when Action is some other type; every method
        /// below dereferences it, so Action has to be set to this type before RefreshView or any
        /// handler runs.
        /// </summary>
        protected WorkflowItemDataDataDump JobAction
        {
            get => Action as WorkflowItemDataDataDump;
            set => Action = value;
        }

        protected override void RefreshView()
        {
            // Without this flag, setting the radio buttons below would run
            // HandleSourceChoiceChanged. For example, checking radioButtonDatabaseSource would
            // null both source file paths and reset the table picker while the view is only being
            // loaded.
            _Suspended = true;

            switch (JobAction.SourceType)
            {
                case ExportFormatType.DatabaseTable:
                    labelDetailsSource.Text = JobAction.DbInfo?.ToString();
                    // The table picker gets a data source only for connection info that passes
                    // IsValid(false). The instance is set before TableInfo so that the saved table
                    // is restored against that connection.
                    if (JobAction.DbInfo != null && JobAction.DbInfo.IsValid(false))
                    {
                        tableInfoControl.CurrentInstance = new DataSource(JobAction.DbInfo);
                        tableInfoControl.TableInfo = JobAction.SourceTableInfo;
                        tableInfoControl.BorderStyle = BorderStyle.None;
                    }

                    break;

                case ExportFormatType.DelimitedFile:
                    fileTextBoxAndButtonDelimitedSource.FilePath = JobAction.SourceFile;
                    break;

                case ExportFormatType.ExcelFile:
                    fileTextBoxAndButtonExcelSource.FilePath = JobAction.SourceFile;
                    break;
            }

            // Only the picker for the current type is filled; pickers for other types keep
            // whatever text they already had.
            switch (JobAction.DestinationType)
            {
                case ExportFormatType.DatabaseTable:
                    labelDetailsDest.Text = JobAction.DestinationDbInfo.ToString();
                    break;

                case ExportFormatType.DelimitedFile:
                    fileTextBoxAndButtonDelimitedDest.FilePath = JobAction.DestinationDirectory;
                    break;

                case ExportFormatType.ExcelFile:
                    fileTextBoxAndButtonExcelDest.FilePath = JobAction.DestinationDirectory;
                    break;
            }

            // The radios are set from the stored types rather than the reverse. When SourceType is
            // one of the three values, exactly one source radio ends up checked.
            radioButtonDatabaseSource.Checked = JobAction.SourceType == ExportFormatType.DatabaseTable;
            radioButtonDelimitedSource.Checked = JobAction.SourceType == ExportFormatType.DelimitedFile;
            radioButtonExcelSource.Checked = JobAction.SourceType == ExportFormatType.ExcelFile;

            radioButtonDbDestination.Checked = JobAction.DestinationType == ExportFormatType.DatabaseTable;
            radioButtonDelimitedDest.Checked = JobAction.DestinationType == ExportFormatType.DelimitedFile;
            radioButtonExcelDest.Checked = JobAction.DestinationType == ExportFormatType.ExcelFile;

            // This still runs under suspension; it only changes Enabled and label text, so nothing
            // is written back to the item.
            HandleEnableDisable();

            _Suspended = false;
        }

        /// <summary>
        /// Every flag is derived from JobAction's types and not from radio state, so the choice
        /// handlers must store the new type before this runs.
        /// </summary>
        private void HandleEnableDisable()
        {
            // Chained assignment: the table picker and the source connection button share one
            // flag, true only for a database source.
            tableInfoControl.Enabled = buttonDbInfoSource.Enabled = JobAction.SourceType == ExportFormatType.DatabaseTable;

            // When the source is not a database, or its connection is not set yet, the label is
            // reset to "...", so a connection string from an earlier choice is not left on screen.
            labelDetailsSource.Text =
                JobAction.SourceType == ExportFormatType.DatabaseTable && JobAction.DbInfo != null
                    ? JobAction.DbInfo.ToString()
                    : @"...";

            // Each file picker is enabled only for its own type. For example, DestinationType
            // DelimitedFile enables the delimited destination picker and disables the Excel one.
            fileTextBoxAndButtonDelimitedSource.Enabled = JobAction.SourceType == ExportFormatType.DelimitedFile;
            fileTextBoxAndButtonDelimitedDest.Enabled = JobAction.DestinationType == ExportFormatType.DelimitedFile;
            fileTextBoxAndButtonExcelDest.Enabled = JobAction.DestinationType == ExportFormatType.ExcelFile;
            fileTextBoxAndButtonExcelSource.Enabled = JobAction.SourceType == ExportFormatType.ExcelFile;

            labelDetailsDest.Text =
                JobAction.DestinationType == ExportFormatType.DatabaseTable
                    ? JobAction.DestinationDbInfo.ToString()
                    : @"...";
            buttonDbDest.Enabled = JobAction.DestinationType == ExportFormatType.DatabaseTable;
        }

        /// <summary>
        /// Stores the picked table as the source table. During RefreshView it is skipped, so
        /// restoring the saved selection does not write it back.
        /// </summary>
        private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.SourceTableInfo = tableInfoControl.TableInfo;
        }

        /// <summary>
        /// Both source file pickers write the same SourceFile property, so the picker that changed
        /// last decides its value.
        /// </summary>
        private void fileTextBoxAndButtonDelimitedSource_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.SourceFile = fileTextBoxAndButtonDelimitedSource.FilePath;
        }

        private void fileTextBoxAndButtonExcelSource_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.SourceFile = fileTextBoxAndButtonExcelSource.FilePath;
        }

        /// <summary>
        /// Both destination pickers write the same DestinationDirectory; the designer sets both to
        /// directory mode.
        /// </summary>
        private void fileTextBoxAndButtonExcelDest_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.DestinationDirectory = fileTextBoxAndButtonExcelDest.FilePath;
        }

        private void fileTextBoxAndButtonDelimitedDest_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.DestinationDirectory = fileTextBoxAndButtonDelimitedDest.FilePath;
        }

        private void radioButtonDatabaseSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            // This reads all three source radios instead of using sender, so it gives the same
            // answer for whichever button raised the event.
            HandleSourceChoiceChanged();

            HandleEnableDisable();
        }

        /// <summary>
        /// Sets SourceType from the checked radio and nulls the paths of the other file types. The
        /// table picker loses its connection in every branch, including the database one, until
        /// RefreshView or the source connection button sets it again. When no radio is checked,
        /// nothing changes.
        /// </summary>
        private void HandleSourceChoiceChanged()
        {
            if (radioButtonDatabaseSource.Checked)
            {
                JobAction.SourceType = ExportFormatType.DatabaseTable;
                // Chained assignment clears both source file paths, since a database source uses
                // neither.
                fileTextBoxAndButtonDelimitedSource.FilePath = fileTextBoxAndButtonExcelSource.FilePath = null;
                tableInfoControl.CurrentInstance = null;
                tableInfoControl.BorderStyle = BorderStyle.None;
            }

            if (radioButtonDelimitedSource.Checked)
            {
                JobAction.SourceType = ExportFormatType.DelimitedFile;
                fileTextBoxAndButtonExcelSource.FilePath = null;
                tableInfoControl.CurrentInstance = null;
                tableInfoControl.BorderStyle = BorderStyle.None;
            }

            if (radioButtonExcelSource.Checked)
            {
                JobAction.SourceType = ExportFormatType.ExcelFile;
                fileTextBoxAndButtonDelimitedSource.FilePath = null;
                tableInfoControl.CurrentInstance = null;
                tableInfoControl.BorderStyle = BorderStyle.None;
            }
        }

        /// <summary>
        /// Mirrors HandleSourceChoiceChanged for the destination, which has no table picker, so
        /// only the file paths are cleared.
        /// </summary>
        private void HandleDestChoiceChanged()
        {
            if (radioButtonDbDestination.Checked)
            {
                JobAction.DestinationType = ExportFormatType.DatabaseTable;
                fileTextBoxAndButtonExcelDest.FilePath = fileTextBoxAndButtonDelimitedDest.FilePath = null;
            }

            if (radioButtonDelimitedDest.Checked)
            {
                JobAction.DestinationType = ExportFormatType.DelimitedFile;
                fileTextBoxAndButtonExcelDest.FilePath = null;
            }

            if (radioButtonExcelDest.Checked)
            {
                JobAction.DestinationType = ExportFormatType.ExcelFile;
                fileTextBoxAndButtonDelimitedDest.FilePath = null;
            }
        }

        private void radioButtonDelimitedSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            HandleSourceChoiceChanged();
            HandleEnableDisable();
        }

        private void radioButtonExcelSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            HandleSourceChoiceChanged();
            HandleEnableDisable();
        }

        private void radioButtonDbDestination_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            // Destination radios go through the same store-type-then-refresh-enabled order as the
            // source radios.
            HandleDestChoiceChanged();
            HandleEnableDisable();
        }

        private void radioButtonDelimitedDest_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            HandleDestChoiceChanged();
            HandleEnableDisable();
        }

        private void radioButtonExcelDest_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            HandleDestChoiceChanged();
            HandleEnableDisable();
        }

        /// <summary>
        /// Opens the connection dialog seeded in this order: the item's own DbInfo, then the stored
        /// "ExportJob" default, then an empty DataSource. A cancelled dialog leaves the item, the
        /// default and the view unchanged.
        /// </summary>
        private void buttonDbInfoSource_Click(object sender, EventArgs e)
        {
            var dd = new FormConnectionColl();
            dd.DataProviderTypeFilter = Common.GetFilterForSupportedProviders();

            dd.MruTag = DefaultManager.ConnectionMru;
            // MruTag is set before LoadRecentItems so the recent list is loaded for that tag.
            dd.LoadRecentItems();
            dd.AskForDatabaseName = true;
            dd.StartPosition = FormStartPosition.CenterParent;

            DataSource ds = null;
            if (JobAction.DbInfo == null)
            {
                var defaultDbInfo = DefaultManager.GetDefaultDbInfo("ExportJob");
                if (defaultDbInfo != null)
                {
                    ds = new DataSource(defaultDbInfo);
                }
            }
            else
            {
                ds = new DataSource(JobAction.DbInfo);
            }

            if (ds == null)
            {
                ds = new DataSource();
            }

            dd.CurrentInstance = ds;
            if (dd.ShowDialog(this) == DialogResult.OK)
            {
                // On OK the connection goes to the item and to the shared default, and the table
                // picker is pointed at the new connection so tables can be picked from it.
                JobAction.DbInfo = dd.CurrentInstance.DatabaseInfo;
                // The source and destination dialogs store under the same "ExportJob" key, so a
                // connection chosen in either one seeds the other whenever it has no connection of
                // its own.
                DefaultManager.SetDefaultDbInfo("ExportJob", dd.CurrentInstance.DatabaseInfo);
                labelDetailsSource.Text = JobAction.DbInfo.ToString();
                tableInfoControl.CurrentInstance = new DataSource(JobAction.DbInfo);
                tableInfoControl.BorderStyle = BorderStyle.None;
            }
        }

        /// <summary>
        /// Same seeding order and storage as the source button. The differences are that ShowSchema
        /// is on here and no table picker is updated.
        /// </summary>
        private void buttonDbDest_Click(object sender, EventArgs e)
        {
            var dd = new FormConnectionColl();
            dd.DataProviderTypeFilter = Common.GetFilterForSupportedProviders();

            dd.MruTag = DefaultManager.ConnectionMru;
            dd.LoadRecentItems();
            dd.AskForDatabaseName = true;
            dd.StartPosition = FormStartPosition.CenterParent;
            dd.ShowSchema = true;

            DataSource ds = null;
            if (JobAction.DestinationDbInfo == null)
            {
                var defaultDbInfo = DefaultManager.GetDefaultDbInfo("ExportJob");
                if (defaultDbInfo != null)
                {
                    ds = new DataSource(defaultDbInfo);
                }
            }
            else
            {
                ds = new DataSource(JobAction.DestinationDbInfo);
            }

            if (ds == null)
            {
                ds = new DataSource();
            }

            dd.CurrentInstance = ds;
            if (dd.ShowDialog(this) == DialogResult.OK)
            {
                JobAction.DestinationDbInfo = dd.CurrentInstance.DatabaseInfo;
                DefaultManager.SetDefaultDbInfo("ExportJob", dd.CurrentInstance.DatabaseInfo);
                labelDetailsDest.Text = JobAction.DestinationDbInfo.ToString();
            }
        }
    }
}
