/*
 * Array-based mirrors of the mapping types, in which the observable collection of lookup inputs
 * and the nested objects become plain arrays and array wrappers. Implicit operators convert in
 * both directions: MapLookupArray turns the input mappings into an array or back into a new
 * collection, EntityMappingArray converts its nested lookup through those operators, and
 * EntityMappingGroupArray converts each mapping in turn. Only the containers are copied, so the
 * LookupInputMapping objects and the SourceColumn arrays are shared between the two forms.
 */
using System.Linq;

namespace Selmerel.Transfer;

public class MapLookupArray
{
    public string LookupEntity { get; set; }

    public string LookupOutputField { get; set; }

    public LookupInputMapping[] InputMappings { get; set; }

    /// <summary>
    /// A null InputMappings stays null rather than becoming an empty array.
    /// </summary>
    public static implicit operator MapLookupArray(MapLookup lookup)
    {
        var array = new MapLookupArray
        {
            LookupEntity = lookup.LookupEntity,
            LookupOutputField = lookup.LookupOutputField,
            InputMappings = lookup.InputMappings?.ToArray()
        };

        return array;
    }

    /// <summary>
    /// new(array.InputMappings) builds an ObservableCollection from the array; a null array leaves
    /// InputMappings null.
    /// </summary>
    public static implicit operator MapLookup(MapLookupArray array)
    {
        return new MapLookup
        {
            LookupEntity = array.LookupEntity,
            LookupOutputField = array.LookupOutputField,
            InputMappings = array.InputMappings is null 
                ? default 
                : new(array.InputMappings)
        };
    }
}

public class EntityMappingArray
{
    public string Expression { get; set; }
    
    /// <summary>
    /// Assigned by reference in both conversions, so the array and mapping forms share one string
    /// array.
    /// </summary>
    public string[] SourceColumn { get; set; }

    public string TargetColumn { get; set; }

    public string MappingType { get; set; }

    public MapLookupArray Lookup { get; set; }

    /// <summary>
    /// The lookup is converted only when present, and a null lookup stays null.
    /// </summary>
    public static implicit operator EntityMappingArray(EntityMapping mapping)
    {
        var array = new EntityMappingArray
        {
            Expression = mapping.Expression,
            SourceColumn = mapping.SourceColumn,
            TargetColumn = mapping.TargetColumn,
            MappingType = mapping.MappingType,
            Lookup = mapping.Lookup is { } ? (MapLookupArray)mapping.Lookup : null
        };

        return array;
    }

    public static implicit operator EntityMapping(EntityMappingArray array)
    {
        var mapping = new EntityMapping
        {
            Expression = array.Expression,
            SourceColumn = array.SourceColumn,
            TargetColumn = array.TargetColumn,
            MappingType = array.MappingType,
            Lookup = array.Lookup is { } ? (MapLookup)array.Lookup : null
        };

        return mapping;
    }
}

public class EntityMappingGroupArray
{
    public string SourceEntity { get; set; }

    public string TargetEntity { get; set; }

    public EntityMappingArray[] EntityMappings { get; set; }

    /// <summary>
    /// A null EntityMappings stays null in the array form.
    /// </summary>
    public static implicit operator EntityMappingGroupArray(EntityMappingGroup group)
    {
        var array = new EntityMappingGroupArray
        {
            SourceEntity = group.SourceEntity,
            TargetEntity = group.TargetEntity,
            EntityMappings = group.EntityMappings?.Select(m => (EntityMappingArray)m).ToArray()
        };

        return array;
    }

    /// <summary>
    /// Unlike the opposite direction, a null EntityMappings here becomes an empty collection
    /// because `?? []` supplies an empty sequence. A round trip therefore turns null into empty.
    /// </summary>
    public static implicit operator EntityMappingGroup(EntityMappingGroupArray array)
    {
        var group = new EntityMappingGroup
        {
            SourceEntity = array.SourceEntity,
            TargetEntity = array.TargetEntity,
            EntityMappings = new (array.EntityMappings?.Select(m => (EntityMapping)m)??[])
        };

        return group;
    }
}
