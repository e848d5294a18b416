/*
 * Outcomes of adding a relationship: success, error, or key field already in the child table.
 */
namespace Selmerel.Transfer;

public enum RelationshipAddResultType
{
    Success,
    Error,
    KeyFieldPresentInChildTable
}
