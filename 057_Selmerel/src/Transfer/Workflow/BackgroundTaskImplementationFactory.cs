/*
 * Maps background task names to their implementations. Create handles single-run tasks with a
 * switch that calls each constructor directly. CreateLoopProcessor looks the name up in
 * LoopProcessors and builds the type by reflection with (context, data). Both throw
 * TransferException for a name they do not know, and both match names exactly.
 */
using System;
using System.Collections.Generic;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.Transfer.Dataflow;

// ReSharper disable once CheckNamespace
namespace Selmerel.Transfer.Workflow;

public static class BackgroundTaskImplementationFactory
{
    /// <summary>
    /// Public so callers can refer to these two tasks by constant; Create uses them as switch
    /// cases.
    /// </summary>
    public const string FileSourceImporter = "DataModelFileSourceImporter";
    public const string BulkExcelImporter = "DataModelBulkExcelImporter";
    
    /// <summary>
    /// Name-to-type table for single-run tasks; Create builds its instances through its own switch.
    /// </summary>
    private static readonly Dictionary<string, Type> TaskProcessors =
        new Dictionary<string, Type>
            {
                { "DataModelPrimaryKeyDetector" , typeof(PrimaryKeyDetector)},
                {"DataModelForeignKeyDetector", typeof(ForeignKeyDetector)},
                {"TruncateDatabaseTables", typeof(DatabaseDeleteProcessor)},
                {"PurgeJobHistory", typeof(JobHistoryPurgeProcessor)},
                {"DataModelSynchronizer", typeof(DataModelSynchronizer)},
                {"DataModelErwinConverter", typeof(ErwinConverter)},
                {"DataModelForwardEngineer", typeof(ForwardEngineerBackgroundTaskProcessor)},
            };

    /// <summary>
    /// Each type here needs a public constructor that accepts the runtime context and the
    /// run-background-task data, because it is created by reflection.
    /// </summary>
    private static readonly Dictionary<string, Type> LoopProcessors =
        new Dictionary<string, Type>
            {
                { "DatabaseMigrationWithKeyMapping" , typeof(DatabaseMigrationWithKeyMappingProcessor)},
                {"DatabaseToDatabaseCopy", typeof(DatabaseToDatabaseCopyProcessor)},
                {"DataModelToDatabaseCopy", typeof(DataModelToDatabaseCopyProcessor)},
                {"DataModelToDataModelCopy", typeof(DataModelToDataModelCopyProcessor)},
                {"ImportIntoDatabaseFromFiles", typeof(ImportDataFromFilesProcessor)},
                {"ExportDataToFiles", typeof(ExportDataToFilesProcessor)},

            };

    public static IWorkflowLoopProcessor CreateLoopProcessor(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask data)
    {
        var taskName = data.TaskName;
        // The dictionary uses the default comparer, so "databasetodatabasecopy" would not match
        // "DatabaseToDatabaseCopy".
        if (!LoopProcessors.TryGetValue(taskName, out var type))
        {
            throw new TransferException("Unknown background task: " + taskName);
        }
        
        // Activator picks the constructor by the argument types at run time; a missing match
        // throws MissingMethodException, and a type that is not an IWorkflowLoopProcessor fails
        // the cast.
        return (IWorkflowLoopProcessor)Activator.CreateInstance(type, context, data);
    }

    /// <summary>
    /// The name is passed separately from data, so the caller decides which field identifies the
    /// task.
    /// </summary>
    public static IBackgroundTaskImp Create(string taskName, IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask data)
    {
        // DataModelConsolidation and DataModelUnion share one implementation; the last arm rejects
        // any other name.
        return taskName switch
        {
            FileSourceImporter => new DataModelFileSourceImporter(context, data),
            BulkExcelImporter => new DataModelBulkExcelImporter(context, data),
            "DataModelPrimaryKeyDetector" => new PrimaryKeyDetector(context, data),
            "DataModelForeignKeyDetector" => new ForeignKeyDetector(context, data),
            "TruncateDatabaseTables" => new DatabaseDeleteProcessor(context, data),
            "DataModelConsolidation" => new DataModelOperationsProcessor(context, data),
            "DataModelUnion" => new DataModelOperationsProcessor(context, data),
            "PurgeJobHistory" => new JobHistoryPurgeProcessor(context, data),
            "DataModelSynchronizer" => new ReverseEngineerBackgroundTaskProcessor(context, data),            
            "DataModelForwardEngineer" => new ForwardEngineerBackgroundTaskProcessor(context, data),
            "DataModelDeployment" => new DataModelDeploymentBackgroundTaskProcessor(context, data),
            _ => throw new TransferException("Unknown background task: " + taskName)
        };
    }
}
