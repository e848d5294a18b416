/*
 * Describes a parent-child link between two named objects, with aliases, cardinality, relationship
 * type, constraint name and an untyped list of linked fields.
 */
using System.Collections;

namespace Selmerel.Core;

public interface IRelationship
{
    string ParentAlias { get; set; }
    string ChildAlias { get; set; }
    string ChildObjectName { get; }
    string ParentObjectName { get; }
    RelationshipCardinality Cardinality { get; }
    RelationshipType RelationshipType { get; }
    string ConstraintName { get; set; }

    IList Fields { get; }
}
