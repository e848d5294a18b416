/*
 * Runs one dataflow job for each REST endpoint that the listener manager registered.
 * LoadProcessors turns each entry in Listener.ApiEndpoints into subscriber info, so it reflects
 * whatever the listener manager loaded last. StartProcessor builds and starts a job for that info,
 * and RemovingItem stops the job by its stored JobId.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestEndpointErrorHandler = Selmerel.DataTransfer.REST.DataflowItemDataRestEndpointErrorHandler;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	internal class ServerComponentEventSubscriberManager : ServerComponentRtBase<EventSubscriberInfo>
	{
		private readonly ServerComponentRtEventListenerManager Listener;
		private readonly IJobManager JobManager;

		protected override ServerComponentTypes ComponentType => ServerComponentTypes.RTEventSubscriberManager;

		public ServerComponentEventSubscriberManager( ServerComponentRtEventListenerManager listener, IServerComponentHost host, IJobManager jobManager )
			: base( host )
		{
			PulseCount = 10;
			Listener = listener;
			JobManager = jobManager;
		}

		protected override void StartProcessor(EventSubscriberInfo processor )
		{				
			var job = BuildJob(processor);
			// The flow and its error handler are loaded from the deployment cache by deployment id
			// and name. The flow's input item is then tagged with this subscriber's Id as its
			// ListenerId.
			var flow = (RDataflowDocument)JaldaLinContext.DeploymentConfigCache.LoadApiFlowFromDeployment(processor.DeploymentId, processor.FlowName);
			flow.ErrorHandlerAction = (DataflowItemDataRestEndpointErrorHandler)JaldaLinContext.DeploymentConfigCache.LoadErrorHandlerFromDeployment(processor.DeploymentId, processor.ErrorHandlerAction);
			flow.GetInputItem().ListenerId = processor.Id;
			job.SetObject( flow );
			
			var response = JobManager.StartJob(job, new UserInfo(true));

			// When the start fails, the error is kept on the processor and JobId is left unset.
			if (response.ErrorInfo != null)
			{
				processor.ErrorInfo = response.ErrorInfo;
				return;
			}

			processor.JobId = response.Result;
		}

		protected override IEnumerable<EventSubscriberInfo> LoadProcessors()
		{
			foreach( var endpoint in Listener.ApiEndpoints )
			{
				yield return BuildSubscriberInfo( endpoint );
			}
		}

		private EventSubscriberInfo BuildSubscriberInfo( EventListenerInfo eventListenerInfo )
		{
			var subscriber = new EventSubscriberInfo(Host);
			// Flow name, deployment and error handler are copied from the endpoint's subscriber,
			// which also becomes the Processor carried into the job.
			subscriber.FlowName = eventListenerInfo.Subscriber.FlowFilePath;
			subscriber.SubscriberType = EventSubscriberType.RestWebService;
			subscriber.DeploymentId = eventListenerInfo.DeploymentId;
			subscriber.ErrorHandlerAction = eventListenerInfo.Subscriber.ErrorHandlerAction;
			subscriber.SubscriberType = EventSubscriberType.RestWebService;
			subscriber.Processor = eventListenerInfo.Subscriber;
			return subscriber;
		}

		private Job BuildJob( EventSubscriberInfo processor )
		{
			return new Job
			{
				TransferJobType = ServerJobType.RTEventDataflow,
				Subscriber = processor.Processor,
				JobPriority = JobPriority.Medium,
				CancellationTokenSource = new()
			};
		}

		protected override void RemovingItem( EventSubscriberInfo item )
		{
			JobManager.StopProcess( item.JobId, UserInfo.CurrentUser );
		}
	}
}
