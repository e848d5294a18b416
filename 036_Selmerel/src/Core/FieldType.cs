/*
 * Names the kinds of value a field can hold.
 */
namespace Selmerel.Core;

public enum FieldType
{
    Text,
    Number,
    Date,
    Currency,
    Email,
    Phone,
    Address,
    Boolean,
    Percentage,
    Custom
}
