/*
 * Exports a table to a file. A default path is built from the remembered export folder, the table
 * name and the first file type's extension. The user then chooses a file, and an export dataflow
 * is built and started through the job starter. Subclasses supply only the file types.
 */
using Selmerel.Core;
using Selmerel.BaseControls.Common;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

internal abstract class DbBrowserCommandExportTableBase : DbBrowserTableCommandBase
{
    protected abstract FileType[] FileTypes { get; }

    /// <summary>
    /// One key serves both as the default-folder lookup and as the MRU key for the file dialog,
    /// linking the two.
    /// </summary>
    private const string exportMru = "ExportTable";

    protected override void PerformTableCommand(TableInfo tableInfo)
    {
        var folder = DefaultManager.GetDefault(exportMru);
        // With folder C:\out and table Orders this gives C:\out\Orders; with no saved folder it is
        // just Orders.
        var fileName = string.IsNullOrWhiteSpace(folder)
            ? tableInfo.Name
            : FilePath.Combine(folder, tableInfo.Name);

        // Uses only the first file type's extension for the suggested name.
        fileName = FilePath.ChangeExtension(fileName, FileTypes.FirstOrDefault().GetExtention());

        var destFile = GetFileToWrite(Strings.DestinationFile, FileTypes, exportMru, fileName);
        // A blank result from the dialog ends the command without exporting.
        if (string.IsNullOrWhiteSpace(destFile))
        {
            return;
        }

        var dataflow = BuildExportTableToFileDataflow(tableInfo, destFile);
        dataflow.Name = dataflow.Name ?? tableInfo.Name;
        if (dataflow == null)
        {
            return;
        }
        
        // Without a job starter the dataflow is built but never run.
        if (JaldaLinContext.Client.JobStarter == null) return;
        JaldaLinContext.Client.JobStarter.StartAndMonitorJob(dataflow, SelectedTable.Name);
    }
}
