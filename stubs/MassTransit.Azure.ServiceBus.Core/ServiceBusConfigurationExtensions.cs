// Stand-in for the Azure Service Bus registration of MassTransit.Azure.ServiceBus.Core (no registry here serves it):
// the bus runs on MassTransit's in-memory transport in this process, scheduled messages go through MassTransit's
// delayed message scheduler.
using System.Reflection;

namespace MassTransit
{
    public static class ServiceBusConfigurationExtensions
    {
        /// <summary>
        /// Registers the bus on MassTransit's in-memory transport; configure gets that transport's configurator.
        /// </summary>
        public static void UsingAzureServiceBus(this IBusRegistrationConfigurator configurator,
            Action<IBusRegistrationContext, IServiceBusBusFactoryConfigurator> configure = null)
        {
            configurator.UsingInMemory((context, cfg) =>
                configure?.Invoke(context, ServiceBusBusFactoryConfigurator.Wrap(cfg)));
        }

        /// <summary>
        /// The connection string names a cloud namespace that the in-memory bus does not connect to.
        /// </summary>
        public static void Host(this IServiceBusBusFactoryConfigurator configurator, string connectionString)
        {
        }

        /// <summary>
        /// Registers an IMessageScheduler that schedules through the transport's delayed delivery.
        /// </summary>
        public static void AddServiceBusMessageScheduler(this IBusRegistrationConfigurator configurator)
        {
            configurator.AddDelayedMessageScheduler();
        }

        /// <summary>
        /// Scheduled messages of the bus go through the transport's delayed delivery.
        /// </summary>
        public static void UseServiceBusMessageScheduler(this IBusFactoryConfigurator configurator)
        {
            configurator.UseDelayedMessageScheduler();
        }
    }

    /// <summary>
    /// The Azure Service Bus configurator: every call goes to the in-memory transport's configurator it wraps.
    /// </summary>
    public interface IServiceBusBusFactoryConfigurator : IInMemoryBusFactoryConfigurator
    {
    }

    public class ServiceBusBusFactoryConfigurator : DispatchProxy
    {
        private IInMemoryBusFactoryConfigurator _inner;

        public static IServiceBusBusFactoryConfigurator Wrap(IInMemoryBusFactoryConfigurator inner)
        {
            var proxy = Create<IServiceBusBusFactoryConfigurator, ServiceBusBusFactoryConfigurator>();
            ((ServiceBusBusFactoryConfigurator)(object)proxy)._inner = inner;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            try
            {
                return targetMethod.Invoke(_inner, args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
