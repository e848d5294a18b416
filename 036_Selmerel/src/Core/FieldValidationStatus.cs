/*
 * Records a field's validation outcome, with Pending as the zero default.
 */
namespace Selmerel.Core;

public enum FieldValidationStatus
{
    Pending,
    Passed,
    Failed,
    Warning
}
