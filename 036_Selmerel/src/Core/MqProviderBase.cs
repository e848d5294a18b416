/*
 * Base for queue providers, which create connections from MqInfo and channels by name.
 */
namespace Selmerel.Core;

internal abstract class MqProviderBase : IMqProvider
{
	public abstract IMqConnection CreateConnection(MqInfo info);
	public abstract void CreateChannel(string channel);
}
