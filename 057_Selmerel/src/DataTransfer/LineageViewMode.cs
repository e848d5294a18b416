namespace Selmerel.DataTransfer;

/// <summary>
/// Records which context a lineage lookup used; Invalid marks a lookup whose object could not be
/// resolved.
/// </summary>
public enum LineageViewMode
{
    /// <summary>
    /// Lineage lookup was performed using field as context.
    /// </summary>
    Field,
    /// <summary>
    /// Lineage lookup was performed using object as context.
    /// </summary>
    Object,
    /// <summary>
    /// Lineage lookup was performed using document as context.
    /// </summary>
    Document,
    /// <summary>
    /// Lookup was performed on an invalid object.
    /// </summary>
    Invalid
}
