/*
 * Stands in for a MassTransit mediator that has not been set up. Each member of this class fails
 * with an InvalidOperationException whose message starts with the shared not-initialized text and
 * then names the operation and, where known, the message type, destination or request id.
 * Task-returning members hand back an already faulted task, so the error appears when the task is
 * awaited or inspected. Members returning handles, clients or the context throw at the call
 * itself. Nothing is sent, published or connected, and no state is kept between calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MassTransit;
using MassTransit.Mediator;

namespace Selmerel.DataContracts.MassTransit;

/// <summary>
/// Keeps no state, and its methods never use the observer, pipe, values or cancellation token
/// passed in.
/// </summary>
public class NullMediator : IMediator
{
    /// <summary>
    /// Every exception message begins with this text; for example, a failed send of a message of
    /// type Order reads "MassTransit mediator has not been initialized. Failed to send message of
    /// type Order".
    /// </summary>
    private const string MediatorNotInitializedMessage = "MassTransit mediator has not been initialized";

    /// <summary>
    /// Observer connections throw at the call because they return a handle, not a task, and the
    /// observer is never kept.
    /// </summary>
    public ConnectHandle ConnectSendObserver(ISendObserver observer)
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to connect send observer");
    }

    /// <summary>
    /// Returns a faulted task instead of throwing, so a caller that starts the send without
    /// awaiting it sees no error until the task is observed; the type name comes from T, not from
    /// the runtime object.
    /// </summary>
    public Task Send<T>(T message, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send message of type {typeof(T).Name}"));
    }

    /// <summary>
    /// In these generic overloads, a typed SendContext pipe adds the suffix "with send pipe" and an
    /// untyped one adds "with context pipe".
    /// </summary>
    public Task Send<T>(T message, IPipe<SendContext<T>> pipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send message of type {typeof(T).Name} with send pipe"));
    }

    public Task Send<T>(T message, IPipe<SendContext> pipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send message of type {typeof(T).Name} with context pipe"));
    }

    /// <summary>
    /// Here the name comes from message.GetType(), which is evaluated before the task is created,
    /// so a null message throws NullReferenceException at the call instead of yielding a faulted
    /// task.
    /// </summary>
    public Task Send(object message, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send message of type {message.GetType().Name}"));
    }

    /// <summary>
    /// When a Type is passed, its Name is reported in place of the object's runtime type, so the
    /// message can name a base or interface type; a null messageType throws at the call.
    /// </summary>
    public Task Send(object message, Type messageType, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send message of type {messageType.Name}"));
    }

    public Task Send(object message, IPipe<SendContext> pipe, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send message of type {message.GetType().Name} with send pipe"));
    }

    public Task Send(object message, Type messageType, IPipe<SendContext> pipe, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send message of type {messageType.Name} with send pipe"));
    }

    /// <summary>
    /// The values overloads say "send values as type" and use T's name; the values object is never
    /// read, so null values still produce a faulted task.
    /// </summary>
    public Task Send<T>(object values, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send values as type {typeof(T).Name}"));
    }

    public Task Send<T>(object values, IPipe<SendContext<T>> pipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send values as type {typeof(T).Name} with send pipe"));
    }

    public Task Send<T>(object values, IPipe<SendContext> pipe, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to send values as type {typeof(T).Name} with context pipe"));
    }

    /// <summary>
    /// Like the send observer, a publish observer is rejected with an immediate throw.
    /// </summary>
    public ConnectHandle ConnectPublishObserver(IPublishObserver observer)
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to connect publish observer");
    }

    /// <summary>
    /// Uses the generic FromException overload so the faulted task matches
    /// Task&lt;ISendEndpoint&gt;; awaiting it throws instead of yielding an endpoint.
    /// </summary>
    public Task<ISendEndpoint> GetPublishSendEndpoint<T>() where T : class
    {
        return Task.FromException<ISendEndpoint>(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to get publish send endpoint for type {typeof(T).Name}"));
    }

    /// <summary>
    /// The Publish overloads mirror the Send ones: faulted tasks, T's name for typed calls, and
    /// "with publish pipe" for a typed PublishContext pipe versus "with context pipe" for an
    /// untyped one.
    /// </summary>
    public Task Publish<T>(T message, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish message of type {typeof(T).Name}"));
    }

    public Task Publish<T>(T message, IPipe<PublishContext<T>> publishPipe, CancellationToken cancellationToken = default)
        where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish message of type {typeof(T).Name} with publish pipe"));
    }

    public Task Publish<T>(T message, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default)
        where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish message of type {typeof(T).Name} with context pipe"));
    }

    /// <summary>
    /// As with Send(object), the runtime type name is read before the task exists, so a null
    /// message throws at the call.
    /// </summary>
    public Task Publish(object message, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish message of type {message.GetType().Name}"));
    }

    public Task Publish(object message, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish message of type {message.GetType().Name} with publish pipe"));
    }

    /// <summary>
    /// An explicit messageType is named in place of the object's own type.
    /// </summary>
    public Task Publish(object message, Type messageType, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish message of type {messageType.Name}"));
    }

    public Task Publish(object message, Type messageType, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default)
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish message of type {messageType.Name} with publish pipe"));
    }

    /// <summary>
    /// The values object is never read; only T's name reaches the message.
    /// </summary>
    public Task Publish<T>(object values, CancellationToken cancellationToken = default) where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish values as type {typeof(T).Name}"));
    }

    public Task Publish<T>(object values, IPipe<PublishContext<T>> publishPipe, CancellationToken cancellationToken = default)
        where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish values as type {typeof(T).Name} with publish pipe"));
    }

    public Task Publish<T>(object values, IPipe<PublishContext> publishPipe, CancellationToken cancellationToken = default)
        where T : class
    {
        return Task.FromException(new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to publish values as type {typeof(T).Name} with context pipe"));
    }

    /// <summary>
    /// Request creation throws at the call instead of returning a handle, so no request is sent and
    /// no timeout starts; the cancellation token is ignored.
    /// </summary>
    public RequestHandle<T> CreateRequest<T>(T message, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request for message of type {typeof(T).Name}");
    }

    /// <summary>
    /// The destination Uri is interpolated in its string form; a null Uri leaves that part blank
    /// instead of failing.
    /// </summary>
    public RequestHandle<T> CreateRequest<T>(Uri destinationAddress, T message, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request for message of type {typeof(T).Name} to {destinationAddress}");
    }

    /// <summary>
    /// The consume-context overloads add "with consume context"; the context is not otherwise used.
    /// </summary>
    public RequestHandle<T> CreateRequest<T>(ConsumeContext consumeContext, T message, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request for message of type {typeof(T).Name} with consume context");
    }

    public RequestHandle<T> CreateRequest<T>(ConsumeContext consumeContext, Uri destinationAddress, T message, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request for message of type {typeof(T).Name} to {destinationAddress} with consume context");
    }

    /// <summary>
    /// Value-based requests report "with values as type" plus T's name, with the same suffixes for
    /// destination and consume context.
    /// </summary>
    public RequestHandle<T> CreateRequest<T>(object values, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request with values as type {typeof(T).Name}");
    }

    public RequestHandle<T> CreateRequest<T>(Uri destinationAddress, object values, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request with values as type {typeof(T).Name} to {destinationAddress}");
    }

    public RequestHandle<T> CreateRequest<T>(ConsumeContext consumeContext, object values, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request with values as type {typeof(T).Name} with consume context");
    }

    public RequestHandle<T> CreateRequest<T>(ConsumeContext consumeContext, Uri destinationAddress, object values, CancellationToken cancellationToken = default, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request with values as type {typeof(T).Name} to {destinationAddress} with consume context");
    }

    /// <summary>
    /// Request clients are refused at creation, so callers fail before any request is built; the
    /// timeout argument is ignored.
    /// </summary>
    public IRequestClient<T> CreateRequestClient<T>(RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request client for type {typeof(T).Name}");
    }

    public IRequestClient<T> CreateRequestClient<T>(ConsumeContext consumeContext, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request client for type {typeof(T).Name} with consume context");
    }

    public IRequestClient<T> CreateRequestClient<T>(Uri destinationAddress, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request client for type {typeof(T).Name} to {destinationAddress}");
    }

    public IRequestClient<T> CreateRequestClient<T>(ConsumeContext consumeContext, Uri destinationAddress, RequestTimeout timeout = default)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to create request client for type {typeof(T).Name} to {destinationAddress} with consume context");
    }

    /// <summary>
    /// Reading Context throws the bare not-initialized text, with no operation suffix.
    /// </summary>
    public ClientFactoryContext Context => throw new InvalidOperationException(MediatorNotInitializedMessage);

    /// <summary>
    /// Consume pipes cannot be attached; the overload taking options differs only by the "with
    /// options" suffix.
    /// </summary>
    public ConnectHandle ConnectConsumePipe<T>(IPipe<ConsumeContext<T>> pipe)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to connect consume pipe for type {typeof(T).Name}");
    }

    public ConnectHandle ConnectConsumePipe<T>(IPipe<ConsumeContext<T>> pipe, ConnectPipeOptions options)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to connect consume pipe for type {typeof(T).Name} with options");
    }

    /// <summary>
    /// The message ends with "requestId: " followed by the Guid in its default string form.
    /// </summary>
    public ConnectHandle ConnectRequestPipe<T>(Guid requestId, IPipe<ConsumeContext<T>> pipe)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to connect request pipe for type {typeof(T).Name}, requestId: {requestId}");
    }

    /// <summary>
    /// Consume observers, like send and publish observers, are rejected at the call and never
    /// retained.
    /// </summary>
    public ConnectHandle ConnectConsumeObserver(IConsumeObserver observer)
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to connect consume observer");
    }

    /// <summary>
    /// Typed message observers fail the same way, naming T in the message.
    /// </summary>
    public ConnectHandle ConnectConsumeMessageObserver<T>(IConsumeMessageObserver<T> observer)
        where T : class
    {
        throw new InvalidOperationException($"{MediatorNotInitializedMessage}. Failed to connect consume message observer for type {typeof(T).Name}");
    }
}
