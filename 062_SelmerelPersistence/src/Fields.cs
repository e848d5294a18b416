// ReSharper disable once CheckNamespace
namespace Selmerel.Persistence;

/// <summary>
/// Names of standard persisted fields; members are used by name, so renaming one changes what they
/// refer to.
/// </summary>
public enum Fields
{
    CreatedBy, 
    UpdatedBy,
    CrateDtTm,
    UpdateDtTm,
    Name,
    Description,
    Id,
    XmlData,
    Text
}
