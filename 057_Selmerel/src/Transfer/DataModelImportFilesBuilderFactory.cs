/*
 * Chooses the background task for an import from the runtime type of its options and attaches the
 * progress form.
 */
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public static class DataModelImportFilesBuilderFactory
{
    public static FileSourceImporterBackgroundTask CreateBuilder(DataModelImportFileOptionsBase options, IShowProgressForm progressForm)
    {
        if (options is DataModelImportFileOptions)
        {
            return new FileSourceImporterBackgroundTask(options)
            {
                ProgressForm = progressForm
            };
        }

        // Any options other than single-file ones, bulk or otherwise, get the bulk task.
        return new BulkExcelImporterBackgroundTask(options)
        {
            ProgressForm = progressForm
        };
    }
}
