/*
 * A WPF panel that edits one data-export workflow step: the user picks whether rows come from a
 * database table, a delimited file or an Excel file, and whether they go to a database or to a
 * delimited or Excel output location. RefreshView copies the job's current settings into the
 * controls while the `_Suspended` flag makes the change handlers ignore those writes. After that,
 * user edits flow back the other way: file-path and table-info handlers write single job
 * properties, radio-button clicks change the source or destination type and clear the other
 * choices, and HandleEnableDisable then enables only the controls for the chosen types. The two
 * connection buttons open a connection dialog and store the chosen database info on the job and as
 * a shared default.
 */
using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for StartExportJobWPF.xaml
    /// </summary>
    public partial class StartExportJobWPF : FlowActionControlBaseWPF
    {
        /// <summary>
        /// Sets the file-type filters for each path box and attaches all handlers at once, so the
        /// panel works even before its first Loaded event.
        /// </summary>
        public StartExportJobWPF()
        {
            InitializeComponent();
            fileTextBoxAndButtonDelimitedSource.FileTypes = new FileType[] { FileType.Delimited, FileType.All };
            fileTextBoxAndButtonExcelSource.FileTypes = new FileType[] { FileType.Xlsx, FileType.Excel };
            fileTextBoxAndButtonDelimitedDest.FileTypes = new FileType[] { FileType.All };
            fileTextBoxAndButtonExcelDest.FileTypes = new FileType[] { FileType.All };
          
            SubscribeEvents();
            // The Loaded handler first runs the detach routine and then attaches again. Without
            // the detach, the handlers added in the constructor would be added a second time on
            // the first Loaded, and each change would be written to the job twice. Removing a
            // delegate that is not attached does nothing, so this order is harmless on every load.
            Loaded += (s, e) => { StartExportJobWPF_Unloaded(s, e); SubscribeEvents(); };
        }

        /// <summary>
        /// Every handler below goes through this single place. Any new control handler must also be
        /// removed in StartExportJobWPF_Unloaded so the two lists stay paired.
        /// </summary>
        private void SubscribeEvents()
        {
            fileTextBoxAndButtonDelimitedSource.FilePathChanged += fileTextBoxAndButtonDelimitedSource_FilePathChanged;
            fileTextBoxAndButtonExcelSource.FilePathChanged += fileTextBoxAndButtonExcelSource_FilePathChanged;
            fileTextBoxAndButtonExcelDest.FilePathChanged += fileTextBoxAndButtonExcelDest_FilePathChanged;
            fileTextBoxAndButtonDelimitedDest.FilePathChanged += fileTextBoxAndButtonDelimitedDest_FilePathChanged;
            tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
            radioButtonDatabaseSource.Click += radioButtonDatabaseSource_CheckedChanged;
            radioButtonDbDestination.Click += radioButtonDbDestination_CheckedChanged;
            radioButtonDelimitedSource.Click += radioButtonDelimitedSource_CheckedChanged;
            radioButtonDelimitedDest.Click += radioButtonDelimitedDest_CheckedChanged;
            radioButtonExcelSource.Click += radioButtonExcelSource_CheckedChanged;
            radioButtonExcelDest.Click += radioButtonExcelDest_CheckedChanged;
            buttonDbInfoSource.Click += buttonDbInfoSource_Click;
            buttonDbDest.Click += buttonDbDest_Click;
            // The Unloaded handler detaches everything attached here, so the job is no longer
            // written to once the panel leaves the tree. Loaded attaches them again.
            Unloaded += StartExportJobWPF_Unloaded;
        }

        /// <summary>
        /// Also removes itself from Unloaded, so a later Loaded followed by SubscribeEvents leaves
        /// exactly one copy of each handler, this one included.
        /// </summary>
        private void StartExportJobWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            fileTextBoxAndButtonDelimitedSource.FilePathChanged -= fileTextBoxAndButtonDelimitedSource_FilePathChanged;
            fileTextBoxAndButtonExcelSource.FilePathChanged -= fileTextBoxAndButtonExcelSource_FilePathChanged;
            fileTextBoxAndButtonExcelDest.FilePathChanged -= fileTextBoxAndButtonExcelDest_FilePathChanged;
            fileTextBoxAndButtonDelimitedDest.FilePathChanged -= fileTextBoxAndButtonDelimitedDest_FilePathChanged;
            tableInfoControl.TableInfoChanged -= tableInfoControl_TableInfoChanged;
            radioButtonDatabaseSource.Click -= radioButtonDatabaseSource_CheckedChanged;
            radioButtonDelimitedSource.Click -= radioButtonDelimitedSource_CheckedChanged;
            radioButtonExcelSource.Click -= radioButtonExcelSource_CheckedChanged;
            radioButtonDbDestination.Click -= radioButtonDbDestination_CheckedChanged;
            radioButtonDelimitedDest.Click -= radioButtonDelimitedDest_CheckedChanged;
            radioButtonExcelDest.Click -= radioButtonExcelDest_CheckedChanged;
            buttonDbInfoSource.Click -= buttonDbInfoSource_Click;
            buttonDbDest.Click -= buttonDbDest_Click;
            Unloaded -= StartExportJobWPF_Unloaded;
        }

        /// <summary>
        /// Gets/sets Data Export Job object.
        /// </summary>
        protected WorkflowItemDataDataDump JobAction
        {
            // Uses `as`, so this is null when Action holds some other workflow item type. Every
            // member below dereferences it without a check, so this panel must only be given an
            // export job.
            get { return Action as WorkflowItemDataDataDump; }
            set { Action = value; }
        }
        /// <summary>
        /// Pushes the job's settings into the controls. The flag is raised first so that any change
        /// events set off by these assignments return early and do not write the same values, or
        /// partly filled ones, back into the job.
        /// </summary>
        protected override void RefreshView()
        {
            _Suspended = true;

            // Only the control that belongs to the current source type is filled. The path boxes
            // for other types keep whatever text they already had.
            switch (JobAction.SourceType)
            {
                case ExportFormatType.DatabaseTable:
                    labelDetailsSource.Content = JobAction.DbInfo.ToString();

                    // The table picker gets a data source only when the stored connection passes
                    // this check. Otherwise it keeps its previous instance and table.
                    if (JobAction.DbInfo.IsValid(false))
                    {
                        tableInfoControl.CurrentInstance = 
                            new DataSource(JobAction.DbInfo);
                        tableInfoControl.TableInfo = JobAction.SourceTableInfo;
                        tableInfoControl.BorderThickness = new Thickness(0);
                    }

                    break;

                case ExportFormatType.DelimitedFile:
                    fileTextBoxAndButtonDelimitedSource.FilePath =
                        JobAction.SourceFile;
                    break;

                case ExportFormatType.ExcelFile:
                    fileTextBoxAndButtonExcelSource.FilePath
                        = JobAction.SourceFile;
                    break;
            }

            // The destination follows the same pattern, but a database destination has no table
            // picker here and only its connection text is shown.
            switch (JobAction.DestinationType)
            {
                case ExportFormatType.DatabaseTable:
                    labelDetailsDest.Content = JobAction.DestinationDbInfo.ToString();
                    break;

                case ExportFormatType.DelimitedFile:
                    fileTextBoxAndButtonDelimitedDest.FilePath
                        = JobAction.DestinationDirectory;
                    break;

                case ExportFormatType.ExcelFile:
                    fileTextBoxAndButtonExcelDest.FilePath
                        = JobAction.DestinationDirectory;
                    break;
            }

            // Each radio button is checked only when it matches the stored type, so at most one
            // per group ends up checked. The handlers listen to Click, not Checked, so these
            // assignments do not run the choice handlers.
            radioButtonDatabaseSource.IsChecked = 
                JobAction.SourceType == ExportFormatType.DatabaseTable;

            radioButtonDelimitedSource.IsChecked =
                JobAction.SourceType == ExportFormatType.DelimitedFile;

            radioButtonExcelSource.IsChecked =
                JobAction.SourceType == ExportFormatType.ExcelFile;

            radioButtonDbDestination.IsChecked =
                JobAction.DestinationType == ExportFormatType.DatabaseTable;

            radioButtonDelimitedDest.IsChecked =
                JobAction.DestinationType == ExportFormatType.DelimitedFile;

            radioButtonExcelDest.IsChecked =
                JobAction.DestinationType == ExportFormatType.ExcelFile;
            // Runs while still suspended, so enabling and disabling controls cannot feed back into
            // the job.
            HandleEnableDisable();

            _Suspended = false;
        }

        #region Private Methods

        /// <summary>
        /// Enables each input only for the type that uses it and shows the connection text only for
        /// a database side. For example, with SourceType DelimitedFile and DestinationType
        /// DatabaseTable, only the delimited source box, the destination button and the destination
        /// label's connection text are active. The table picker, the source button, the Excel boxes
        /// and the delimited destination box are disabled, and the source label shows "...".
        /// </summary>
        private void HandleEnableDisable()
        {
            tableInfoControl.IsEnabled =
                buttonDbInfoSource.IsEnabled =
                JobAction.SourceType == ExportFormatType.DatabaseTable;

            labelDetailsSource.Content = JobAction.SourceType == ExportFormatType.DatabaseTable ? JobAction.DbInfo.ToString() : "...";

            fileTextBoxAndButtonDelimitedSource.IsEnabled =
                JobAction.SourceType == ExportFormatType.DelimitedFile;

            fileTextBoxAndButtonDelimitedDest.IsEnabled =
                JobAction.DestinationType == ExportFormatType.DelimitedFile;

            fileTextBoxAndButtonExcelDest.IsEnabled =
                JobAction.DestinationType == ExportFormatType.ExcelFile;

            fileTextBoxAndButtonExcelSource.IsEnabled =
                JobAction.SourceType == ExportFormatType.ExcelFile;

            labelDetailsDest.Content = JobAction.DestinationType == ExportFormatType.DatabaseTable ? JobAction.DestinationDbInfo.ToString() : "...";
            
            buttonDbDest.IsEnabled = JobAction.DestinationType == ExportFormatType.DatabaseTable;
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// This and the four path handlers below are the only places that copy a single edited
        /// value into the job. Each does nothing while RefreshView is filling the controls.
        /// </summary>
        private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.SourceTableInfo = tableInfoControl.TableInfo;
        }

        private void fileTextBoxAndButtonDelimitedSource_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            // Both source path boxes write the same SourceFile property, so whichever box changed
            // last decides the value.
            JobAction.SourceFile =
                fileTextBoxAndButtonDelimitedSource.FilePath;
        }

        private void fileTextBoxAndButtonExcelSource_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.SourceFile =
                fileTextBoxAndButtonExcelSource.FilePath;
        }

        private void fileTextBoxAndButtonExcelDest_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            // Both destination path boxes share DestinationDirectory the same way the source boxes
            // share SourceFile.
            JobAction.DestinationDirectory =
                fileTextBoxAndButtonExcelDest.FilePath;
        }

        private void fileTextBoxAndButtonDelimitedDest_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            JobAction.DestinationDirectory =
                fileTextBoxAndButtonDelimitedDest.FilePath;
        }

        /// <summary>
        /// All three source radio buttons run the same two steps. The type is set first, because
        /// HandleEnableDisable reads the updated SourceType to decide what to enable.
        /// </summary>
        private void radioButtonDatabaseSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            HandleSourceChoiceChanged();
            HandleEnableDisable();
        }

        /// <summary>
        /// The three checks are independent ifs, not else-ifs. If more than one button were
        /// checked, the last matching branch, Excel, would set the type. Each branch clears the
        /// path boxes of the other file types. Each branch also detaches the table picker from its
        /// connection, database included, so after any source click the picker shows no connection
        /// until one is chosen again. The job's DbInfo is not cleared here.
        /// </summary>
        private void HandleSourceChoiceChanged()
        {
            if (radioButtonDatabaseSource.IsChecked == true)
            {
                JobAction.SourceType = ExportFormatType.DatabaseTable;
                fileTextBoxAndButtonDelimitedSource.FilePath =
                fileTextBoxAndButtonExcelSource.FilePath = null;
                tableInfoControl.CurrentInstance = null;
                tableInfoControl.BorderThickness = new Thickness(0, 0, 0, 0);
            }

            if (radioButtonDelimitedSource.IsChecked == true)
            {
                JobAction.SourceType = ExportFormatType.DelimitedFile;
                fileTextBoxAndButtonExcelSource.FilePath = null;
                tableInfoControl.CurrentInstance = null;
                tableInfoControl.BorderThickness = new Thickness(0, 0, 0, 0);
            }

            if (radioButtonExcelSource.IsChecked == true)
            {
                JobAction.SourceType = ExportFormatType.ExcelFile;
                fileTextBoxAndButtonDelimitedSource.FilePath = null;
                tableInfoControl.CurrentInstance = null;
                tableInfoControl.BorderThickness = new Thickness(0, 0, 0, 0);
            }
        }
        /// <summary>
        /// Mirrors the source logic for the destination: it sets DestinationType and clears the
        /// path boxes of the file types not chosen. There is no table picker to reset on this side.
        /// </summary>
        private void HandleDestChoiceChanged()
        {
            if (radioButtonDbDestination.IsChecked == true)
            {
                JobAction.DestinationType = ExportFormatType.DatabaseTable;
                fileTextBoxAndButtonExcelDest.FilePath =
                fileTextBoxAndButtonDelimitedDest.FilePath = null;
            }

            if (radioButtonDelimitedDest.IsChecked == true)
            {
                JobAction.DestinationType = ExportFormatType.DelimitedFile;
                fileTextBoxAndButtonExcelDest.FilePath = null;
            }

            if (radioButtonExcelDest.IsChecked == true)
            {
                JobAction.DestinationType = ExportFormatType.ExcelFile;
                fileTextBoxAndButtonDelimitedDest.FilePath = null;
            }
        }

        /// <summary>
        /// Same sequence as the database source handler. Any of the three source buttons rebuilds
        /// the whole source state from the current radio states.
        /// </summary>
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
        /// <summary>
        /// The destination handlers run the destination update and then the shared enable/disable
        /// pass, in the same order as the source handlers.
        /// </summary>
        private void radioButtonDbDestination_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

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
        /// These button handlers do not check `_Suspended`, because RefreshView never raises a
        /// button Click.
        /// </summary>
        private void buttonDbInfoSource_Click(object sender, EventArgs e)
        {
            FormConnectionCollWPF formConnectionColl = new FormConnectionCollWPF();
            formConnectionColl.DataProviderTypeFilter = Selmerel.Core.Common.GetFilterForSupportedProviders();
            formConnectionColl.MruTag = Selmerel.BaseControls.Common.DefaultManager.ConnectionMru;
            formConnectionColl.LoadRecentItems();
            formConnectionColl.AskForDatabaseName = true;
            formConnectionColl.CheckForDatabaseWhenTesting = true;
            formConnectionColl.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DataSource dataSource = null;

            // The dialog starts from the job's own connection if it has one. Otherwise it starts
            // from the default stored under "ExportJob", and as a last resort from an empty
            // DataSource, so CurrentInstance is never null.
            if (JobAction.DbInfo == null)
            {
                DatabaseInfo dbInfo = Selmerel.BaseControls.Common.DefaultManager.GetDefaultDbInfo("ExportJob");
                if (dbInfo != null)
                {
                    dataSource = new DataSource(dbInfo);
                }
            }
            else
            {
                dataSource = new DataSource(JobAction.DbInfo);
            }
            if (dataSource == null)
            {
                dataSource = new DataSource();
            }

            formConnectionColl.CurrentInstance = dataSource;

            formConnectionColl.ShowDialog();

            // Any result other than true, including a closed window, leaves the job, the stored
            // default and the labels unchanged.
            if (formConnectionColl.DialogResult != true)
            {
                return;
            }

            JobAction.DbInfo = formConnectionColl.CurrentInstance.DatabaseInfo;
            // Saves the choice under the same "ExportJob" key that the destination button reads. A
            // connection picked on one side therefore becomes the starting point for the other
            // side when that side has none yet.
            Selmerel.BaseControls.Common.DefaultManager.SetDefaultDbInfo("ExportJob", formConnectionColl.CurrentInstance.DatabaseInfo);
            labelDetailsSource.Content = JobAction.DbInfo.ToString();
            // A new data source is built from the stored info so the table picker can list tables
            // from the newly chosen connection. The previously picked SourceTableInfo stays on the
            // job until the picker raises TableInfoChanged.
            tableInfoControl.CurrentInstance = new DataSource(JobAction.DbInfo);
            tableInfoControl.BorderThickness = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Works like the source connection button, except that the dialog also shows the schema
        /// and the result only updates the destination connection and its label.
        /// </summary>
        private void buttonDbDest_Click(object sender, EventArgs e)
        {
            var formConnectionColl = new FormConnectionCollWPF
            {
                DataProviderTypeFilter = Selmerel.Core.Common.GetFilterForSupportedProviders(),
                MruTag = Selmerel.BaseControls.Common.DefaultManager.ConnectionMru
            };
            formConnectionColl.LoadRecentItems();
            formConnectionColl.AskForDatabaseName = true;
            formConnectionColl.CheckForDatabaseWhenTesting = true;
            formConnectionColl.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            formConnectionColl.ShowSchema = true;
            DataSource dataSource = null;

            // Uses the same fallback chain as the source button: the job's destination connection,
            // then the shared "ExportJob" default, then an empty DataSource.
            if (JobAction.DestinationDbInfo == null)
            {
                DatabaseInfo dbInfo = Selmerel.BaseControls.Common.DefaultManager.GetDefaultDbInfo("ExportJob");
                if (dbInfo != null)
                {
                    dataSource = new DataSource(dbInfo);
                }
            }
            else
            {
                dataSource = new DataSource(JobAction.DestinationDbInfo);
            }
            if (dataSource == null)
            {
                dataSource = new DataSource();
            }

            formConnectionColl.CurrentInstance = dataSource;

            formConnectionColl.ShowDialog();

            if (formConnectionColl.DialogResult != true)
            {
                return;
            }

            JobAction.DestinationDbInfo = formConnectionColl.CurrentInstance.DatabaseInfo;
            // Overwrites the same shared default as the source button, so whichever side the user
            // confirmed last seeds the next empty dialog.
            Selmerel.BaseControls.Common.DefaultManager.SetDefaultDbInfo("ExportJob", formConnectionColl.CurrentInstance.DatabaseInfo);
            labelDetailsDest.Content = JobAction.DestinationDbInfo.ToString();
        }

        #endregion

        /// <summary>
        /// Runs the base localization first, then sets every header, caption and path-box label on
        /// this panel.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxSource.Header = Localizable.Controls.StartExportJob_groupBoxSource_Text;
            buttonDbInfoSource.Content = Localizable.Controls.StartExportJob_buttonDbInfoSource_Text;
            tableInfoControl.CreateReplaceTableText = Localizable.Controls.StartExportJob_tableInfoControl_CreateReplaceTableText;
            
            // Each path box gets its own directory tag, so the source and destination boxes can
            // each remember a separate default folder if the box control uses the tag that way.
            fileTextBoxAndButtonDelimitedSource.DirectoryDefaultTag = Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedSource_DirectoryDefaultTag;
            fileTextBoxAndButtonDelimitedSource.FilePathLabelText = Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedSource_FilePathLabelText;
            
            fileTextBoxAndButtonExcelSource.DirectoryDefaultTag = Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelSource_DirectoryDefaultTag;
            fileTextBoxAndButtonExcelSource.FilePathLabelText = Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelSource_FilePathLabelText;
            
            radioButtonExcelSource.Content = Localizable.Controls.StartExportJob_radioButtonExcelSource_Text;
            radioButtonDelimitedSource.Content = Localizable.Controls.StartExportJob_radioButtonDelimitedSource_Text;
            radioButtonDatabaseSource.Content = Localizable.Controls.StartExportJob_radioButtonDatabaseSource_Text;
            groupBoxDestination.Header = Localizable.Controls.StartExportJob_groupBoxDestination_Text;
            buttonDbDest.Content = Localizable.Controls.StartExportJob_buttonDbDest_Text;
            
            fileTextBoxAndButtonDelimitedDest.DirectoryDefaultTag = Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedDest_DirectoryDefaultTag;
            fileTextBoxAndButtonDelimitedDest.FilePathLabelText = Localizable.Controls.StartExportJob_fileTextBoxAndButtonDelimitedDest_FilePathLabelText;
            fileTextBoxAndButtonExcelDest.DirectoryDefaultTag = Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelDest_DirectoryDefaultTag;
            fileTextBoxAndButtonExcelDest.FilePathLabelText = Localizable.Controls.StartExportJob_fileTextBoxAndButtonExcelDest_FilePathLabelText;
            radioButtonExcelDest.Content = Localizable.Controls.StartExportJob_radioButtonExcelDest_Text;
            radioButtonDelimitedDest.Content = Localizable.Controls.StartExportJob_radioButtonDelimitedDest_Text;
            radioButtonDbDestination.Content = Localizable.Controls.StartExportJob_radioButtonDbDestination_Text;
        }
    }
}
