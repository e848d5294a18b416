/*
 * Join cardinality; OneToOne is 0 and therefore the default, and there is no many-to-many member.
 */
namespace Selmerel.Core;

public enum JoinCardinality
{
    OneToOne,
    OneToMany,
}
