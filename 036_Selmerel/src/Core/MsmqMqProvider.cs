/*
 * MSMQ provider that builds MsMqConnection objects and creates queues. Any creation failure
 * becomes a CPException naming the channel and the original error.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

internal class MsmqMqProvider : MqProviderBase
{
	public override IMqConnection CreateConnection(MqInfo info)
	{
		return new MsMqConnection(info);
	}

	public override void CreateChannel(string channel)
	{
		try
		{
			MSMQ.Messaging.MessageQueue.Create(channel);
		}
		catch(Exception ex)
		{
			throw new CPException(String.Format(Messages.MessageQueueP0CouldNotBeCreated_P1.Text, channel, ex.Message), ex);
		}
	}
}
