/*
 * Chooses whether an enum value is stored by its name or number.
 */
namespace Selmerel.Core{public enum EnumStorage
{
    Name,
    Value,
}}
