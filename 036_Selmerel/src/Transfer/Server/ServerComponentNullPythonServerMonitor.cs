/*
 * Fills the PythonServerMonitor slot with a null component whose start does nothing.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class ServerComponentNullPythonServerMonitor(IServerComponentHost host) : Selmerel.Core.NullServerComponent(host, ServerComponentTypes.PythonServerMonitor)
{
	protected override ServerComponentTypes ComponentType => ServerComponentTypes.PythonServerMonitor;

	protected override void OnStart() { }
}
