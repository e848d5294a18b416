/*
 * Defines the enums that classify events by category, source, type and verbosity, and the
 * contracts for handling them. A manager raises BaseEvent instances, holds subscribers that can be
 * added or removed, exposes an event writer, and can be disposed synchronously or asynchronously.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Events
{
    public enum EventCategory
    {
        Exception,
        Integration,
        Domain,
        Usage,
        Info,
        Operation
    }
    public enum EventSource
    {
        Client,
        Server,
        Debug
    }
    public enum EventType
    {
        UnhandledException,
        Exception,
        Database,
        File,
        Api,
        Command,
        Resource,
        ModuleLoad,
        Job,
        Licensing,
        Process,
        FlowDocument,
        Auth,
        ServerActivity,
        SelmerelShutDown,
        ToolboxItem,
        Debug,
        Info,
    }

    /// <summary>
    /// Each level's bits include every lower level's bits (Debug 1111 contains Information 0111,
    /// which contains Error 0011, which contains Critical 0001), so a flag test for Critical is
    /// true at Error, Information and Debug.
    /// </summary>
    [Flags]
    public enum EventVerbosity
    {
        None = 0,
        Critical = 1,       // 0000 0001
        Error = 3,          // 0000 0011
        Information = 7,    // 0000 0111
        Debug = 15          // 0000 1111
    }

    public interface IEventConsumer
    {
        void ConsumeEvents();
        void AddToQueue(BaseEvent @event);
    }

    public interface IEventSubscriber
    {
        string Name { get; }
        bool IsListening { get; }
        void EventRaised(BaseEvent @event);
    }

    public interface IEventManager : IDisposable, IAsyncDisposable
    {
        IEventWriter EventWriter { get; }

        void RaiseEvent(BaseEvent @event);

        void AddSubscriber(IEventSubscriber subscriber);

        void RemoveSubscriber(IEventSubscriber subscriber);
    }

}
