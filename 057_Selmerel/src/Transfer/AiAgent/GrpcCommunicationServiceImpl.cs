/*
 * Serves the two-way gRPC stream that remote clients keep open with this host, and writes messages
 * back down those streams. GrpcStream reads each incoming message and records its tenant in
 * TenantContext. On a handshake it registers the response stream with the shared
 * GrpcConnectionManager; every other message goes to MessageReceived subscribers. SendMessage
 * finds the target client's stream and write lock in that same manager, so a client can be written
 * to only after its handshake is registered and until its stream ends and is removed.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.AiAgent.Utils;
using Selmerel.Transfer.Server.Grpc;
using Grpc.Core;
using System.Collections.Concurrent;
using System.Net.Sockets;

namespace Selmerel.Transfer.AiAgent
{
    public class GrpcCommunicationServiceImpl : GrpcCommunication.GrpcCommunicationBase
    {
        private readonly GrpcConnectionManager _grpcConnectionManager;
        
        /// <summary>
        /// Raised synchronously inside the read loop for each non-handshake message, so a slow
        /// handler delays reading that client's next message.
        /// </summary>
        public event Action<GrpcMessage> MessageReceived;

        public GrpcCommunicationServiceImpl(GrpcConnectionManager grpcConnectionManager)
        {
            _grpcConnectionManager = grpcConnectionManager;
        }

        public override async Task GrpcStream(
            IAsyncStreamReader<GrpcMessage> requestStream,
            IServerStreamWriter<GrpcMessage> responseStream,
            ServerCallContext context)
        {
            // Holds the most recent message so that the finally block can remove the client id it
            // carries, whether the stream ends normally, by cancellation or by an error.
            var lastGrpcMessage = new GrpcMessage();
            try
            {
                while (await requestStream.MoveNext(context.CancellationToken))
                {
                    try
                    {
                        var grpcMessage = requestStream.Current;
                        lastGrpcMessage = grpcMessage;
                        // Set before any handling so that RaiseErrorEvent, which looks up the host
                        // by TenantContext.TenantName, reports against this message's tenant.
                        TenantContext.TenantName = grpcMessage.TenantName;
                        if (grpcMessage.IsHandshake)
                        {
                            // Guid.Parse throws FormatException for a client id that is not a
                            // GUID, and that ends the whole stream through the outer catch. A
                            // handshake from a client that is already registered is skipped, and
                            // its stored stream is kept.
                            if (_grpcConnectionManager.IsClientExist(Guid.Parse(grpcMessage.ClientId)))
                            {
                                continue;
                            }

                            _grpcConnectionManager.UpdateConnectionInfo(grpcMessage, responseStream);
                            RaiseServerEvent("Initial handshake message received from tenant " + grpcMessage.TenantName);
                            continue;
                        }

                        RaiseServerEvent("Message received from tenant " + grpcMessage.TenantName);
                        MessageReceived?.Invoke(grpcMessage);
                    }
                    catch (RpcException)
                    {
                        // A rethrown RpcException still reaches the outer catch, which logs it and
                        // wraps it in a new RpcException with Internal status.
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseServerEvent("gRPC communication service failed", ServerEventSeverity.Error);
                RaiseErrorEvent(ex);
                throw new RpcException(new Status(StatusCode.Internal, "gRPC communication service failed", ex));
            }
            finally
            {
                RaiseServerEvent("gRPC streaming removing from finally block");
                _grpcConnectionManager.RemoveConnectionInfo(lastGrpcMessage);
            }
        }

        /// <summary>
        /// Cancellation becomes an RpcException with Cancelled status and any other failure becomes
        /// one with Internal status, both after logging. When the client has no lock or stream
        /// registered, nothing is written and nothing is thrown.
        /// </summary>
        public async Task SendMessage(GrpcMessage message,CancellationToken cancellationToken = default)
        {
            try
            {
                await SendMessageToClient(message, cancellationToken);
            }
            catch (OperationCanceledException ex)
            {
                RaiseServerEvent("Send Message Operation cancelled", ServerEventSeverity.Error);
                RaiseErrorEvent(ex);
                throw new RpcException(new Status(StatusCode.Cancelled, "Send Message Operation cancelled"));
            }
            catch (Exception ex)
            {
                RaiseServerEvent("Failed to send message", ServerEventSeverity.Error);
                RaiseErrorEvent(ex);
                throw new RpcException(new Status(StatusCode.Internal, "Failed to send message ", ex));
            }
        }

        private async Task SendMessageToClient(GrpcMessage message, CancellationToken cancellationToken)
        {
            // A missing lock means no handshake is registered for this ClientId, so the message is
            // dropped with a warning.
            var clientWriteLock = _grpcConnectionManager.GetClientWriteLock(message.ClientId);
            if (clientWriteLock == null)
            {
                RaiseServerEvent("No write lock found for client " + message.ClientId, ServerEventSeverity.Warning);
                return;
            }

            // The semaphore has one slot, so concurrent senders to the same client write one at a
            // time; gRPC allows only one pending write per stream.
            await clientWriteLock.WaitAsync(cancellationToken);
            try
            {
                RaiseServerEvent("Writing message to stream...");
                // Checked again after the lock is acquired, because cancellation may have been
                // requested while waiting.
                cancellationToken.ThrowIfCancellationRequested();
                var clientStream = _grpcConnectionManager.GetClientStream(message.ClientId);
                if (clientStream == null)
                {
                    return;
                }
                await clientStream.WriteAsync(message);
                RaiseServerEvent("Message written to stream successfully");
            }
            catch (Exception ex)
            {
                RaiseServerEvent("SendMessageToClient exception : " + ex.Message, ServerEventSeverity.Error);
                throw;
            }
            finally
            {
                // Released on every path, including the early return when the stream is gone, so
                // that other senders are not blocked.
                clientWriteLock.Release();
            }   
        }

        private void RaiseErrorEvent(Exception ex)
        {
            var serverHost = JaldaLinContext.GetInstance(TenantContext.TenantName);
            serverHost?.RaiseErrorEvent(new ErrorInfo(ex),ServerComponentTypes.GrpcCommunicationService.ToString());
        }

        /// <summary>
        /// The timestamped text is forwarded and printed only in cloud deployments; elsewhere the
        /// call produces no output, and severity is never passed on.
        /// </summary>
        private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
        {
            var currentTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            message = currentTimestamp + " : " + message;
            var serverEvent = new ServerEvent { Message = message, Severity = severity };
            if (JaldaLinContext.IsCloudDeployment)
            {
                JaldaLinContext.EventManager.RaiseEvent(new Selmerel.DataContracts.Events.DebugLogEvent(serverEvent.Message));
                Console.WriteLine(message);
                return;   
            }
        }
    }
}
