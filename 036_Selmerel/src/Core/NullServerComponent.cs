/*
 * Placeholder component that reports a given component type, stays NotStarted, and passes null to
 * its base.
 */
namespace Selmerel.Core;

public class NullServerComponent: ServerComponentBase
{
    public NullServerComponent(IServerComponentHost host,
        ServerComponentTypes componentType) : base(host, null)
    {
        ComponentType = componentType;
        Status = ServerComponentStatus.NotStarted;
    }

    protected override ServerComponentTypes ComponentType { get; }
}
