using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.ResourceCatalog;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Server.Server_Management.Persisters;

/// <summary>
/// Reads, saves, updates and deletes the HierarchicalFields row of a catalog artifact (the
/// artifact's field tree, keyed by ResourceCatalogId).
/// </summary>
public class HierarchicalFieldPersister : HostDbPersisterWithParams<HierarchicalFields>
{
    public HierarchicalFieldPersister(ICreatesConnection host) : base(host, false, false, false)
    {
    }

    public HierarchicalFieldPersister(DatabaseInfo databaseInfo) : base(databaseInfo, false, false, false)
    {
    }

    /// <summary>
    /// The field tree stored for the artifact, or null when none is stored.
    /// </summary>
    public HierarchicalFields GetHierarchicalFieldsByArtifactId(long resourceCatalogId)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.Metadata);
        return Query(new HierarchicalFieldsFilter { ResourceCatalogId = resourceCatalogId }, connection)
            .FirstOrDefault();
    }

    public void SaveHierarchicalField(HierarchicalFields hierarchicalFields)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        Save(hierarchicalFields, connection);
    }

    /// <summary>
    /// Stores the edited field tree for the artifact; false when the artifact has no stored tree.
    /// </summary>
    public bool UpdateHierachialFields(List<HierachialLayoutField> fields, long artifactId)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);

        var hierarchicalFields = Query(new HierarchicalFieldsFilter { ResourceCatalogId = artifactId }, connection)
            .FirstOrDefault();

        if (hierarchicalFields == null)
        {
            return false;
        }

        hierarchicalFields.FieldLayout = fields;
        return UpdateWithParameters(hierarchicalFields, connection) > 0;
    }

    public void DeleteHierarchicalFieldByArtifactID(long resourceCatalogId)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        DeleteHierarchicalFieldByArtifactID(resourceCatalogId, connection);
    }

    /// <summary>
    /// Deletes the artifact's rows on the caller's connection, so they roll back with the caller's
    /// transaction.
    /// </summary>
    public void DeleteHierarchicalFieldByArtifactID(long resourceCatalogId, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        var rows = Query(new HierarchicalFieldsFilter { ResourceCatalogId = resourceCatalogId }, connection, transaction)
            .ToList();

        foreach (var row in rows)
        {
            DeleteWithParameters(row, connection, transaction);
        }
    }
}
