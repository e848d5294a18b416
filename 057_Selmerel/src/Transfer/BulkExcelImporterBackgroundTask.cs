/*
 * Runs a bulk Excel import as a background task, relays progress text to an optional progress
 * form, and closes the form on error or completion. When a result comes back, OnCompleted replaces
 * the constructor's options with options deserialized from ResultXml and builds one dataflow per
 * entity and source pair.
 */
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

public class BulkExcelImporterBackgroundTask : FileSourceImporterBackgroundTask
{
    public BulkExcelImporterBackgroundTask(DataModelImportFileOptionsBase taskInfo) : base("DataModelBulkExcelImporter",
        "Bulk Excel Importer", taskInfo)
    {
        // The cast throws if the options passed in are not bulk options.
        BulkOptions = (DataModelImportFileBulkOptions)taskInfo;
    }

    private DataModelImportFileBulkOptions BulkOptions { get; set; }

    protected override void OnProgress()
    {
        base.OnProgress();
        if (!string.IsNullOrWhiteSpace(ProgressMessage))
        {
            ProgressForm?.SetLoadingText(ProgressMessage);
        }
    }

    protected override void OnError(UnhandledErrorEventArgs args)
    {
        base.OnError(args);
        ProgressForm?.SetDone();
    }

    protected override void OnCompleted()
    {
        // With no result, no dataflows are built and the progress form is not marked done.
        if (ResultXml == null)
        {
            return;
        }

        BulkOptions = ResultXml.XmlToClassObject<DataModelImportFileBulkOptions>();
        RaiseProgressEvent(Messages.BuildingDataFlow.Text);
        // Zip pairs entities and sources by position and stops at the shorter list. A null
        // BulkOptions skips the whole step.
        BulkOptions?.DataModelEntities.Zip(BulkOptions.DataflowSources).ForEach(item => BuildDataFlow(item.Item1, item.Item2));

        RaiseProgressEvent(Messages.ImportingFileSourceToDataModelCompleted.Text,
            true);

        ProgressForm?.SetDone();
    }
}
