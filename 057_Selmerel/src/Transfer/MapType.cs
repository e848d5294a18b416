/*
 * Kinds of transfer map; Data, member zero, is the default value. Members take their ordinals from
 * their position, so inserting one renumbers every value after it.
 */
namespace Selmerel.Transfer
{
    public enum MapType
    {
        Data,
        Scope,
        UserAnchor,
        Link,
        Collection,
        CompositeReference,
        Continuous,
        DenormalizedMap,
        ManyToOne,
        Object,
        ObjectToObject,
        ObjectToObjectCurrentLevelOnly,
        ObjectToObjectPreserveType,
        OneToMany,
        Parameter,
        Plain,
        RuleMap,
        Variable,
        Dynamic
    }
}
