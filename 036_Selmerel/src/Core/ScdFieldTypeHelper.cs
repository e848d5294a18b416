using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core;

/// <summary>
/// Helper class that provides functionality for working with ScdFieldType enum.
/// </summary>
public static class ScdFieldTypeHelper
{
    /// <summary>
    /// Gets the list of field types that are applicable for a given data type.
    /// </summary>
    /// <param name="dataType">The data type of the field.</param>
    /// <param name="excludeSCD3and6">If true, SCD3 and SCD6 options will be excluded from the list.</param>
    /// <returns>An enumerable of <see cref="ScdFieldType"/> that are applicable for the given data type.</returns>
    public static IEnumerable<ScdFieldType> GetApplicableFieldTypes(DataType dataType, bool excludeSCD3and6 = false)
    {
        // The excluding set is a prefix of the full set, so the flag only drops the SCD3 and SCD6
        // roles and keeps NotUsed, Scd1 and Scd2 for every type.
        var alwaysApplicable = excludeSCD3and6 ? AlwaysApplicableExcludingSCD3and6 : AlwaysApplicable;
        return dataType switch
        {
            DataType.Integer => new[]
            {
                ScdFieldType.BusinessKey, ScdFieldType.WhetherActive, ScdFieldType.SurrogateKey,
                ScdFieldType.VersionNumber, ScdFieldType.PreviousSurrogateKey, ScdFieldType.PlaceHolderDimension
            }.Concat(alwaysApplicable),
            DataType.Real => alwaysApplicable,
            DataType.Boolean => new[] { ScdFieldType.WhetherActive, ScdFieldType.PlaceHolderDimension }.Concat(
                alwaysApplicable),
            DataType.String or DataType.Guid => new[] { ScdFieldType.BusinessKey }.Concat(alwaysApplicable),
            DataType.Date or DataType.DateTimeWithOffset => new[]
                { ScdFieldType.EffectiveDate, ScdFieldType.ExpirationDate }.Concat(alwaysApplicable),
            _ => alwaysApplicable
        };
    }

    /// <summary>
    /// Gets the default <see cref="ScdFieldType"/> for a given <see cref="DataModelEntityType"/>.
    /// </summary>
    /// <param name="entityType">The <see cref="DataModelEntityType"/> of the entity.</param>
    /// <param name="availableFieldTypes">Types of available data model SCDs</param>
    /// <returns>The default <see cref="ScdFieldType"/> for the given <see cref="DataModelEntityType"/>.</returns>
    public static ScdFieldType GetDefaultType(DataModelEntityType entityType,
        IEnumerable<ScdFieldType> availableFieldTypes)
    {
        // Entity kinds without a dedicated default, including All, fall back to NotUsed.
        var defaultType = entityType switch
        {
            DataModelEntityType.DvHub => ScdFieldType.BusinessKey,
            DataModelEntityType.DvLink => ScdFieldType.HubHashKey,
            DataModelEntityType.DvSatellite => ScdFieldType.Attribute,
            DataModelEntityType.All => ScdFieldType.NotUsed,
            _ => ScdFieldType.NotUsed
        };
        // The default is only returned when the caller offers it; otherwise NotUsed is used, so
        // callers should include NotUsed in availableFieldTypes.
        return availableFieldTypes.Contains(defaultType) ? defaultType : ScdFieldType.NotUsed;
    }

    /// <summary>
    /// Appended after the type-specific roles for dimension fields, so every data type can at least
    /// take these.
    /// </summary>
    public static readonly ScdFieldType[] AlwaysApplicable =
    [
        ScdFieldType.NotUsed, ScdFieldType.Scd1, ScdFieldType.Scd2, ScdFieldType.Scd6Current,
        ScdFieldType.Scd6Previous, ScdFieldType.Scd3Current, ScdFieldType.Scd3Original
    ];

    public static readonly ScdFieldType[] AlwaysApplicableExcludingSCD3and6 =
        [ScdFieldType.NotUsed, ScdFieldType.Scd1, ScdFieldType.Scd2];

    /// <summary>
    /// Empty, so the DV methods that pass it as the common set add nothing beyond their
    /// type-specific roles.
    /// </summary>
    public static readonly ScdFieldType[] DVAlwaysApplicableOnEveryType = [];

    public static readonly ScdFieldType[] DVAlwaysApplicable = [ScdFieldType.LoadDataSource, ScdFieldType.LoadDateTime];

