/*
 * Gives each SCD field type a set of inbound mapping flags, held in one lookup table that is
 * filled once when the class is first used. Extension methods on ScdFieldType read that table so
 * callers can ask whether a field may or must be mapped from incoming data. Any field type without
 * an entry makes every lookup throw KeyNotFoundException, so each new enum member needs a line in
 * the static constructor.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal static class ScdFieldTypeProperties
{
    /// <summary>
    /// Maps each field type to its flags; it is written only in the static constructor and is only
    /// read after that.
    /// </summary>
    private static readonly Dictionary<ScdFieldType, ScdProperties> FieldProperties;

    static ScdFieldTypeProperties()
    {
        FieldProperties = new Dictionary<ScdFieldType, ScdProperties>();

        FieldProperties[ScdFieldType.ImplicitEffectiveDate] = ScdProperties.CanInboundMap;
        FieldProperties[ScdFieldType.ManualCurrentFlag] = ScdProperties.CanInboundMap;

        // Fields with CanInboundMap and MustInboundMap are optional to map but must be mapped once
        // they are present, so MustMap is true for them.
        FieldProperties[ScdFieldType.BusinessKey] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;

        FieldProperties[ScdFieldType.ManualEffectiveToDate] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;
        FieldProperties[ScdFieldType.ManualEffectiveFromDate] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;
        FieldProperties[ScdFieldType.EffectiveDateBusinessKey] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;

        // NoInboundMap fields, such as keys, job columns and history columns, are filled in by the
        // process and never by the incoming mapping.
        FieldProperties[ScdFieldType.SystemGenerated] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SurrogateKey] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.ManualVersion] = ScdProperties.NoInboundMap;

        FieldProperties[ScdFieldType.SCD4CurrentType1] = ScdProperties.CanInboundMap;
        FieldProperties[ScdFieldType.SCD4CurrentFlag] = ScdProperties.CanInboundMap;

        FieldProperties[ScdFieldType.SCD4HistoryEffectiveSequence] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SCD4HistoryIsCurrent] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SCD4HistoryEffectiveToDate] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SCD4HistoryEffectiveFromDate] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SCD4HistorySurrogateKey] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SCD4HistoryIsDeleted] = ScdProperties.NoInboundMap;

        FieldProperties[ScdFieldType.SCD3CurrentEffectiveToDate] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;
        FieldProperties[ScdFieldType.SCD3CurrentEffectiveFromDate] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SCD3PreviousValue] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;
        FieldProperties[ScdFieldType.SCD3EffectiveDateSequence] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.SCD3CurrentFlag] = ScdProperties.CanInboundMap;
        FieldProperties[ScdFieldType.SCD3CurrentMarker] = ScdProperties.NoInboundMap;

        FieldProperties[ScdFieldType.ChangeComments] = ScdProperties.CanInboundMap;
        FieldProperties[ScdFieldType.InsertedByJobID] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.UpdatedByJobID] = ScdProperties.NoInboundMap;
        FieldProperties[ScdFieldType.JobActionDate] = ScdProperties.NoInboundMap;

        FieldProperties[ScdFieldType.Correction] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;
        FieldProperties[ScdFieldType.SCD3InitialValue] = ScdProperties.CanInboundMap;

        FieldProperties[ScdFieldType.DeletedFlag] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;
        FieldProperties[ScdFieldType.BatchID] = ScdProperties.CanInboundMap | ScdProperties.MustInboundMap;

        FieldProperties[ScdFieldType.RowOperation] = ScdProperties.CanInboundMap;

        FieldProperties[ScdFieldType.IsCurrentImplicit] = ScdProperties.NoInboundMap;
    }

    /// <summary>
    /// Enum.HasFlag returns true only when every bit in flags is set, so passing CanInboundMap |
    /// MustInboundMap is true only for the entries that combine both.
    /// </summary>
    public static bool HasFlag(this ScdFieldType fieldType, ScdProperties flags)
    {
        return FieldProperties[fieldType].HasFlag(flags);
    }

    /// <summary>
    /// CanInsert, CanUpdate and CanMap all test the same CanInboundMap bit, so they give the same
    /// answer for any field type.
    /// </summary>
    public static bool CanInsert(this ScdFieldType fieldType)
    {
        return FieldProperties[fieldType].HasFlag(ScdProperties.CanInboundMap);
    }

    public static bool CanUpdate(this ScdFieldType fieldType)
    {
        return FieldProperties[fieldType].HasFlag(ScdProperties.CanInboundMap);
    }

    public static bool CanMap(this ScdFieldType fieldType)
    {
        return FieldProperties[fieldType].HasFlag(ScdProperties.CanInboundMap);
    }

    /// <summary>
    /// For example, BusinessKey returns true here and ManualCurrentFlag returns false, because only
    /// the first entry includes MustInboundMap.
    /// </summary>
    public static bool MustMap(this ScdFieldType fieldType)
    {
        return FieldProperties[fieldType].HasFlag(ScdProperties.MustInboundMap);
    }
}
