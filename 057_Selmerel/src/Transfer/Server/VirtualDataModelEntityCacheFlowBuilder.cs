/*
 * Builds a dataflow document that copies one entity of a virtual data model into a cache database
 * table, either as a full reload or as an incremental upsert. Build first clears stale files
 * through PerformCleanup. It then assembles a source action, a database destination and the field
 * maps between them. On the incremental path the source reader is pointed at a change log file,
 * and the destination switches from truncate-and-insert to an upsert on the primary key. Flow
 * files go into a "Flows" folder and are named from the model's file name for the entity plus
 * ".df".
 */
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal class VirtualDataModelEntityCacheFlowBuilder(string dbName, DataModelDocumentVirtual model)
{
    /// <summary>
    /// Gives the "cdc" folder under the model's base directory and creates it on each read if it is
    /// missing.
    /// </summary>
    private string IncrementalLoadBaseDirectory
    {
        get
        {
            var incrementalBaseDirectory =
                Path.Combine(VirtualDataModelEntityCacheScheduleBuilder.GetBaseDirectory(Model.GetName()), "cdc");
            if (!Directory.Exists(incrementalBaseDirectory))
            {
                Directory.CreateDirectory(incrementalBaseDirectory);
            }

            return incrementalBaseDirectory;
        }
    }

    private readonly string DbName = dbName;

    private readonly DataModelDocumentVirtual Model = model;

    private VirtualDataModelEntityInfo CacheInfo(string name) => Model.GetCacheInfo(name);

    /// <summary>
    /// The incremental flag is cleared on the result of CloneWithXmlSerialization, not on the
    /// object Model.GetCacheInfo returned. Because the flag is false, PerformCleanup also deletes
    /// any existing change log for the source action.
    /// </summary>
    public DataflowDocument BuildPopulateFullCacheFlow(string actionName, DatabaseInfo destDbInfo)
    {
        var info = Model.GetCacheInfo(actionName).CloneWithXmlSerialization();
        info.UseIncrementalTransfer = false;
        
        return Build(actionName, destDbInfo, info);
    }
    
    public DataflowDocument Build(string actionName, DatabaseInfo destDbInfo)
    {
        var cacheInfo = CacheInfo(actionName);
        return Build(actionName, destDbInfo, cacheInfo);
    }

    /// <summary>
    /// Deletes the change log when the entity has no cache info or is not incremental. Deletes the
    /// flow file when the entity has no cache info or is inactive, so a null entityCacheInfo
    /// removes both.
    /// </summary>
    public void PerformCleanup(string actionName, VirtualDataModelEntityInfo entityCacheInfo)
    {
        if ((entityCacheInfo == null || !entityCacheInfo.UseIncrementalTransfer) && FilePath.FileExists(GetIncrementalLoadFilePath(actionName, IncrementalLoadBaseDirectory)))
        {
            FilePath.DeleteFile(GetIncrementalLoadFilePath(actionName, IncrementalLoadBaseDirectory));
        }

        if (entityCacheInfo == null || !entityCacheInfo.IsActive)
        {
            var filePath = FilePath.Combine(GetFlowDirectory(), Model.GetFileName(DbName, actionName) + ".df");
            if (FilePath.FileExists(filePath))
            {
                FilePath.DeleteFile(filePath);
            }
        }
    }

    /// <summary>
    /// Cleanup runs before the null checks, so stale files are removed even when no document is
    /// returned. Null is returned when the entity has no cache info or is neither active nor
    /// incremental.
    /// </summary>
    private DataflowDocument Build(string actionName, DatabaseInfo destDbInfo, VirtualDataModelEntityInfo entityCacheInfo)
    {
        var datamodelAction = Model.Actions[actionName];
        var sourceAction = datamodelAction.ActionTemplateName == "DmTable"
            ? AqlQueryActionInfo.BuildForDataModelEntity(datamodelAction)
            : datamodelAction.CloneWithXmlSerialization();

        PerformCleanup(sourceAction.Name, entityCacheInfo);

        if (entityCacheInfo == null)
        {
            return null;
        }

        if (!entityCacheInfo.IsActive && !entityCacheInfo.UseIncrementalTransfer)
        {
            return null;
        }

        // AddIncrementalLoadOptions casts the item data to a database source, so reader options
        // are only set for "DatabaseSource" actions.
        if (entityCacheInfo.UseIncrementalTransfer && sourceAction.ActionTemplateName == "DatabaseSource")
        {
            AddIncrementalLoadOptions(sourceAction, entityCacheInfo);
        }
        
        var document = new DataflowDocument
        {
            Name = FilePath.Combine(GetFlowDirectory(), Model.GetFileName(DbName, actionName) + ".df"),
            AutoLayoutOnNextLoad = true,
        };

        document.AddAction(sourceAction, false);
        
        var destAction = CreateDbDestination(destDbInfo, entityCacheInfo);
        // The destination name is made unique within the document, because the maps use action
        // names as path prefixes.
        destAction.Name = document.Actions.GetUniqueName(destAction.Name);
        document.AddAction(destAction, false);
        var isTree = sourceAction.ItemData is IFlowItemDataWithDualMetas metaData && metaData.DisplayMeta.IsTree();
        AddFlattenedMap(document, sourceAction, destAction, entityCacheInfo, isTree);

        return document;
    }

    /// <summary>
    /// Maps each virtual layout field whose same-named db layout field is not system-generated. A
    /// full load targets the destination's insert port and an incremental load its upsert port. For
    /// tree sources, "__" becomes a path separator. For example, field "Order__Id" from source
    /// "Src" maps from "Src.Order.Id" when the display meta has one referenced root and no
    /// elements, and from "Order.Id" otherwise. For flat sources it maps from "Src.Order__Id".
    /// </summary>
    private void AddFlattenedMap(DataflowDocument document, FlowDocumentItemAction source, FlowDocumentItemAction dest, VirtualDataModelEntityInfo entityCacheInfo, bool isTree = false)
    {
        var virtualMeta = entityCacheInfo.VirtualModelLayout;
        var dbLayout = entityCacheInfo.DbLayout;

        var originalMetadata = source.ItemData as IFlowItemDataWithDualMetas;
        var hasOnlyRoot = originalMetadata != null && originalMetadata.DisplayMeta.Referenced.Count == 1 &&
                          originalMetadata?.DisplayMeta.Elements.Count == 0;

        foreach (DbLayoutField element in virtualMeta.Fields)
        {
            var lf = (DbLayoutField)dbLayout.Fields[element.Name, true];

            if (lf.IsSystemGenerated)
            {
                continue;
            }

            var elementTabPath = element.Name.Replace("__", ".");
            var sourceString = isTree ? hasOnlyRoot ? source.Name + "." + elementTabPath : elementTabPath 
                : source.Name + "." + element.Name;
            var destString = entityCacheInfo.UseIncrementalTransfer ? 
                dest.Name + ".Input_Upsert." + element.Name :
                dest.Name + ".Input_Insert." + element.Name;
            document.Maps.Add(sourceString, destString);
            
        }
    }

    /// <summary>
    /// Only the first system-generated destination field is made writable. Incremental loads upsert
    /// on the primary key, while full loads truncate the table first. Both bulk insert inside one
    /// transaction that is committed at the end.
    /// </summary>
    private FlowDocumentItemAction CreateDbDestination(DatabaseInfo dbInfo, VirtualDataModelEntityInfo info)
    {
        var dest = DynamicActionBuilder.CreateDbDestination(dbInfo, info.TableInfo);

        var destData = (DataflowItemDataDestinationDatabase)dest.ItemData;
        var dbOptions = destData.DbWriterOptions;
        var layoutField = destData.DbLayout.DbFields.FirstOrDefault(item => item.IsSystemGenerated);
        if (layoutField != null)
        {
            layoutField.IsSystemGenerated = false;
        }

        if (info.UseIncrementalTransfer)
        {
            destData.WritePorts = WritePorts.Upsert;
            destData.KeyFields.AddRange(destData.DbLayout.PrimaryKey);
            dbOptions.KeyFields.AddRange(destData.DbLayout.PrimaryKey);
        }

        dbOptions.UseTransactions = true;
        dbOptions.TruncateTable = !info.UseIncrementalTransfer;
        dbOptions.InsertOptions = InsertOptions.BulkInsert;
        dbOptions.TransactionCommitAction = TransactionCommitAction.CommitAtEnd;

        return dest;
    }

    /// <summary>
    /// Path.ChangeExtension replaces any text after the last dot of the file name with the
    /// transaction log extension. The directory is created as a side effect.
    /// </summary>
    private string GetIncrementalLoadFilePath(string actionName, string baseDirectory)
    {
        var changeExtension = Path.ChangeExtension(Path.Combine(baseDirectory, Model.GetFileName(DbName, actionName)),
            FileType.FileSyncTransactionLog.GetExtention());

        if (!Directory.Exists(baseDirectory))
        {
            Directory.CreateDirectory(baseDirectory);
        }

        return changeExtension;
    }

    private string GetFlowDirectory() =>
        FilePath.Combine(VirtualDataModelEntityCacheScheduleBuilder.GetBaseDirectory(Model.GetName()), "Flows");

    /// <summary>
    /// Sets audit-field incremental reads that track their position in a change log file. A
    /// configured schedule directory has its UNC path refreshed and takes precedence; when it is
    /// absent or blank, the "cdc" folder is used.
    /// </summary>
    private void AddIncrementalLoadOptions(FlowDocumentItemAction source, VirtualDataModelEntityInfo entityCacheInfo)
    {
        var originalSource = (DataflowItemDataSourceDatabase)source.ItemData;
        var dbLayout = originalSource.DbLayout;
        var readerOptions = dbLayout.ReaderOptions;
        readerOptions.IncrementalReadStrategy = IncrementalReadStrategy.AuditFields;
        readerOptions.IncrementalTransferFieldName = entityCacheInfo?.IncrementalTransferFieldName;

        var directoryPath = string.Empty;
        if (entityCacheInfo?.IncrementalScheduleDirectory != null)
        {
            entityCacheInfo.IncrementalScheduleDirectory.UpdateUncPath();
            directoryPath = entityCacheInfo.IncrementalScheduleDirectory.UncPath;
        }

        readerOptions.IncrementalTransferFilePath.SetPath(string.IsNullOrWhiteSpace(directoryPath)
            ? GetIncrementalLoadFilePath(source?.Name, IncrementalLoadBaseDirectory)
            : GetIncrementalLoadFilePath(source?.Name, directoryPath), true);
        readerOptions.PerformFullLoad = false;
    }
}
