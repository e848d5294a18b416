/*
 * Extension methods that answer questions about flow item data by matching it against the
 * interfaces it implements: whether it has inbound or outbound metadata, which metadata object to
 * show, and which side (inbound, outbound or both) an object path belongs to. Dual-meta items
 * expose their metas directly, and single-meta items expose one meta plus a usage flag. Type-based
 * items get metas built from NetMetaCache, wrapped under "Input" and "Output" children when both
 * types are set. Other helpers add verifier messages, resolve shared connections from a runtime
 * context, describe lineage sources, create database tables and delete files.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer;

public static class FlowItemDataExtensionMethods
{
    /// <summary>
    /// Outbound mapping is allowed exactly when HasOutboundMeta reports an outbound side.
    /// </summary>
    public static bool AllowsOutboundMaps(this IFlowItemData data) => data.HasOutboundMeta();

    public static bool HasOutboundMeta(this IFlowItemData data)
    {
        // Arms are tried in order, so a dual-meta item whose OutboundMeta is null can still match
        // a later arm if it implements that interface. The single-meta arm checks only the usage
        // flag and not whether Meta is null.
        return data switch
        {
            IFlowItemDataWithDualMetas d and ({ OutboundMeta: not null }) => true,
            IFlowItemDataWithSingleMeta m when m.GetMetaUsage().HasFlag(MetaUsage.Outbound) => true,
            IFlowItemDataWithTypes t and ({ OutboundType: not null }) => true,
            _ => false
        };
    }

    public static bool HasInboundMeta(this IFlowItemData data)
    {
        return data switch
        {
            IFlowItemDataWithDualMetas d and ({ InboundMeta: not null }) => true,
            IFlowItemDataWithSingleMeta m and ({ Meta: not null }) 
                when m.GetMetaUsage().HasFlag(MetaUsage.Inbound) => true,
            IFlowItemDataWithTypes t and ({ InboundType: not null }) => true,
            _ => false
        };
    }

    public static bool CanAddRemoveElements(this IFlowItemData data, IEnumerable<string> elementPaths)
    {
        // Enumerable.All returns true for an empty sequence, so no paths means the check passes.
        return elementPaths.All(data.CanAddRemoveElement);
    }

    public static bool CanAddRemoveElement(this IFlowItemData data, string elementPath)
    {
        // Shared items never allow structural edits, whatever the path.
        if (data.IsShared)
        {
            return false;
        }
        // A path whose last node is named ParameterConstants.SurroundedNew is rejected before the
        // item itself is asked.
        if (new ObjectPath(elementPath).LastNode.Name == ParameterConstants.SurroundedNew)
        {
            return false;
        }
        
        // Items that don't implement ICanAddElement always return false.
        return data is ICanAddElement element && element.CanAddElement(elementPath);
    }

    public static void VerifyPersistentLookup(
        this IPersistedCachedLookup lookup, string name, FlowDocumentVerifier verifier)
    {
        // Only persisted caches need a cache file name; other cache types pass without messages.
        if (lookup.CacheType != LookupCacheType.Persisted)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(lookup.PersistentCacheFileName))
        {
            verifier.AddMessage(name, Messages.PersistedLookupCacheFileNameWasNotSpecified.Text);
            // Returning here keeps a blank name from also being parsed as a UriPath below.
            return;
        }

        var cacheFileUriPath = new UriPath(lookup.PersistentCacheFileName);
        // A UriPath with any non-blank Protocol adds the invalid-name message; this is the last
        // check, so the method ends either way.
        if (!string.IsNullOrWhiteSpace(cacheFileUriPath.Protocol))
        {
            verifier.AddMessage(name,
                Messages
                    .InvalidPersistedCacheFileName_FileNameMayContainSubdirectoryButMayNotContainDriveLettersOrSharePaths
                    .Text);
        }
    }

    public static void Verify(this ISupportsDynamicLayout dl, FlowDocumentVerifier verifier)
    {
        // Non-dynamic layouts are accepted with no further checks.
        if (!dl.IsDynamicLayout)
        {
            return;
        }
        
        if (dl.Layout.IsTreeLayout)
        {
            // The message is keyed by dl.Name, so it is reported against this item.
            verifier.AddMessage(dl.Name, Messages.DynamicLayoutIsNotSupportedForTreeLayout.Text);
        }
    }

    public static bool CanAddRemoveObjects(this IFlowItemData data, string objectPath)
    {
        // A null item fails the ICanAddMember pattern, so it yields false, and so do shared items
        // and items without ICanAddMember.
        return data is not { IsShared: true } and ICanAddMember canAdd && canAdd.CanAddObject(objectPath);
    }

    public static bool CommandRemoveObjectEnabled(this IFlowItemData data, string objectPath)
    {
        // Items that don't implement IFlowCommandEnabled count as enabled, so removal defaults to
        // true.
        return data is not IFlowCommandEnabled enabled || enabled.RemoveObjectCommandEnabled(objectPath);
    }

    public static bool ClearErrorMessages(this IFlowItemData data)
    {
        // Only reports the flag; nothing is cleared here. Items without ISupportRecordErrorOptions
        // give false.
        return data is ISupportRecordErrorOptions { ClearIncomingRecordErrors: true };
    }

    public static bool CanRenameElement(this IFlowItemData data, string elementPath)
    {
        // Renaming follows exactly the same rules as adding or removing an element.
        return data.CanAddRemoveElement(elementPath);
    }

    public static IMetaObject GetOutboundMeta(this IFlowItemData data)
    {
        try
        {
            // Unlike HasOutboundMeta, the dual-meta arm returns OutboundMeta even when it is null.
            // For type-based items, t.GetOutboundMeta() binds to the more specific private
            // overload below.
            return data switch
            {
                IFlowItemDataWithDualMetas d => d.OutboundMeta,
                IFlowItemDataWithSingleMeta m when m.GetMetaUsage().HasFlag(MetaUsage.Outbound) => m.Meta,
                IFlowItemDataWithTypes t and { OutboundType: { } } => t.GetOutboundMeta(),
                _ => null
            };
        }
        catch (Exception ex)
        {
            // Failures are stored on data.ErrorInfo and null is returned, so callers see null
            // rather than an exception.
            data.ErrorInfo = new ErrorInfo(ex);
        }

        return null;
    }

    public static IMetaObject GetInboundMeta(this IFlowItemData data)
    {
        try
        {
            // Gating on HasInboundMeta first means the single-meta arm below needs no usage check
            // of its own.
            if (!data.HasInboundMeta())
            {
                return null;
            }

            return data switch
            {
                IFlowItemDataWithDualMetas d => d.InboundMeta,
                IFlowItemDataWithSingleMeta m => m.Meta,
                IFlowItemDataWithTypes t => t.GetInboundMeta(),
                _ => null
            };
        }
        catch (Exception ex)
        {
            data.ErrorInfo = new ErrorInfo(ex);
        }

        return null;
    }

    private static IMetaObject GetInboundMeta(this IFlowItemDataWithTypes data)
    {
        if (data.InboundType == null)
        {
            return null;
        }

        if (data.OutboundType == null)
        {
            // With only an inbound type, the cached meta for that type is named after the item and
            // returned directly.
            return NetMetaCache.GetMeta(data.InboundType, data.Name);
        }

        // With both types set, a wrapper named after the item holds one referenced child, "Input",
        // built from the inbound type.
        var meta = new NetMetaObject
        {
            Name = data.Name,
        };
        
        meta.Referenced.Add(NetMetaCache.GetMeta(data.InboundType, "Input"));
        
        return meta;
    }

    private static IMetaObject GetOutboundMeta(this IFlowItemDataWithTypes data)
    {
        if (data.OutboundType == null)
        {
            return null;
        }

        if (data.InboundType == null)
        {
            // With only an outbound type, the cached meta is named after the item and returned as
            // is.
            return NetMetaCache.GetMeta(data.OutboundType, data.Name);
        }

        // With both types set, the result is a wrapper named after the item holding one "Output"
        // child.
        var meta = new NetMetaObject
        {
            Name = data.Name,
        };
        
        meta.Referenced.Add(NetMetaCache.GetMeta(data.OutboundType, "Output"));
        
        return meta;
    }

    public static IMetaObject GetDisplayMeta(this IFlowItemData data)
    {
        try
        {
            // Same error handling as the metadata getters above: exceptions go to ErrorInfo and
            // null is returned.
            return data switch
            {
                IFlowItemDataWithDualMetas b => b.DisplayMeta,
                IFlowItemDataWithSingleMeta m => m.Meta,
                IFlowItemDataWithTypes t => t.GetDisplayMeta(),
                _ => null,
            };
        }
        catch (Exception ex)
        {
            data.ErrorInfo = new ErrorInfo(ex);
        }

        return null;
    }

    public static bool BuildingGroup(this IFlowItemData data)
    {
        // True only for items implementing IBuildsMapGroups with BuildMapGroups set.
        return data is IBuildsMapGroups { BuildMapGroups: true };
    }
    
    private static IMetaObject GetDisplayMeta(this IFlowItemDataWithTypes data)
    {
        // Example cases: in=A, out=A or out=null returns A's meta renamed to the item name.
        // In=null, out=B returns B's meta renamed. In=A, out=B returns a wrapper whose Referenced
        // list is [Input, Output] in that order, and both null returns null.
        var inMeta = data.InboundType == null ? null : NetMetaCache.GetMeta(data.InboundType, "Input");
        if (inMeta != null && (data.InboundType == data.OutboundType || data.OutboundType == null))
        {
            // Name is set on the object NetMetaCache.GetMeta returned, not on a new wrapper.
            inMeta.Name = data.Name;
            return inMeta;
        }

        var outMeta = data.OutboundType == null ? null : NetMetaCache.GetMeta(data.OutboundType, "Output");
        if (outMeta != null && data.InboundType == null)
        {
            outMeta.Name = data.Name;
            return outMeta;
        }

        if (inMeta == null && outMeta == null)
        {
            return null;
        }
        
        var displayMeta = new NetMetaObject
        {
            Name = data.Name,
        };

        if (inMeta != null)
        {
            displayMeta.Referenced.Add(inMeta);
        }

        if (outMeta != null)
        {
            displayMeta.Referenced.Add(outMeta);
        }
        
        return displayMeta;
    }

    private static MetaUsage GetMetaUsage(IFlowItemDataWithTypes data)
    {
        // Presence of each type maps straight to the usage flag; with neither type set the result
        // is None.
        return data switch
        {
            { InboundType: not null, OutboundType: not null } => MetaUsage.Both,
            { InboundType: not null } => MetaUsage.Inbound,
            { OutboundType: not null } => MetaUsage.Outbound,
            _ => MetaUsage.None
        };
    }

    public static MetaUsage GetMetaUsage(this IFlowItemData data, string objectPath = null)
    {
        // Single- and dual-meta items resolve usage for the given path (null by default);
        // type-based items ignore the path. Any other item type throws a TransferException naming
        // its runtime type.
        return data switch
        {
            IFlowItemDataWithSingleMeta m => m.GetPathUsage(objectPath),
            IFlowItemDataWithDualMetas d => d.GetPathUsage(objectPath),
            IFlowItemDataWithTypes t => GetMetaUsage(t),
            _ => throw new TransferException(
                string.Format(Messages.UnexpectedItemDataTypeP0.Text, data.GetType().FullName))
        };
    }
    
    public static MetaUsage GetPathUsage(this IFlowItemDataWithTypes data, string path)
    {
        // One-sided items answer without looking at the path.
        if (data is { InboundType: null, OutboundType: not null })
        {
            return MetaUsage.Outbound;
        }
        
        if (data is { OutboundType: null, InboundType: not null })
        {
            return MetaUsage.Inbound;
        }
        
        // Equal types give Both, and this includes the case where both types are null, since
        // neither check above matches it.
        if (data.OutboundType == data.InboundType)
        {
            return MetaUsage.Both;
        }
        
        // From here the two types differ, so the display meta is a wrapper with "Input" and
        // "Output" children, and the path is validated against it.
        var meta = data.GetDisplayMeta();
        var objectPath = new ObjectPath(path);
        objectPath.Validate(meta);
        
        if (ReferenceEquals(objectPath.Meta, meta))
        {
            // A path that resolves to the wrapper itself counts as Both only when it is exactly
            // the item name, otherwise None.
            return path == data.Name ? MetaUsage.Both : MetaUsage.None;
        }

        var inRoot = new ObjectPath(meta, "Input");

        // Anything at or below the "Input" child is Inbound; every other resolved path falls to
        // Outbound.
        return (ReferenceEquals(inRoot.Meta, objectPath.Meta) || inRoot.IsAncestorOf(objectPath))
            ? MetaUsage.Inbound
            : MetaUsage.Outbound;
    }

    public static MetaUsage GetPathUsage(
        this IFlowItemDataWithDualMetas data, string objectPath, bool inboundIsBoth = true)
    {
        // This resolves through the IFlowItemData getters, so a failure is recorded in ErrorInfo
        // and reads as null. A missing outbound meta makes every path Inbound.
        if (data.GetOutboundMeta() == null)
        {
            return MetaUsage.Inbound;
        }

        if (data.GetInboundMeta() == null)
        {
            return MetaUsage.Outbound;
        }
        
        if (data.GetInboundMeta() == null || data.GetOutboundMeta() == null)
        {
            return MetaUsage.None;
        }

        // This code assumes the display meta references the inbound side at index 0 and the
        // outbound side at index 1, the same order GetDisplayMeta builds for type-based items.
        var objectPathTo = new ObjectPath(objectPath);
        var displayMeta = data.GetDisplayMeta();
        
        objectPathTo.Validate(displayMeta);
        
        if (ReferenceEquals(objectPathTo.Meta, displayMeta.GetReferencedAt(0)) || 
            displayMeta.GetReferencedAt(0).IsAncestorOf(objectPathTo))
        {
            // The inbound subtree reports Both by default; passing inboundIsBoth=false narrows it
            // to Inbound.
            return inboundIsBoth ? MetaUsage.Both : MetaUsage.Inbound;
        }

        if (ReferenceEquals(objectPathTo.Meta, displayMeta.GetReferencedAt(1)) 
            || displayMeta.GetReferencedAt(1).IsAncestorOf(objectPathTo))
        {
            return MetaUsage.Outbound;
        }

        // The root path matches only for items supporting anchor-to-top, when the path equals the
        // item name and resolves to the display meta itself.
        if (data is ISupportsAnchorToTop && data.Name == objectPath && inboundIsBoth && 
            ReferenceEquals(objectPathTo.Meta, displayMeta))
        {
            return MetaUsage.Both;
        }

        return MetaUsage.None;
    }

    private static bool ShowOutboundHeaders(this IFlowItemData data)
    {
        // Outbound headers depend only on the item's kind, not on whether its metas are present.
        return data is IFlowItemDataWithDualMetas or IFlowItemDataWithTypes;
    }

    private static bool ShowInboundHeaders(this IFlowItemData data)
    {
        // Single-meta items with no outbound side always show headers.
        if (data is IFlowItemDataWithSingleMeta && !data.HasOutboundMeta())
        {
            return true;
        }
        
        // Otherwise only record transformations whose inbound meta is flat (not a tree) show
        // inbound headers.
        return data.HasInboundMeta() && !data.GetInboundMeta().IsTree() && 
               data is DataflowItemDataRecordTransformation;
    }

    public static bool ShowHeaders(this IFlowItemData data) 
        => data.ShowOutboundHeaders() || data.ShowInboundHeaders();

    /// <summary>
    /// Map items are the only kind that hides messages.
    /// </summary>
    public static bool ShowMessages(this IFlowItemData data)
        => data is not DataflowItemDataMapBase;

    private static bool AreBothMetasSame(this IFlowItemData data)
    {
        if (!data.HasInboundMeta() || !data.HasInboundMeta())
        {
            return false;
        }

        // Only type-based items can report matching metas; every other kind returns false here.
        if (data is not IFlowItemDataWithTypes t)
        {
            return false;
        }

        // Compares the inbound and outbound Type objects directly.
        return t.InboundType == t.OutboundType;
    }

    public static bool IsDoubleTree(this IFlowItemData data)
    {
        // Items with any meta are never treated as double trees.
        if (data is IFlowItemDataWithAnyMeta)
        {
            return false;
        }
        
        // Example: types in=A, out=B gives a double tree, while in=A, out=A does not, because both
        // sides share one type.
        return data.HasInboundMeta() && data.HasOutboundMeta() && !data.AreBothMetasSame();
    }
    
    public static string GetTemplateName(this IFlowItemData data)
    {
        if (data == null)
        {
            return null;
        }

        // Passing true also includes attributes inherited from base classes; the first
        // FlowTemplateNameAttribute found wins, and null means none was found.
        var attributes = data.GetType().GetCustomAttributes(true);

        foreach (var attr in attributes)
        {
            if (attr is FlowTemplateNameAttribute dataFlowTemplateAttribute)
            {
                return dataFlowTemplateAttribute.Name;
            }
        }

        return null;
    }

    public static string GetLineageSourceInfo(this IFlowItemData itemData)
    {
        switch (itemData)
        {
            // Lookup maps and sequence generators are matched first, so they yield null even if
            // they implement the interfaces below.
            case DataflowItemDataLookupMapBase:
            case DataflowItemDataSequenceGenerator:
                return null;
            case ISupportsViewTableDataAndSchema source:
            {
                // When the connection's TableInfo has no name but the item has a DB layout, the
                // text is built from the connection title plus the layout's table name. Otherwise
                // the connection supplies its own detail text.
                return source is IHasDbLayout dbLayout && source.DbInfo?.TableInfo?.Name == null
                    ? $"{source.DbInfo?.GetTitleConnectionInfo()} + Table [{dbLayout.TableInfo.Name}]"
                    : source.DbInfo?.GetDetailWithTableName();
            }
            // File items give their path only when at least one FilePaths entry is not a
            // SharedResourceFilePath; otherwise matching moves on to the database case.
            case ISupportsEditFile file when itemData.FilePaths.FirstOrDefault(item => item is not SharedResourceFilePath) != null:
                return     file.FilePath;
            case IHasDbInfo db:
                // Same formatting rule as the view-table case above, for items that only implement
                // IHasDbInfo.
                return db is IHasDbLayout dbInfo && db.DbInfo?.TableInfo?.Name == null
                    ? $"{db.DbInfo?.GetTitleConnectionInfo()} + Table [{dbInfo.TableInfo.Name}]"
                    : db.DbInfo?.GetDetailWithTableName();

            default:
                return null;
        }
    }
    
    public static DatabaseInfo GetDatabaseInfo(this IFlowItemData itemData)
    {
        if (itemData is ISupportsViewTableDataAndSchema or IHasDbInfo)
        {
            // IHasDbInfo's DbInfo is preferred; the ISupportsViewTableDataAndSchema DbInfo is used
            // only when the first is missing or null.
            return (itemData as IHasDbInfo)?.DbInfo ?? (itemData is ISupportsViewTableDataAndSchema itemWithDbInfo
                ? itemWithDbInfo.DbInfo
                : null);
        }

        return null;
    }

    public static SharedConnection GetSharedConnection(this IContainsReferenceToAction data, IFlowRuntimeContext context)
    {
        // With no registered connections there is nothing to share, so the lookups below are
        // skipped.
        if (context.SharedConnectionManager.Connections.Count == 0) return null;

        // A connection is returned only when the item shares one and the manager reports that name
        // as a single instance.
        return data.SharingConnection && context.SharedConnectionManager.IsSingleInstance(data.SharedConnectionName)
            ? context.SharedConnectionManager.GetConnection(data.SharedConnectionName)
            : null;
    }

    public static bool HasReferencedOutputNode(this IFlowItemData data)
        => data.HasReferencedNode("Output");

    public static IFSConnection GetSharedCloudFileConnection(this IContainsReferenceToAction data, IFlowRuntimeContext context)
    {
        if (context.SharedConnectionManager.CloudFileConnections.Count == 0) return null;

        // Unlike GetSharedConnection, there is no single-instance check here.
        return data.SharingConnection
            ? context.SharedConnectionManager.GetCloudFileConnection(data.SharedConnectionName)
            : null;
    }

    public static object GetSharedRestApiConnection(this IContainsReferenceToAction data, IFlowRuntimeContext context)
    {
        if (context.SharedConnectionManager.RestApiConnections.Count == 0) return null;

        return data.SharingConnection
            ? context.SharedConnectionManager.GetRestApiConnection(data.SharedConnectionName)
            : null;
    }
    
    public static SharedConnection GetSharedCloudConnection(this IContainsReferenceToAction data, IFlowRuntimeContext context)
    {
        // Same rule as GetSharedConnection, but the early exit depends on the cloud file
        // connection count.
        if (context.SharedConnectionManager.CloudFileConnections.Count == 0) return null;

        return data.SharingConnection && context.SharedConnectionManager.IsSingleInstance(data.SharedConnectionName)
            ? context.SharedConnectionManager.GetConnection(data.SharedConnectionName)
            : null;
    }
    
    public static bool HasReferencedNode(this IFlowItemData data, params string[] nodeNames)
    {
        // Only the concrete DataflowItemDataWithDualMeta class is inspected; every other item
        // returns false.
        if (data is not DataflowItemDataWithDualMeta dataItem)
        {
            return false;
        }

        var displayMeta = dataItem.DisplayMeta;

        // Only the direct Referenced children are compared by name, and an empty nodeNames array
        // always gives false.
        return displayMeta != null && 
               displayMeta
                   .Referenced
                   .OfType<IMetaObject>()
                   .Any(item => nodeNames.Contains(item.Name));
    }

    public static void VerifyDetacheed(this ISupportsDetached item, FlowDocumentVerifier verifier, bool inputMandatory = false)
    {
        // The cast runs before IsDetached is checked, so the item must implement IFlowItemData
        // even when it isn't detached.
        IFlowItemData data = (IFlowItemData)item;
        if (!item.IsDetached)
        {
            return;
        }

        if (item.DetachedReturnDataType == DataType.Unknown)
        {
            // Both messages can be added in one call; neither check stops the other.
            verifier.AddMessage(data.Name, Messages.ReturnColumnNotSpecifiedForDetachedTransformation.Text);
        }

        if (item.DetachedParameters.Length == 0 && inputMandatory)
        {
            verifier.AddMessage(data.Name, Messages.NoParametersWereSpecifiedForDetachedTransformation.Text);
        }
    }

    public static bool TryCreateTable(this IFlowItemData itemData, DatabaseInfo dbInfo, out Core.Table table)
    {
        table = null;

        if (!CanCreateTable(itemData))
        {
            return false;
        }

        // The item's own table info is used unless it is missing or has a blank FullName, in which
        // case the target dbInfo's table info is used.
        var tableInfo = ((ISupportsViewTableDataAndSchema)itemData).DbInfo?.TableInfo;
        
        if (tableInfo is null || string.IsNullOrWhiteSpace(tableInfo.FullName))
        {
            tableInfo = dbInfo.TableInfo;
        }

        // Lookup maps build their own table; other items create it from their DB layout using the
        // chosen table name and the schema from dbInfo.
        table = itemData switch
        {
            DataflowItemDataDbLookupMap lookup => lookup.GetTable(),
            _ => ((DbLayout)((DataflowItemDataWithLayout)itemData).Layout)
                .CreateTable(new TableInfo(tableInfo?.Name, dbInfo.Schema)),
        };

        if (table is null)
        {
            return false;
        }

        // The table is switched to the target provider before the provider is asked to create it.
        table.ChangeProvider(dbInfo.GetProvider());

        // The result is whatever CreateTableIfDoesNotExist reports for the target database.
        return dbInfo.GetProvider().CreateTableIfDoesNotExist(dbInfo, table);
    }

    private static bool CanCreateTable(IFlowItemData itemData)
    {
        // Both conditions must hold: the item supports viewing table data, and it is either a DB
        // lookup map or has a DbLayout.
        return itemData is ISupportsViewTableDataAndSchema && itemData switch
        {
            DataflowItemDataDbLookupMap => true,
            DataflowItemDataWithLayout { Layout: DbLayout } => true,
            _ => false
        };
    }

    public static bool CanModifyCollection(this IFlowItemData data)
    {
        // Database sources and destinations are the only items whose collections can't be
        // modified.
        return data switch
        {
            DataflowItemDataDestinationDatabase => false,
            DataflowItemDataSourceDatabase => false,
            _ => true
        };
    }

    public static bool IsValidNode(this IFlowItemData data, ObjectPath path)
    {
        // If an item implements both transform interfaces, the inbound raw meta wins.
        var meta = data switch
        {
            ISupportsInboundMetaTransform inputTransform => inputTransform.InboundRawMeta,
            ISupportsOutboundMetaTransform outputTransform => outputTransform.OutboundRawMeta,
            _ => null,
        };
        
        // A path is accepted when there is no raw meta to check against or it has a single node;
        // otherwise it must validate against the raw meta.
        return meta == null || path.Nodes.Count == 1 || path.IsValid(meta);

    }

    public static void VerifyIncrementalFilePath(this IFlowItemData itemData, string name, string filePath, FlowDocumentVerifier verifier)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            verifier.AddMessage(name, Messages.IncrementalFilePathMustBeProvided.Text);
            // An empty path stops here, so the directory check below never sees it.
            return;
        }

        var directory = FilePath.GetDirectoryName(filePath);
        
        // The directory is checked through the verifier's document context.
        if (!FilePath.DirectoryExists(directory, verifier.DocumentContext))
        {
            verifier.AddMessage(name, string.Format(Messages.IncrementalFileDirectoryP0DoesNotExist.Text, directory));
        }
    }

    public static void ResetFile(this IFlowItemData itemData, string FilePath)
    {
        try
        {
            // The parameter named FilePath hides the FilePath type, so the type is reached as
            // Core.FilePath. An existing file is deleted.
            if (!string.IsNullOrWhiteSpace(FilePath) && Core.FilePath.FileExists(FilePath, null))
            {
                Core.FilePath.DeleteFile(FilePath, null);
            }
            else
            {
                var errorMessage = string.Empty;

                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    errorMessage = Messages.NoFilePathWasSpecified.Text;
                }
                else if (!Core.FilePath.FileExists(FilePath, null))
                {
                    // A non-blank path to a file that doesn't exist is treated as already reset
                    // and returns quietly.
                    return;
                }

                throw new TransferException(errorMessage, itemData.Name);
            }
        }
        catch (Exception ex)
        {
            // Every failure, including the TransferException thrown just above, is rethrown as a
            // TransferException carrying the message, inner exception and item name.
            throw new TransferException(ex.Message, ex, itemData.Name);
        }
    }

    public static string GetNameForSharedAction(this IFlowItemData itemData)
    {
        // Examples: a file source gives its file name without extension, a database source gives
        // "tableName_provider", and any other item gives an empty string.
        var name = itemData switch
        {
            DataflowItemDataSourceFile file => Path.GetFileNameWithoutExtension(file.FilePath),
            DataflowItemDataSourceDatabase db => $"{db.TableInfo.Name}_{db.DbInfo?.DataProvider}",
            _ => string.Empty
        };
       
        return name;
    }

    public static CatalogArtifactType GetCatalogArtifactType(this FlowDocumentItemAction action)
    {
        return GetCatalogArtifactType(action.ItemData);
    }

    private static CatalogArtifactType GetCatalogArtifactType(this IFlowItemData itemData)
    {
        // Items that don't implement IHasCatalogArtifactType cause a plain Exception rather than a
        // default value.
        if (itemData is IHasCatalogArtifactType hasArtifactType)
            return hasArtifactType.ArtifactType;
        
        throw new Exception(Messages.ItemdataIsNotSupportedByCatalog.Text);
    }
}
