/*
 * Base for commands that export every table of the browser's database to files of one type, which
 * the subclass chooses through FileTypes. Perform asks for a target directory and lists table
 * objects only. ExportData then queues a looping background task that does the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal abstract class DbbrowserComamndExportDatabaseBase : DbBrowserDatabaseCommands
    {
        protected abstract FileType FileTypes { get; }

        protected override void Perform()
        {
            try
            {
                var initialFolder = Selmerel.BaseControls.Common.DefaultManager.GetDefault("ExportDatabase");
                var directory = GetDirectory(Localizable.Strings.SchemaOutputFile, FileUsage.Write, initialFolder);
                // An empty or whitespace directory ends the command without exporting.
                if (string.IsNullOrWhiteSpace(directory))
                    return;
                // Only export table objects
                var tables = DbInfo.GetProvider().GetTableObjects(DbInfo, TableObjectTypes.Table);
                
                ExportData(tables, directory, FileTypes);
            }
            catch (Exception ex)
            {
                // Failures while listing tables or queuing the task are shown in an error box.
                InfoBoxWPF.ShowError(ex);
            }
        }
        
        private void ExportData(IEnumerable<TableInfo> infos, string directory, FileType fileType)
        {
            // Without a job starter, nothing is exported and no error is shown.
            if (JaldaLinContext.Client.JobStarter is null)
                return;

            var fileTargetOptions = new ExportDataTargetOptions
            {
                Directory = new FilePath(directory),
                FileType = fileType == FileType.Delimited ? OutputFileType.Csv : OutputFileType.Xlsx
            };
            var context = new ExportDataToFilesContext(DbInfo)
            {
                ExportDataTargetOptions = fileTargetOptions,
                TableInfos = infos.ToArray()
            };
            var task = new BackgroundTask("ExportDataToFiles", MenuItemText, context)
            {
                IsLoop = true
            };
            JaldaLinContext.Client.BackgroundTaskManager.StartTask(task);
        }
    }
}
