namespace Selmerel.Core;

/// <summary>
///     <para>Provides a light-weight interface for objects that can be persisted by Selmerel's Archive Manager</para>
/// </summary>
public interface IPersistable : INamed
{
    /// <summary>
    /// Redeclared with new over INamed.Name; both resolve to the same implementation in a single
    /// property.
    /// </summary>
    new string Name { get; set; }
    long Id { get; set; }
    string Description { get; set; }
    DateTime CreateDtTm { get; set; }
    DateTime UpdateDtTm { get; set; }
    string CreatedBy { get; set; }
    string UpdatedBy { get; set; }

    /// <summary>
    ///     <para>Structs that implement this interface need this property so they can be flagged as dirty</para>
    ///     <para>Classes shouldn't mess with this because it is already done by Persistable base class</para>
    /// </summary>
    bool IsDirty { get; set; }

    /// <summary>
    /// Marks a record with no stored copy yet.
    /// </summary>
    bool IsNewRecord { get; set; }
    /// <summary>
    /// Stores a hash of the saved state, used to compare against later edits.
    /// </summary>
    byte[] DirtyHashCode { get; set; }
}
