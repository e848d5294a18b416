/*
 * Keeps one process-wide bidirectional gRPC stream to the server, reached through GetInstance, and
 * carries traffic both ways over it. InitializeCommunicationStream starts a backoff loop that
 * builds the shared channel, opens the duplex call, sends a handshake and starts a receive loop.
 * If the last attempt throws an RpcException or IOException, the loop closes the stream, shuts
 * down the channel and polls the server's TCP port until it answers, then starts over. The receive
 * loop raises OnMessageReceived for normal messages and passes request packets to
 * OnRequestPacketReceived, writing each result back on the same stream. If the loop ends while the
 * stream is still marked active, it reconnects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using Selmerel.DataTransfer.Server.GrpcClient;
using GrpcCommunicationClient = Selmerel.DataTransfer.Server.GrpcClient.GrpcCommunication.GrpcCommunicationClient;
using Selmerel.Core;
using System.Reflection.Metadata;
using System.Net.Sockets;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;
using Selmerel.DataContracts;
using ProductType = Selmerel.Core.ProductType;
using ConnectionEnvironment = Selmerel.Core.ConnectionEnvironment;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Singleton with a private constructor; instance state describes the one current stream, while
    /// the channel is static.
    /// </summary>
    public sealed class GrpcClient
    {
        private static readonly object _lock = new object();
        private static readonly object _channelLock = new object();
        private static readonly object _channelShutdownLock = new object();
        private static GrpcClient _instance;
        /// <summary>
        /// Static and reused by every connection attempt; TryShutdownChannel sets it to null so the
        /// next InitializeChannel builds a new one.
        /// </summary>
        private static Channel _sharedChannel;

        private readonly ILogger<IAiClient> _logger;

        /// <summary>
        /// Set while RetryWithBackoffAsync runs, so InitializeCommunicationStream does not start a
        /// second retry loop alongside it.
        /// </summary>
        private bool _isRetryInProcess;
        /// <summary>
        /// Set true once the duplex call is opened and false by CloseStream; it decides whether the
        /// receive loop reconnects and whether TryShutdownChannel may run.
        /// </summary>
        private bool _streamActive;
        private GrpcCommunicationClient _communicationClient;
        private AsyncDuplexStreamingCall<GrpcMessage, GrpcMessage> _streamingCall;

        private const int MaxRetryAttempts = 5;
        private const int RetryDelayMilliseconds = 1000;

        /// <summary>
        /// Replaced on every connection attempt; cancelling it ends the receive wait, and
        /// CloseStream skips completing the request stream once it is cancelled.
        /// </summary>
        private CancellationTokenSource _cts;
        private int _currentRetryAttempt;
        private string _timestamp => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        public event Action<AiAgentMessage> OnMessageReceived;
        public event Func<IAiRequestPacket, IAiResponsePacket> OnRequestPacketReceived;

        private string GrpcServerAddr =>
            $"{ServerConstants.GrpcServiceUri}:{ServerConstants.GrpcServicePortNumber}";

        private string GrpcServerHost => ServerConstants.GrpcServiceUri;

        /// <summary>
        /// Read once when the singleton is built, so it does not change for later connections.
        /// </summary>
        private readonly string ClientId = JaldaLinContext.Client.UserContext.UsageId.ToString();
        private readonly int GrpcServerPort = ServerConstants.GrpcServicePortNumber;
        /// <summary>
        /// Upper bound for the growing backoff delay in RetryWithBackoffAsync.
        /// </summary>
        private readonly TimeSpan MaxRetryDelay = TimeSpan.FromSeconds(10);

        private Timer _heartbeatTimer;
        private readonly object _heartbeatLock = new object();
        private static readonly TimeSpan HeartbeatInterval = TimeSpan.FromMinutes(4);

        private GrpcClient(ILogger<IAiClient> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Double-checked creation: the outer null test skips the lock once a channel exists, and
        /// the inner test stops two threads that both passed the first check from building two
        /// channels.
        /// </summary>
        private void InitializeChannel()
        {
            if (_sharedChannel == null)
            {
                lock (_channelLock)
                {
                    // Keepalive pings go out every 15 s even with no active calls, and a ping that
                    // is not acknowledged within 5 s drops the connection.
                    var channelOptions = new List<ChannelOption>
                    {
                        new("grpc.keepalive_time_ms", 15000),
                        new("grpc.keepalive_timeout_ms", 5000),
                        new("grpc.keepalive_permit_without_calls", 1),
                        new("grpc.http2.max_pings_without_data", 0),
                        new("grpc.http2.min_time_between_pings_ms", 10000),
                    };

                    // Cloud and SelmerelCloud use TLS; Local, Client and any other value use a
                    // plaintext connection.
                    var channelCredentials = JaldaLinContext.Client.ConnectionEnvironment switch
                    {
                        ConnectionEnvironment.Cloud => ChannelCredentials.SecureSsl,
                        ConnectionEnvironment.Local => ChannelCredentials.Insecure,
                        ConnectionEnvironment.SelmerelCloud => ChannelCredentials.SecureSsl,
                        ConnectionEnvironment.Client => ChannelCredentials.Insecure,
                        _ => ChannelCredentials.Insecure,
                    };

                    if (_sharedChannel == null)
                    {
                        _sharedChannel = new Channel(
                            GrpcServerAddr,
                            channelCredentials,
                            channelOptions
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Resets the attempt counter and runs up to MaxRetryAttempts connection attempts.
        /// </summary>
        private async Task InitializeStreamAsync()
        {
            _currentRetryAttempt = 0;
            await RetryWithBackoffAsync(ConnectToServerAsync, MaxRetryAttempts);
        }

        /// <summary>
        /// Exceptions other than RpcException or IOException are not caught and leave the method.
        /// Waits before attempts 2 to 5 are 1000, 1500, 2250 and 3375 ms, each plus 0 to 499 ms of
        /// jitter, because the delay grows by 1.5 times per round and is capped at 10 s.
        /// </summary>
        private async Task RetryWithBackoffAsync(
            Func<Task<bool>> operation,
            int maxAttempts
        )
        {
            var random = new Random();
            var delay = RetryDelayMilliseconds;
            _isRetryInProcess = true;

            for (var attempt = 1; attempt <= maxAttempts; ++attempt)
            {
                if (attempt == 1) _logger?.LogInformation(_timestamp + " Connecting to gRPC server...");
                _currentRetryAttempt = attempt;
                try
                {
                    var success = await operation();
                    if (success)
                    {
                        _isRetryInProcess = false;
                        _currentRetryAttempt = 0;
                        return;
                    }
                }
                catch (Exception ex) when (ex is RpcException or IOException)
                {
                    // The final failure hands recovery to StartGrpcPolling, which calls
                    // InitializeStreamAsync again once the port accepts a TCP connection.
                    if (attempt == maxAttempts)
                    {
                        _isRetryInProcess = false;
                        _logger?.LogError(_timestamp + $" Failed to connect to gRPC server after {maxAttempts} attempts");
                        await CloseStream();
                        TryShutdownChannel();
                        StartGrpcPolling(GrpcServerHost, GrpcServerPort);
                        return;
                    }
                }

                await Task.Delay(delay + random.Next(0, 500));
                delay = Math.Min((int)(delay * 1.5), (int)MaxRetryDelay.TotalMilliseconds);
            }
        }

        /// <summary>
        /// Returns true or throws. A failed handshake becomes an Unavailable RpcException, so the
        /// retry loop counts it like a transport failure.
        /// </summary>
        private async Task<bool> ConnectToServerAsync()
        {
            InitializeChannel();
            _communicationClient = new GrpcCommunicationClient(_sharedChannel);
            _cts = new CancellationTokenSource();
            var cancellationToken = _cts.Token;

            CallOptions callOptions = new(cancellationToken: cancellationToken);

            try
            {
                _streamingCall = _communicationClient.GrpcStream(callOptions);
                _streamActive = true;

                var handshakeSent = await CreateHandshake();
                if (!handshakeSent)
                {
                    await CloseStream();
                    throw new RpcException(new Status(StatusCode.Unavailable, "Handshake failed"));
                }

                ResetHeartbeatTimer();
                // The receive loop is started in the background and not awaited, so this attempt
                // reports success as soon as the handshake is written.
                _ = Task.Run(StartReceivingMessages);

                return true;
            }
            catch (RpcException)
            {
                // After a failed handshake this is a second close; _streamActive is already false,
                // so it only clears the heartbeat timer.
                await CloseStream();
                throw;
            }
        }

        /// <summary>
        /// The logger is used only by the call that creates the instance; later arguments are
        /// ignored.
        /// </summary>
        public static GrpcClient GetInstance(ILogger<IAiClient> logger = null)
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new GrpcClient(logger);
                    }
                }
            }
            return _instance;
        }

        public void InitializeCommunicationStream()
        {
            // Started without being awaited; the two flags keep repeated calls from opening a
            // second stream.
            if (!_streamActive && !_isRetryInProcess)
            {
                _ = InitializeStreamAsync();
            }
        }

        /// <summary>
        /// Runs until the server ends the stream or the token is cancelled. A normal message that
        /// deserializes to null falls through to the request-packet path.
        /// </summary>
        public async Task StartReceivingMessages()
        {
            try
            {
                if (_streamingCall == null || _cts == null)
                {
                    return;
                }

                while (await _streamingCall.ResponseStream.MoveNext(_cts.Token))
                {
                    var message = _streamingCall.ResponseStream.Current;

                    if (!string.IsNullOrEmpty(message.Payload))
                    {
                        JsonSerializerSettings jsonSettings = new()
                        {
                            TypeNameHandling = TypeNameHandling.Auto
                        };

                        if (message.GrpcMessageType == AiMessageType.Normal.ToString())
                        {
                            var normalMessage = JsonConverterHelper.Deserialize<AiAgentMessage>(message.Payload);
                            if (normalMessage != null)
                            {
                                OnMessageReceived?.Invoke(normalMessage);
                                continue;
                            }
                        }

                        // Every $type in the payload is checked before the TypeNameHandling.Auto
                        // deserialization below, so only the allowed types can be created. A
                        // payload that is not valid JSON throws here and reaches the general
                        // catch.
                        if (!HasOnlyRequestPacketTypes(Newtonsoft.Json.Linq.JToken.Parse(message.Payload)))
                        {
                            _logger?.LogWarning(_timestamp + " gRPC request packet with unexpected type ignored");
                            continue;
                        }

                        var requestPacket = JsonConvert.DeserializeObject<IAiRequestPacket>(
                            message.Payload,
                            jsonSettings
                        );

                        if (requestPacket != null)
                        {
                            // With no subscriber the result is null, and that null is still
                            // serialized and sent back.
                            var responsePacket = OnRequestPacketReceived?.Invoke(
                                requestPacket
                            );
                            await SendResponseMessage(responsePacket);
                        }
                    }
                }
            }
            catch (RpcException)
            {
                _logger?.LogError(_timestamp + " gRPC communication stream closed");
            }
            catch (Exception ex)
            {
                _logger?.LogError(
                    _timestamp + " gRPC client exception" + ex.Message
                );
                throw;
            }
            finally
            {
                // The stream is still marked active only when it ended without CloseStream, for
                // example after a server close or CancelStreamOperation, so that case reconnects.
                if (_streamActive)
                {
                    await CloseStream();
                    _ = InitializeStreamAsync();
                }
            }
        }

        /// <summary>
        /// A scalar token has no properties and passes. A container fails if any $type property at
        /// any depth is not a string, cannot be resolved, or names a type that neither implements
        /// IAiRequestPacket nor comes from that interface's assembly. A payload with no $type
        /// properties passes.
        /// </summary>
        private static bool HasOnlyRequestPacketTypes(Newtonsoft.Json.Linq.JToken token)
        {
            if (token is not Newtonsoft.Json.Linq.JContainer container)
            {
                return true;
            }

            foreach (var descendant in container.Descendants())
            {
                if (descendant is not Newtonsoft.Json.Linq.JProperty property || property.Name != "$type")
                {
                    continue;
                }

                if (property.Value.Type != Newtonsoft.Json.Linq.JTokenType.String)
                {
                    return false;
                }

                var type = ResolvePayloadType((string)property.Value);
                if (type == null ||
                    !(typeof(IAiRequestPacket).IsAssignableFrom(type) ||
                      type.Assembly == typeof(IAiRequestPacket).Assembly))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits at the first comma outside square brackets, so commas inside generic arguments
        /// stay with the type name. For example "A.B[[C.D, E]], F" gives type "A.B[[C.D, E]]" and
        /// assembly "F". Without a comma the assembly is null; any binding failure returns null,
        /// which the caller rejects.
        /// </summary>
        private static Type ResolvePayloadType(string fullName)
        {
            var depth = 0;
            var split = -1;
            for (var i = 0; i < fullName.Length; i++)
            {
                var c = fullName[i];
                if (c == '[') depth++;
                else if (c == ']') depth--;
                else if (c == ',' && depth == 0)
                {
                    split = i;
                    break;
                }
            }

            var typeName = split < 0 ? fullName.Trim() : fullName.Substring(0, split).Trim();
            var assemblyName = split < 0 ? null : fullName.Substring(split + 1).Trim();

            try
            {
                return new Newtonsoft.Json.Serialization.DefaultSerializationBinder().BindToType(assemblyName, typeName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Every failure returns false instead of throwing; ConnectToServerAsync turns false into
        /// an RpcException.
        /// </summary>
        private async Task<bool> CreateHandshake()
        {
            if (_streamingCall == null || _cts == null)
            {
                if (_streamingCall == null)
                    _logger?.LogDebug(_timestamp + " gRPC chat stream handshake failed - Streaming Call is not initialized");
                else if (_cts == null)
                    _logger?.LogDebug("gRPC chat stream handshake failed - CancellationToken is not provided");

                return false;
            }

            try
            {
                GrpcMessage grpcMessage = new()
                {
                    ClientId = ClientId,
                    IsHandshake = true,
                    TenantName = JaldaLinContext.Client.TenantName
                };

                await _streamingCall.RequestStream.WriteAsync(grpcMessage);
                _logger?.LogInformation(_timestamp + " gRPC connection established successfully.");
                return true;
            }
            catch (OperationCanceledException) when (_cts.Token.IsCancellationRequested)
            {
                _logger?.LogError(_timestamp + " gRPC handshake request cancelled by user");
                return false;
            }
            catch (RpcException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// TypeNameHandling.All writes $type for every object so the receiver can rebuild the
        /// concrete response types.
        /// </summary>
        public async Task SendResponseMessage(
            IAiResponsePacket aiResponsePacket
        )
        {
            var jsonSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All,
            };
            var messagePayload = JsonConvert.SerializeObject(aiResponsePacket, jsonSettings);
            var grpcMessage = new GrpcMessage
            {
                ClientId = ClientId,
                GrpcMessageType = AiMessageType.Response.ToString(),
                Payload = messagePayload,
                TenantName = JaldaLinContext.Client.TenantName
            };

            await SendMessage(grpcMessage);
        }

        public async Task SendNormalMessage(
            AiAgentMessage aiAgentMessage
        )
        {
            var payload = JsonConverterHelper.Serialize(aiAgentMessage);
            var grpcMessage = new GrpcMessage
            {
                ClientId = ClientId.ToString(),
                GrpcMessageType = AiMessageType.Normal.ToString(),
                Payload = payload,
                TenantName = JaldaLinContext.Client.TenantName
            };
            await SendMessage(grpcMessage);
        }

        /// <summary>
        /// Sends nothing when no stream exists. Errors are logged, not thrown, so callers cannot
        /// tell whether the write succeeded.
        /// </summary>
        private async Task SendMessage(GrpcMessage grpcMessage)
        {
            if (_streamingCall == null || _cts == null)
            {
                return;
            }
            try
            {
                await _streamingCall.RequestStream.WriteAsync(grpcMessage);
                
                // Only normal messages count as activity and push the heartbeat back; responses do
                // not.
                if (grpcMessage.GrpcMessageType == AiMessageType.Normal.ToString())
                {
                    ResetHeartbeatTimer();
                }
            }
            catch (OperationCanceledException) when (_cts.Token.IsCancellationRequested)
            {
                _logger?.LogError(_timestamp + " gRPC communication stream cancelled by user.");
            }
            catch (RpcException)
            {
                _logger?.LogError(_timestamp + " gRPC communication stream send message failed");
            }
            catch (Exception)
            {
                _logger?.LogError(_timestamp + " gRPC client exception");
            }
        }

        /// <summary>
        /// Stops the heartbeat first so the timer cannot write to a stream that is completing.
        /// Completes only the request side, and only if the token is not cancelled; the call and
        /// the token source are left as they are.
        /// </summary>
        private async Task CloseStream()
        {
            
            lock (_heartbeatLock)
            {
                _heartbeatTimer?.Dispose();
                _heartbeatTimer = null;
            }

            if (_streamActive &&
                _streamingCall != null && _cts != null)
            {
                if (!_cts.Token.IsCancellationRequested)
                {
                    await _streamingCall.RequestStream.CompleteAsync();
                }
            }
            _streamActive = false;
        }

        /// <summary>
        /// Blocks until the channel has shut down. If shutdown throws, the field keeps the old
        /// channel and InitializeChannel reuses it.
        /// </summary>
        public void TryShutdownChannel()
        {
            if (_streamActive || _sharedChannel == null)
            {
                return;
            }
            lock (_channelShutdownLock)
            {
                if (!_streamActive && _sharedChannel != null)
                {
                    try
                    {
                        _logger?.LogInformation(_timestamp + " Shutting down gRPC channel");
                        _sharedChannel.ShutdownAsync().GetAwaiter().GetResult();
                        _sharedChannel = null;
                    }
                    catch
                    {
                        _logger?.LogError(_timestamp + " gRPC channel shutdown failed");
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the token the receive loop waits on; because _streamActive is still true, that
        /// loop's finally block closes the stream and starts a new connection.
        /// </summary>
        public void CancelStreamOperation()
        {
            _cts?.Cancel();
        }

        /// <summary>
        /// Timer callback that resends a handshake-flagged message as a keep-alive. Only a
        /// successful write rearms the timer; after a failure no further heartbeats are scheduled
        /// until another reset.
        /// </summary>
        private async void SendHeartbeat(object state)
        {
            if (_streamActive && _streamingCall != null)
            {
                try
                {
                    var grpcMessage = new GrpcMessage
                    {
                        ClientId = ClientId,
                        IsHandshake = true,
                        TenantName = JaldaLinContext.Client.TenantName
                    };

                    await _streamingCall.RequestStream.WriteAsync(grpcMessage);
                    ResetHeartbeatTimer();
                }
                catch (Exception ex)
                {
                    _logger?.LogDebug(_timestamp + " Failed to send heartbeat: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Heartbeats run only on cloud and not in the Client or Local environments. The timer
        /// fires once, so each call pushes the next heartbeat four minutes out.
        /// </summary>
        private void ResetHeartbeatTimer()
        {
            if (!JaldaLinContext.IsCurrentlyRunningOnCloud ||
                ConnectionEnvironment.Client == JaldaLinContext.Client.ConnectionEnvironment ||
                JaldaLinContext.Client.ConnectionEnvironment == ConnectionEnvironment.Local)
            {
                return;
            }

            lock (_heartbeatLock)
            {
                _heartbeatTimer?.Dispose();

                _heartbeatTimer = new Timer(
                    SendHeartbeat,
                    null,
                    HeartbeatInterval,
                    Timeout.InfiniteTimeSpan
                );
            }
        }

        /// <summary>
        /// Tries a plain TCP connect every 3 s with no limit and ignores every failure; it waits 3
        /// s even after a successful probe before reconnecting.
        /// </summary>
        public async void StartGrpcPolling(string host, int port)
        {
            var isServerUp = false;

            _logger?.LogDebug(_timestamp + " Checking if gRPC Server is up");

            while (!isServerUp)
            {
                try
                {
                    using var tcpClient = new TcpClient();
                    await tcpClient.ConnectAsync(host, port);
                    isServerUp = true;
                }
                catch
                {
                    // ignored
                }

                await Task.Delay(3000);
            }

            _logger?.LogDebug(_timestamp + " Check complete. gRPC Server is up and running");

            _ = InitializeStreamAsync();
        }
    }
}
