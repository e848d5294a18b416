/*
 * Outcome of processing one row: success, failure or schema violation.
 */
namespace Selmerel.OData;

public enum ODataRowStatus
{
    OK,
    Failed,
    SchemaViolation,
}
