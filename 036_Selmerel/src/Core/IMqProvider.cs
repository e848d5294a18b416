/*
 * Creates named channels and opens connections described by MqInfo.
 */
namespace Selmerel.Core;

public interface IMqProvider
{
    void CreateChannel(string channel);

    IMqConnection CreateConnection(MqInfo info);
}
