namespace Selmerel.Core;

/// <summary>
/// How a parameterized value is entered in the UI: as a plain value, as a masked password, or
/// picked from a drop-down of keys.
/// </summary>
public enum NodeEntryKind
{
    Value,
    Password,
    KeyDropDown
}
