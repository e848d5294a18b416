/*
 * Compares two versions of a virtual data model and records, per entity, whether it was added,
 * deleted, renamed or had its cache settings changed. Build first pairs entities by name. An
 * unpaired entity whose ActionId appears under another name in the other version is treated as a
 * rename, not as an add plus a delete. Paired and renamed entities go through BuildEntityDiff.
 * There, BuildCacheDiff adds the diff when the cache changed, and BuildEntityDiff adds it only for
 * a rename without cache changes, so the two never add the same diff twice. If either model is
 * null, the result has no entities.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal class VirtualModelDiffBuilder
{
    private readonly DataModelDocumentVirtual After;

    private readonly VirtualDataModelInfo AfterModelInfo;
    private readonly DataModelDocumentVirtual Before;

    private readonly VirtualDataModelInfo BeforeModelInfo;
    /// <summary>
    /// Replaced on each Build call; the Process and Build helpers append their diffs to it.
    /// </summary>
    private VirtualModelDiff ModelDiff;

    public VirtualModelDiffBuilder(DataModelDocumentVirtual before, DataModelDocumentVirtual after
        , VirtualDataModelInfo beforeInfo, VirtualDataModelInfo afterInfo)
    {
        Before = before;
        After = after;
        BeforeModelInfo = beforeInfo;
        AfterModelInfo = afterInfo;
    }

    public VirtualModelDiff Build()
    {
        ModelDiff = new VirtualModelDiff
        {
            Before = Before,
            After = After
        };

        if (Before != null && After != null)
        {
            // Entities with the same name in both versions; those with no rename and no cache
            // change produce no entry.
            foreach (var beforeEntity in Before.Actions.Where(item => After.Actions.Contains(item.Name)))
            {
                BuildEntityDiff(beforeEntity, After.Actions[beforeEntity.Name]);
            }

            foreach (var afterEntity in After.Actions.Where(item => !Before.Actions.Contains(item.Name) && !IsRenamedEntity(item)))
            {
                ProcessNewEntity(afterEntity);
            }

            foreach (var afterEntity in After.Actions.Where(item => !Before.Actions.Contains(item.Name) && IsRenamedEntity(item)))
            {
                ProcessRenamedEntity(afterEntity);
            }

            // A before entity counts as deleted only if no after entity carries its ActionId under
            // a different name.
            foreach (var beforeEntity in Before.Actions.Where(item => !After.Actions.Contains(item.Name) && !HasBeenRenamed(item)))
            {
                ProcessDeletedEntity(beforeEntity);
            }
        }

        return ModelDiff;
    }

    private bool HasBeenRenamed(FlowDocumentItemAction beforeEntity)
    {
        return After.Actions.Any(item => item.ActionId == beforeEntity.ActionId && item.Name != beforeEntity.Name);
    }

    private bool IsRenamedEntity(FlowDocumentItemAction afterEntity)
    {
        return Before.Actions.Any(item => item.ActionId == afterEntity.ActionId && item.Name != afterEntity.Name);
    }

    private void ProcessDeletedEntity(FlowDocumentItemAction beforeEntity)
    {
        var diff = new VirtualModelEntityDiff
        {
            DiffType = VirtualModelDiffType.Deleted,
            Before = beforeEntity,
            Name = beforeEntity.Name
        };
        ModelDiff.Entities.Add(diff);
    }

    private void ProcessRenamedEntity(FlowDocumentItemAction afterEntity)
    {
        // First finds a match here because IsRenamedEntity already found one by ActionId.
        var beforeEntity = Before.Actions.First(item => item.ActionId == afterEntity.ActionId);
        BuildEntityDiff(beforeEntity, afterEntity);
    }

    private void ProcessNewEntity(FlowDocumentItemAction afterEntity)
    {
        var diff = new VirtualModelEntityDiff
        {
            Name = afterEntity.Name,
            DiffType = VirtualModelDiffType.New,
            After = afterEntity
        };
        ModelDiff.Entities.Add(diff);
    }

    private void BuildEntityDiff(FlowDocumentItemAction beforeEntity, FlowDocumentItemAction afterEntity)
    {
        var diff = new VirtualModelEntityDiff
        {
            Name = afterEntity.Name,
            Before = beforeEntity,
            After = afterEntity,
            DiffType = VirtualModelDiffType.Modified
        };

        var entityAdded = false;
        if (beforeEntity.Name != afterEntity.Name)
        {
            diff.ChangeTypes |= VirtualModelEntityChangeTypes.EntityRename;
            entityAdded = true;
        }

        var dirty = BuildCacheDiff(diff, beforeEntity, afterEntity);
        // BuildCacheDiff already added the diff when it returned true, so this adds only a rename
        // whose cache is unchanged.
        if (!dirty & entityAdded)
        {
            ModelDiff.Entities.Add(diff);
        }
    }

    /// <summary>
    /// Sets diff.CacheDiff, adds diff to ModelDiff when a cache change is found, and returns
    /// whether one was. The structural checks run in order, and the first hit returns at once. For
    /// example, a cache that became active and also got a new table is reported only as
    /// CacheCreated. The incremental, schedule and field checks run only when both caches are
    /// active and share a table, and their flags combine.
    /// </summary>
    private bool BuildCacheDiff(VirtualModelEntityDiff diff, FlowDocumentItemAction beforeEntity, FlowDocumentItemAction afterEntity)
    {
        var cacheBefore = Before.CacheInfo.Actions.GetValueOrDefault(beforeEntity.Name);
        var cacheAfter = After.CacheInfo.Actions.GetValueOrDefault(afterEntity.Name);
        diff.CacheDiff = new VirtualModelEntityCacheDiff
        {
            Before = cacheBefore,
            After = cacheAfter,
            DiffType = VirtualModelEntityCacheChangeTypes.None
        };

        if (cacheBefore == null && cacheAfter == null)
        {
            return false;
        }

        if (cacheBefore == null)
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.CacheCreated;
            ModelDiff.Entities.Add(diff);
            return true;
        }

        if (cacheAfter == null)
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.CacheDropped;
            ModelDiff.Entities.Add(diff);
            return true;
        }

        // Moving an active cache to another server, database or provider is reported as
        // CacheCreated, not as a modification.
        if (cacheBefore.IsActive && cacheAfter.IsActive)
        {
            if (BeforeModelInfo.CacheDbInfo?.Server != AfterModelInfo.CacheDbInfo?.Server
                || BeforeModelInfo.CacheDbInfo?.Database != AfterModelInfo.CacheDbInfo?.Database
                || BeforeModelInfo.CacheDbInfo?.DataProvider != AfterModelInfo.CacheDbInfo?.DataProvider)
            {
                diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.CacheCreated;
                ModelDiff.Entities.Add(diff);
                return true;
            }
        }

        if (cacheBefore.IsActive && !cacheAfter.IsActive)
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.CacheDropped;
            ModelDiff.Entities.Add(diff);
            return true;
        }

        if (!cacheBefore.IsActive && cacheAfter.IsActive)
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.CacheCreated;
            ModelDiff.Entities.Add(diff);
            return true;
        }

        if (!cacheBefore.IsActive && !cacheAfter.IsActive)
        {
            return false;
        }

        if (!cacheBefore.TableInfo.Equals(cacheAfter.TableInfo))
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.CacheTableRenamed;
            ModelDiff.Entities.Add(diff);
            return true;
        }

        var innerDirty = false;
        if (cacheBefore.UseIncrementalTransfer != cacheAfter.UseIncrementalTransfer)
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.IncrementalScheduleFlagChanged;
            innerDirty = true;
        }

        if (cacheBefore.IncrementalScheduleDirectory?.UncPath != cacheAfter.IncrementalScheduleDirectory?.UncPath)
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.IncrementalScheduleDirectory;
            innerDirty = true;
        }

        if (cacheBefore.IncrementalTransferFieldName != cacheAfter.IncrementalTransferFieldName)
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.IncrementalScheduleField;
            innerDirty = true;
        }
        
        // The schedule counts as changed when the UNC path of the schedule file differs. It also
        // counts as changed when both files exist and the XML of the before CacheSchedule differs
        // from the XML of the after schedule loaded from the After archive on the server.
        if (cacheBefore.TransferScheduleFilePath.UncPath != cacheAfter.TransferScheduleFilePath.UncPath 
            || (cacheBefore.TransferScheduleFilePath.FileExists() && cacheAfter.TransferScheduleFilePath.FileExists()
            && XmlConverter.GetXml(cacheBefore.CacheSchedule) != XmlConverter.GetXml(cacheAfter.LoadScheduleAtServer((LorlaviaArchive)After.Archive)?.Schedule)))
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.Schedule;
            innerDirty = true;
        }

        // Only field names in the after layout that are missing from the before layout are
        // flagged; removed fields set no flag here.
        if (cacheAfter.DbLayout.Fields.ToArray().Any(fld =>!cacheBefore.DbLayout.Fields.Contains(fld.Name)))
        {
            diff.CacheDiff.DiffType |= VirtualModelEntityCacheChangeTypes.CacheFieldsAdded;
            innerDirty = true;
        }
        
        if (innerDirty)
        {
            ModelDiff.Entities.Add(diff);
        }

        return innerDirty;
    }
}

/// <summary>
/// Result of VirtualModelDiffBuilder.Build: both model versions plus the entity diffs found between
/// them.
/// </summary>
internal class VirtualModelDiff
{
    public DataModelDocumentVirtual After { get; set; }

    public VirtualModelEntityDiffList Entities { get; } = new();
    public DataModelDocumentVirtual Before { get; set; }
}

internal class VirtualModelEntityDiffList : NamedObjectList<VirtualModelEntityDiff>
{
}

/// <summary>
/// In diffs built by VirtualModelDiffBuilder, Before is unset for New entities and After is unset
/// for Deleted ones.
/// </summary>
internal class VirtualModelEntityDiff : NamedBase
{
    public FlowDocumentItemAction Before { get; set; }
    public FlowDocumentItemAction After { get; set; }
    public VirtualModelDiffType DiffType { get; set; }
    public VirtualModelEntityChangeTypes ChangeTypes { get; set; }

    public VirtualModelEntityCacheDiff CacheDiff { get; set; }
}

/// <summary>
/// Either side is null when that model version has no cache info for the entity.
/// </summary>
internal class VirtualModelEntityCacheDiff
{
    public VirtualModelEntityCacheChangeTypes DiffType { get; set; }
    public VirtualDataModelEntityInfo Before { get; set; }
    public VirtualDataModelEntityInfo After { get; set; }
}
