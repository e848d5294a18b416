/*
 * Both ids are get-only with no initializer, so they stay Guid.Empty.
 */
namespace Selmerel.Transfer.AiAgent;

public class AiClientFunctionListBatchRequest : IAiRequestPacket
{
	public Guid RequestId { get; }
	public Guid ClientId { get; }
}
