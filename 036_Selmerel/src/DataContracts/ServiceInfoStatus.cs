namespace Selmerel.DataContracts;

/// <summary>
/// The states written, by name, to the Status of a <see cref="ServiceInfo"/> row: Alive while the
/// service gives heartbeats, Dead once they have stopped.
/// </summary>
public enum ServiceInfoStatus
{
    Alive,
    Dead
}