    /// <summary>
    /// Gets SCD field types applicable to DV Hub fields with the specified data type.
    /// </summary>
    /// <param name="dataType">The data type of the field.</param>
    /// <returns>Enumerable of <see cref="ScdFieldType"/></returns>
    public static IEnumerable<ScdFieldType> GetHubFieldTypes(DataType dataType)
    {
        // Boolean and unlisted types yield an empty list, so a hub field of those types has no
        // applicable role.
        var applicableFieldsForType = dataType switch
        {
            DataType.Integer => [ScdFieldType.BusinessKey],
            DataType.Real => [ScdFieldType.BusinessKey],
            DataType.Boolean => [],
            DataType.String => [ScdFieldType.BusinessKey, ScdFieldType.HashSurrogateKey, ScdFieldType.LoadDataSource],
            DataType.Date => [ScdFieldType.LoadDateTime, ScdFieldType.BusinessKey,],
            DataType.DateTimeWithOffset => [ScdFieldType.LoadDateTime, ScdFieldType.BusinessKey],
            _ => new List<ScdFieldType>()
        };


        // For date types only the specific roles are returned; for other types the empty common
        // set is appended.
        return FilterByDateDataType(dataType, applicableFieldsForType, DVAlwaysApplicableOnEveryType);
    }

    /// <summary>
    /// Gets all available <see cref="ScdFieldType"/>s for the DV Hub.
    /// </summary>
    /// <returns>Enumerable of <see cref="ScdFieldType"/></returns>
    public static IEnumerable<ScdFieldType> GetAllHubFieldTypes()
    {
        // Unlike the per-type method, the full hub list includes LoadDataSource and LoadDateTime
        // from DVAlwaysApplicable regardless of type.
        var specificApplicableTypes = new List<ScdFieldType> { ScdFieldType.BusinessKey, ScdFieldType.HashSurrogateKey };
        return DVAlwaysApplicable.Concat(specificApplicableTypes);
    }

    /// <summary>
    /// Gets the primary <see cref="ScdFieldType"/> for the specified data model entity type.
    /// </summary>
    /// <param name="entityType">The data model entity type.</param>
    /// <returns>The primary <see cref="ScdFieldType"/> for the entity type.</returns>
    public static ScdFieldType GetPrimaryFieldType(DataModelEntityType entityType)
    {
        // Only hubs and links have a hash key as primary field; satellites and other kinds report
        // NotUsed.
        return entityType == DataModelEntityType.DvHub || entityType == DataModelEntityType.DvLink
            ? ScdFieldType.HashSurrogateKey
            : ScdFieldType.NotUsed;
    }

    /// <summary>
    /// Gets the applicable <see cref="ScdFieldType"/>s for a satellite based on the data type.
    /// </summary>
    /// <param name="dataType">The data type.</param>
    /// <returns>Enumerable of <see cref="ScdFieldType"/></returns>
    public static IEnumerable<ScdFieldType> GetSatelliteFieldTypes(DataType dataType)
    {
        // The target is inferred as a list, so the Add below works on each branch, including the
        // empty fallback.
        var specificApplicableTypes = dataType switch
        {
            DataType.String =>
            [
                ScdFieldType.HashSurrogateKey, ScdFieldType.SatelliteHash, ScdFieldType.LoadDataSource,
                ScdFieldType.MultiActiveIdentifier
            ],
            DataType.Date => [ScdFieldType.LoadDateTime],
            DataType.Integer => [ScdFieldType.MultiActiveIdentifier],
            DataType.DateTimeWithOffset => [ScdFieldType.LoadDateTime],
            _ => new List<ScdFieldType>()
        };

        // Attribute is added for every data type, so a satellite field always has at least one
        // role.
        specificApplicableTypes.Add(ScdFieldType.Attribute);

        return FilterByDateDataType(dataType, specificApplicableTypes, DVAlwaysApplicableOnEveryType);
    }

    /// <summary>
    /// Gets all <see cref="ScdFieldType"/>s for a satellite.
    /// </summary>
    /// <returns>Enumerable of <see cref="ScdFieldType"/></returns>
    public static IEnumerable<ScdFieldType> GetAllSatelliteFieldTypes()
    {
        // The full satellite list omits MultiActiveIdentifier, which the per-type method offers
        // for String and Integer.
        var specificApplicableTypes = new List<ScdFieldType>
        {
            ScdFieldType.HashSurrogateKey, ScdFieldType.SatelliteHash, ScdFieldType.Attribute
        };
        return DVAlwaysApplicable.Concat(specificApplicableTypes);
    }

