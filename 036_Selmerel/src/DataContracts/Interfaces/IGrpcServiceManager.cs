using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataContracts.Interfaces;

/// <summary>
/// The communication channel to clients connected over gRPC; besides sending messages it can send
/// a request to a client and wait for the client's answer.
/// </summary>
public interface IGrpcServiceManager : ICommunicationChannel
{
    Task<IAiResponsePacket> SendContextRequestSync(IAiRequestPacket aiRequestPacket, CancellationToken cancellationToken = default);
}
