/*
 * Wraps a Guid in a reference object that converts implicitly to and from Guid and compares by the
 * wrapped value.
 */
using System.Diagnostics;

namespace Selmerel.Core;

[DebuggerDisplay("{GetType().Name} {Id}")]
public class IdRef
{
    public IdRef()
    { }

    public IdRef(Guid guid)
    {
        Id = guid;
    }

    public Guid Id { get; set; }

    public Guid ToGuid()
    {
        return Id;
    }

    private Guid MyId => Id;

    public static implicit operator Guid(IdRef? idRef)
    {
        // A null reference converts to Guid.Empty, so a missing IdRef can be passed where a Guid
        // is expected.
        return idRef?.Id ?? Guid.Empty;
    }

    public static implicit operator IdRef(Guid id)
    {
        return new IdRef(id);
    }

    public static bool operator ==(IdRef idRef, Guid id)
    {
        // A null reference is unequal to every Guid, Guid.Empty included, even though converting
        // null to Guid yields Guid.Empty.
        if (idRef is null)
            return false;

        return idRef.Id == id;
    }

    public static bool operator !=(IdRef? idRef, Guid id)
    {
        if (idRef is null)
            return true;

        return idRef.Id != id;
    }

    public override bool Equals(object? obj)
    {
        // Only another IdRef with the same Id is equal; a boxed Guid is not, even with the same
        // value.
        return obj is IdRef idRef && Id == idRef.Id;
    }

    public override int GetHashCode()
    {
        return MyId.GetHashCode();
    }

    public static readonly IdRef Empty = new IdRef(Guid.Empty);
}
