/*
 * Stands in for a MassTransit IBus when no bus has been initialized, so every use fails with a
 * message saying so. All publish overloads and GetSendEndpoint return an already faulted Task, so
 * the error only appears when the caller awaits or inspects the task. Topology,
 * GetPublishSendEndpoint and every Connect method throw at the call itself. Address and Probe are
 * the only members that return normally; no state is kept beyond the shared message constant.
 */
using MassTransit;

namespace Selmerel.DataContracts.MassTransit;

public class MassTransitNullBus: IBus
{
    /// <summary>
    /// Shared prefix for every exception text; most methods append ". Failed to ..." plus the
    /// message type, address or queue involved.
    /// </summary>
    private const string BusNotInitializedMessage = "MassTransit bus has not been initialized";

    /// <summary>
    /// A new Uri is built on each read, so two reads are equal by value but are not the same
    /// object.
    /// </summary>
    public Uri Address => new("null://bus");

    /// <summary>
    /// Throws on any read, including code that only logs or inspects the topology.
    /// </summary>
    public IBusTopology Topology => throw new InvalidOperationException(BusNotInitializedMessage);

    public ConnectHandle ConnectPublishObserver(IPublishObserver observer)
    {
        throw new InvalidOperationException(BusNotInitializedMessage);
    }

    /// <summary>
    /// Despite returning a Task, this throws synchronously, so the caller sees the exception at the
    /// call rather than at await, unlike the Publish overloads.
    /// </summary>
    public Task<ISendEndpoint> GetPublishSendEndpoint<T>() where T : class
    {
        throw new InvalidOperationException(BusNotInitializedMessage);
    }

    /// <summary>
    /// The failure lives in the returned task; a caller that never awaits or observes it sees no
    /// error. The message and token are ignored, and a null message is fine because the type name
    /// comes from T.
    /// </summary>
    public Task Publish<T>(T? message, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish message of type {typeof(T).Name}"));
    }

    public Task Publish<T>(T? message, IPipe<PublishContext<T>> publishPipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish message of type {typeof(T).Name} with publish pipe"));
    }

    public Task Publish<T>(T? message, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish message of type {typeof(T).Name} with context pipe"));
    }

    /// <summary>
    /// The type name is read from the message instance, so a null message raises a
    /// NullReferenceException at the call before any task is created.
    /// </summary>
    public Task Publish(object message, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish message of type {message.GetType().Name}"));
    }

    public Task Publish(object message, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish message of type {message.GetType().Name} with publish pipe"));
    }

    /// <summary>
    /// The name comes from messageType rather than the message, so a null message still yields the
    /// faulted task; a null messageType throws instead.
    /// </summary>
    public Task Publish(object? message, Type messageType, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish message of type {messageType.Name}"));
    }

    public Task Publish(object? message, Type messageType, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish message of type {messageType.Name} with publish pipe"));
    }

    /// <summary>
    /// The values object is never read; only T's name goes into the text.
    /// </summary>
    public Task Publish<T>(object values, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish values as type {typeof(T).Name}"));
    }

    public Task Publish<T>(object values, IPipe<PublishContext<T>> publishPipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish values as type {typeof(T).Name} with publish pipe"));
    }
    public Task Publish<T>(object values, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to publish values as type {typeof(T).Name} with context pipe"));
    }
    public ConnectHandle ConnectSendObserver(ISendObserver observer)
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect send observer");
    }

    /// <summary>
    /// The address is put into the text through string interpolation, so a null address shows as
    /// empty text.
    /// </summary>
    public Task<ISendEndpoint> GetSendEndpoint(Uri address)
    {
        return Task.FromException<ISendEndpoint>(new InvalidOperationException($"{BusNotInitializedMessage}. Failed to get send endpoint for address: {address}"));
    }
    /// <summary>
    /// The Connect methods return a handle directly, so there is no task to carry the error and
    /// they throw immediately.
    /// </summary>
    public ConnectHandle ConnectConsumePipe<T>(IPipe<ConsumeContext<T>> pipe) where T : class
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect consume pipe for type {typeof(T).Name}");
    }

    public ConnectHandle ConnectConsumePipe<T>(IPipe<ConsumeContext<T>> pipe, ConnectPipeOptions options) where T : class
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect consume pipe for type {typeof(T).Name} with options");
    }

    public ConnectHandle ConnectRequestPipe<T>(Guid requestId, IPipe<ConsumeContext<T>> pipe) where T : class
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect request pipe for type {typeof(T).Name}, requestId: {requestId}");
    }

    public ConnectHandle ConnectConsumeMessageObserver<T>(IConsumeMessageObserver<T> observer) where T : class
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect consume message observer for type {typeof(T).Name}");
    }

    public ConnectHandle ConnectConsumeObserver(IConsumeObserver observer)
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect consume observer");
    }

    public ConnectHandle ConnectReceiveObserver(IReceiveObserver observer)
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect receive observer");
    }

    public ConnectHandle ConnectReceiveEndpointObserver(IReceiveEndpointObserver observer)
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect receive endpoint observer");
    }

    public ConnectHandle ConnectEndpointConfigurationObserver(IEndpointConfigurationObserver observer)
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect endpoint configuration observer");
    }

    /// <summary>
    /// The null-conditional call writes "null" into the text instead of failing on a null
    /// definition.
    /// </summary>
    public HostReceiveEndpointHandle ConnectReceiveEndpoint(IEndpointDefinition definition,
        IEndpointNameFormatter? endpointNameFormatter = null, Action<IReceiveEndpointConfigurator>? configureEndpoint = null)
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect receive endpoint for definition: {definition?.GetType().Name ?? "null"}");
    }

    public HostReceiveEndpointHandle ConnectReceiveEndpoint(string queueName, Action<IReceiveEndpointConfigurator>? configureEndpoint = null)
    {
        throw new InvalidOperationException($"{BusNotInitializedMessage}. Failed to connect receive endpoint for queue: {queueName}");
    }

    /// <summary>
    /// Lets diagnostics probe the bus and record a not-initialized status instead of getting an
    /// exception.
    /// </summary>
    public void Probe(ProbeContext context)
    {
        context.Add("status", "not initialized");
    }
}
