/*
 * Keeps the registry of open client response streams, keyed by client id string, together with a
 * one-slot semaphore per client that serializes writes to that stream.
 * GrpcCommunicationServiceImpl adds entries on a handshake, removes them when the stream ends, and
 * reads the stream and lock when sending. Both dictionaries are concurrent because stream loops
 * and senders run on different threads.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.DataContracts.Events;
using Selmerel.Transfer.Server.Grpc;
using Grpc.Core;

namespace Selmerel.Transfer.AiAgent;

public class GrpcConnectionManager
{
    private readonly ConcurrentDictionary<string, IServerStreamWriter<GrpcMessage>> _clients;
    private readonly ConcurrentDictionary<string, SemaphoreSlim> _clientWriteLocks;

    public GrpcConnectionManager()
    {
        RaiseServerEvent("Initialize GrpcConnectionManager", ServerEventSeverity.Info);
        _clients = new ConcurrentDictionary<string, IServerStreamWriter<GrpcMessage>>();
        _clientWriteLocks = new ConcurrentDictionary<string, SemaphoreSlim>();
    }

    public void UpdateConnectionInfo(GrpcMessage grpcMessage, IServerStreamWriter<GrpcMessage> stream)
    {
        RaiseServerEvent(
            $"Adding or updating stream against clientId : {grpcMessage.ClientId}, IsHandshake {grpcMessage.IsHandshake}",
            ServerEventSeverity.Info);
        UpsertClientStream(grpcMessage.ClientId, stream);
    }

    private void UpsertClientStream(string clientId, IServerStreamWriter<GrpcMessage> stream)
    {
        // A newer registration for the same client replaces the stored stream. GetOrAdd keeps any
        // existing semaphore, so senders already waiting on it still serialize against the new
        // stream.
        _clients.AddOrUpdate(clientId, stream, (_, oldStream) =>
        {
            return stream;
        });
        _clientWriteLocks.GetOrAdd(clientId, _ =>
        {
            return new SemaphoreSlim(1, 1);
        });
    }

    public IServerStreamWriter<GrpcMessage> GetClientStream(string clientId)
    {
        _clients.TryGetValue(clientId, out var stream);
        return stream;
    }

    /// <summary>
    /// Null when the client has no entry, for example before its handshake or after RemoveClient.
    /// </summary>
    public SemaphoreSlim GetClientWriteLock(string clientId)
    {
        _clientWriteLocks.TryGetValue(clientId, out var semaphore);
        return semaphore;
    }

    private void RemoveClient(string clientId)
    {
        RaiseServerEvent("Removing clientId : " + clientId, ServerEventSeverity.Info);
        _clients.TryRemove(clientId, out _);
        RaiseServerEvent("Existing connections :", ServerEventSeverity.Info);
        foreach (var client in _clients.Keys)
        {
            RaiseServerEvent(" - " + client, ServerEventSeverity.Info);
        }
        
        // The semaphore is disposed only if it was present, so removing an unknown or already
        // removed id does nothing beyond logging.
        if (_clientWriteLocks.TryRemove(clientId, out var semaphore))
        {
            RaiseServerEvent("Removing _clientWriteLocks : " + clientId, ServerEventSeverity.Info);
            semaphore.Dispose();
        }

        RaiseServerEvent("Existing _clientWriteLocks :", ServerEventSeverity.Info);
        foreach (var client in _clientWriteLocks.Keys)
        {
            RaiseServerEvent(" - " + client, ServerEventSeverity.Info);
        }
    }

    public void RemoveConnectionInfo(GrpcMessage grpcMessage)
    {
        RemoveClient(grpcMessage.ClientId);
    }

    public bool IsClientExist(Guid clientId)
    {
        // Guid.ToString() yields the lowercase hyphenated form, so a stored key matches only if
        // the client sent its id in that same form.
        var hasClient = _clients.ContainsKey(clientId.ToString());

        if (!hasClient)
        {
            RaiseServerEvent($"The clientId does not exist: {clientId}", ServerEventSeverity.Info);
            RaiseServerEvent("Existing connections :", ServerEventSeverity.Info);
            foreach (var client in _clients.Keys)
            {
                RaiseServerEvent(" - " + client, ServerEventSeverity.Info);
            }
        }

        return hasClient;
    }

    /// <summary>
    /// Logs only in cloud deployments; in all other cases the call has no effect.
    /// </summary>
    private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
    {
        var currentTimestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        message = currentTimestamp + " : " + message;
        var serverEvent = new ServerEvent { Message = message, Severity = severity };

        if (JaldaLinContext.IsCloudDeployment)
        {
            JaldaLinContext.EventManager.RaiseEvent(new DebugLogEvent(serverEvent.Message));
            Console.WriteLine(message);
        }
    }
}
