/*
 * Holds the context for verifying one named dimensional-model entity; derived classes supply it
 * through the protected constructor and use the helpers to count or select layout fields by SCD
 * type, fact type or name.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
namespace Selmerel.Transfer.Dataflow;

public class DimensionalModelEntityVerifier
{
    protected DimensionalModelEntityVerifier(FlowDocumentVerifier verifier, string name, DatabaseInfo dbInfo,
        BaseLayout layout)
    {
        Layout = layout;
        Name   = name;
        DbInfo = dbInfo;
        Verifier = verifier;
    }

    protected readonly DatabaseInfo    DbInfo;
    protected readonly BaseLayout      Layout;
    protected readonly string          Name;
    protected readonly FlowDocumentVerifier Verifier;

    /// <summary>
    /// The cast throws InvalidCastException when the layout is not a DbLayout, and every helper
    /// goes through it.
    /// </summary>
    protected DbLayout DbLayout => (DbLayout)Layout;

    protected int GetCountWithScdFieldType(ScdFieldType fieldType) => DbLayout.DbFields.Count(field => field.ScdFieldType == fieldType);

    /// <summary>
    /// ToArray takes a snapshot, so later enumeration sees the fields as they were at the call.
    /// </summary>
    protected IEnumerable<DbLayoutField> GetFieldsWithScdFieldType(ScdFieldType fieldType) => DbLayout.DbFields.Where(field => field.ScdFieldType == fieldType).ToArray();

    protected int GetCountWithFactFieldType(FactFieldType fieldType) => DbLayout.DbFields.Count(field => field.FactFieldType == fieldType);

    protected IEnumerable<DbLayoutField> GetFieldsWithFactFieldType(FactFieldType fieldType) => DbLayout.DbFields.Where(field => field.FactFieldType == fieldType).ToArray();

    /// <summary>
    /// Lazy, unlike the other field lists: the filter matches five SCD kinds and reruns on each
    /// enumeration.
    /// </summary>
    protected IEnumerable<DbLayoutField> GetFieldsMarkedAsRowIdentifiers() => DbLayout.DbFields.Where(field => field.ScdFieldType is ScdFieldType.EffectiveDate
        or ScdFieldType.EffectiveDateWithDefault or ScdFieldType.ExpirationDate or ScdFieldType.WhetherActive or ScdFieldType.VersionNumber);

    /// <summary>
    /// Exact, case-sensitive match; returns the first such field, or null when none matches.
    /// </summary>
    protected DbLayoutField? GetFieldByName(string name) => DbLayout.DbFields.FirstOrDefault(field => field.Name == name);
}
