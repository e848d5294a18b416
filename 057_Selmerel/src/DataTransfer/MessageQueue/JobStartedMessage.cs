/*
 * Serializable record that pairs a job id with a host name.
 */
namespace Selmerel.DataTransfer.MessageQueue
{
	[Serializable]
	public record JobStartedMessage(long JobId, string Hostname);
}
