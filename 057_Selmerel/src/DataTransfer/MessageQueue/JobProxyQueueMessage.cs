/*
 * Queue message that adds a Job to the StringWrapper base.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.MessageQueue;

public class JobProxyQueueMessage : StringWrapper
{
	public Job Job { get; set; }
}