    /// <summary>
    /// Gets the satellite <see cref="ScdFieldType"/>s for a given data type for effectivity satellite
    /// </summary>
    /// <param name="dataType">The data type.</param>
    /// <returns>Enumerable of <see cref="ScdFieldType"/></returns>

    public static IEnumerable<ScdFieldType> GetEffectivitySatelliteFieldTypes(DataType dataType)
    {
        // Hub roles never contain Attribute, so the RemoveAll leaves the list unchanged.
        var applicableFieldTypes = GetHubFieldTypes(dataType).ToList();
        applicableFieldTypes.RemoveAll(e => e is ScdFieldType.Attribute);
        var  specificApplicableTypes = new List<ScdFieldType>();
        
        // Only String fields can be a driving key; for other types the result is just the hub
        // roles, and for date types it is empty because date types drop the common set.
        if (dataType == DataType.String)
        {
            specificApplicableTypes.Add(ScdFieldType.DrivingKey);
        }
        
        // The hub roles are passed as the common set, so for date types they are discarded and the
        // result is empty.
        return FilterByDateDataType(dataType, specificApplicableTypes, applicableFieldTypes);
    }
    
    /// <summary>
    /// Gets the links <see cref="ScdFieldType"/>s for a given data type
    /// </summary>
    /// <param name="dataType">The data type.</param>
    /// <returns>Enumerable of <see cref="ScdFieldType"/></returns>
    public static IEnumerable<ScdFieldType> GetLinkFieldTypes(DataType dataType)
    {
        // Real, Boolean and unlisted types give no link role.
        var specificApplicableTypes = dataType switch
        {
            DataType.Integer => [ScdFieldType.TransactionId],
            DataType.Real => [],
            DataType.Boolean => [],
            DataType.String =>
            [
                ScdFieldType.HashSurrogateKey, ScdFieldType.TransactionId, ScdFieldType.HubHashKey, ScdFieldType.LoadDataSource
            ],
            DataType.Date => [ScdFieldType.LoadDateTime],
            DataType.DateTimeWithOffset => [ScdFieldType.LoadDateTime],
            _ => new List<ScdFieldType>()
        };


        return FilterByDateDataType(dataType, specificApplicableTypes, DVAlwaysApplicableOnEveryType);
    }

    /// <summary>
    /// Gets all link <see cref="ScdFieldType"/>s.
    /// </summary>
    /// <returns>Enumerable of <see cref="ScdFieldType"/></returns>
    public static IEnumerable<ScdFieldType> GetAllLinkFieldTypes()
    {
        // Concatenated after LoadDataSource and LoadDateTime, so the full link list starts with
        // the load roles.
        var specificApplicableTypes = new List<ScdFieldType>
            { ScdFieldType.HashSurrogateKey, ScdFieldType.TransactionId, ScdFieldType.HubHashKey };
        return DVAlwaysApplicable.Concat(specificApplicableTypes);
    }

    /// <summary>
    /// Determines if a ScdFieldType requires a default value.
    /// </summary>
    /// <param name="fieldType">The ScdFieldType to check.</param>
    /// <returns>True if the field type requires a default value; otherwise, false.</returns>
    public static bool RequiresDefaultValue(ScdFieldType fieldType)
    {
        // Returns true for the dimension roles, NotUsed and NoUpdate; key, date and all DV roles
        // return false.
        return fieldType switch
        {
            ScdFieldType.NotUsed => true,
            ScdFieldType.Scd1 => true,
            ScdFieldType.Scd1Change => true,
            ScdFieldType.Scd1Current => true,
            ScdFieldType.Scd2 => true,
            ScdFieldType.Scd2Change => true,
            ScdFieldType.Scd3Current => true,
            ScdFieldType.Scd3Original => true,
            ScdFieldType.Scd6Current => true,
            ScdFieldType.Scd6Previous => true,
            ScdFieldType.NoUpdate => true,
            _ => false
        };
    }

    /// <summary>
    /// Date and DateTimeWithOffset take only their specific roles; every other type also gets
    /// commonFieldTypes appended after them.
    /// </summary>
    private static IEnumerable<ScdFieldType> FilterByDateDataType(DataType dataType, IEnumerable<ScdFieldType> specificTypes,
        IEnumerable<ScdFieldType> commonFieldTypes)
    {
        if (dataType is DataType.Date or DataType.DateTimeWithOffset)
        {
            return specificTypes;
        }

        return specificTypes.Concat(commonFieldTypes);
    }
}
