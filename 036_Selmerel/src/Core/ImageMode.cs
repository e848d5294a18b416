namespace Selmerel.Core;

/// <summary>
/// The default value is Normal, because it is listed first.
/// </summary>
public enum ImageMode
{
    Normal,
    InError,
    Remove,
    Selected,
    Add,
    New,
    Disabled,
    Auto,
    Warn,
    FieldVerificationMode,
    MultiColor,
}
