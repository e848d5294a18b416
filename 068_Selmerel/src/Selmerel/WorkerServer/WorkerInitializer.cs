/*
 * Performs worker start-up and shutdown work that the bootstrapper cannot. After the base service
 * setup it prepares the Python environment. On the cloud it also checks in the background whether
 * the previous container run was terminated, and if so raises an event with its reason and exit
 * code. On graceful shutdown it raises a shutdown event and deletes endpoint-specific queues.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.Events.ErrorEvents;
using Selmerel.Services;
using Selmerel.Transfer.Server;
using JetBrains.Annotations;
using k8s;
using MultitenantLandlordService.Services;

namespace Selmerel.WorkerServer;

/// <summary>
/// The component initializer provides logic required for component initialization which cannot be executed on the component's bootstrapper. 
/// </summary>
[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
public class WorkerInitializer : AppInitializer
{
    public WorkerInitializer(ProductType productType, ProgramArguments args)
        : base(productType, args)
    {

    }

    public override void SetupServices(IServiceProvider serviceProvider)
    {
		base.SetupServices(serviceProvider);
		InstantiatePythonEnvironment();
		
		if (JaldaLinContext.IsCurrentlyRunningOnCloud)
        {
            // Fire-and-forget, so start-up is not held up by the Kubernetes API call; the method
            // catches its own exceptions and reports them as events.
            _ = ReportIfLastStatusIsKilled();
        }
    }

    private static async Task ReportIfLastStatusIsKilled()
    {
        try
        {
            // Inside a Kubernetes pod HOSTNAME holds the pod name, which
            // ReadNamespacedPodStatusAsync takes together with the namespace.
            var podId = Environment.GetEnvironmentVariable("HOSTNAME");
            var namespaceId = Environment.GetEnvironmentVariable("POD_NAMESPACE");
            var killedReason = "Unknown reason";

            var config = KubernetesClientConfiguration.InClusterConfig();
            var client = new Kubernetes(config);

            var pod = await client.CoreV1.ReadNamespacedPodStatusAsync(podId, namespaceId);
            // Only the first container's status is inspected; null here means there was no earlier
            // terminated run, so nothing is reported.
            var lastState = pod.Status.ContainerStatuses?.FirstOrDefault()?.LastState?.Terminated;

            if (lastState is null)
            {
                return;
            }

            killedReason = lastState.Reason ?? killedReason;
            var exitCode = lastState.ExitCode;

            var appKilledEvent = new AppKilledEvent { Reason = killedReason, ExitCode = exitCode };
            JaldaLinContext.EventManager.RaiseEvent(appKilledEvent);
        }
        catch (Exception e)
        {
            JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(e));
        }
    }

    public override void ShutdownGracefully()
    {
		base.ShutdownGracefully();
		
        JaldaLinContext.EventManager
            .RaiseEvent(new GracefulShutdownEvent("Shutting down worker server"));
        
        var workerConsumerConfigurations = new WorkerConsumerConfigurations();
        workerConsumerConfigurations.DeleteEndpointSpecificQueues(AppConfig);
    }
}
