/*
 * Pairs a tenant's GrpcMessage and ConnectionAction with the client's live IServerStreamWriter.
 * Whoever handles it can then write GrpcMessage replies back on that same stream.
 */
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Transfer.Server.Grpc;
using Selmerel.Transfer.Server.Grpc.Services;
using Grpc.Core;

namespace Selmerel.DataContracts
{
    public class GrpcClientConnectionMessage : IQueueMessage, IHasHostname
    {
        public string TenantName { get; set; }

        public IServerStreamWriter<GrpcMessage> ResponseStream { get; set; }

        public GrpcMessage Message { get; set; }

        public ConnectionAction ConnectionAction { get; set; }
    }
}
