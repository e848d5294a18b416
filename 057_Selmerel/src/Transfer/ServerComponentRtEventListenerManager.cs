/*
 * Keeps the set of REST endpoint listeners for active deployments and accepts incoming HTTP
 * requests for them. LoadProcessors rebuilds ApiEndpoints from the deployment cache and makes sure
 * each endpoint has a RestApiDepConfig row, whose id becomes both listener and subscriber id.
 * ItemAdded and RemovingItem keep RestListeners, a URL tree keyed by resource and method, in step
 * with the loaded items. SaveRestRequest routes a request, validates it, parks the context in
 * CurrentContexts under a new request id and saves it as an event. TryRetrieveHttpServiceContext
 * later takes that context back out.
 */
using System;
using Selmerel.Core;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer.REST;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Server Component responsible for managing Event Listeners on a RTFlow server
	/// </summary>
	internal class ServerComponentRtEventListenerManager : ServerComponentRtBase<EventListenerInfo>
	{
		/// <summary>
		/// Static, so request ids stay unique across all instances in the process; the first id
		/// handed out is 1.
		/// </summary>
		private static long EventCount;
		private readonly RtEventPersister Persister;

		/// <summary>
		/// Holds contexts of requests saved as events, keyed by request id, until they are
		/// retrieved or the save fails.
		/// </summary>
		private readonly ConcurrentDictionary<long, HttpServiceContext> CurrentContexts
			= new ConcurrentDictionary<long, HttpServiceContext>();

		public List<EventListenerInfo> ApiEndpoints { get; private set; } = new ();

		public readonly ConcurrentUrlTree<EventListenerInfo> RestListeners = new ();
		
		public ServerComponentRtEventListenerManager( IServerComponentHost host ) : base( host )
		{
			Persister = new RtEventPersister( host, this );
			PulseCount = 10;
		}

		protected override ServerComponentTypes ComponentType => ServerComponentTypes.RtEventListenerManager;

		protected override IEnumerable<EventListenerInfo> LoadProcessors()
		{
			// The list is cleared before rebuilding. ToList hands out a copy, so the next rebuild
			// does not change a list already returned.
			ApiEndpoints.Clear();
			var restApiDepConfigs = JaldaLinContext.DeploymentConfigCache.GetActiveDeploymentConfigRestApis();
			foreach( DeploymentConfigRestApi depConfig in restApiDepConfigs )
			{
				// AddRange enumerates the lazy iterator at once, so the database lookup or insert
				// for each endpoint happens here.
				ApiEndpoints.AddRange( BuildEventListenerInfo( depConfig ) );
			}

			return ApiEndpoints.ToList();
		}

		private IEnumerable<EventListenerInfo> BuildEventListenerInfo( DeploymentConfigRestApi deploymentConfig )
		{
			foreach( var detail in deploymentConfig.EndpointDetails )
			{
				var info = BuildEventListenerInfo( detail, deploymentConfig );
				info.DeploymentId = deploymentConfig.DeploymentId;

				yield return info;
			}
		}

		private EventListenerInfo BuildEventListenerInfo( EndpointDetails endpointDetail,
			DeploymentConfigRestApi depConfig )
		{
			// This single id is used as the listener Id, the subscriber Id and the subscriber's
			// EventListenerId.
			long listenerId = UpdateInDatabase( endpointDetail.GetEndPointPath(), endpointDetail.RestMethod, depConfig );

			var subscriber = new EventSubscriber
			{
				Id = listenerId,
				FlowFilePath = endpointDetail.FlowPath.RelativePath,
				EventListenerId = listenerId,
				IsActive = true,
				ErrorHandlerAction = endpointDetail.ErrorHanlderName
			};

			var listener = BuildEventListener( endpointDetail, listenerId );

			return new EventListenerInfo( Host )
			{
				Processor = listener,
				Subscriber = subscriber
			};
		}

		private long UpdateInDatabase( string endpointResource, RestMethod method, DeploymentConfigRestApi deploymentConfig )
		{
			var persister = new RestApiDepConfigPersister();

			var restApiDeploymentC = new RestApiDepConfig()
			{
				DeploymentId = deploymentConfig.DeploymentId,
				DepFilePath = deploymentConfig.Name,
				EndPointPath = endpointResource,
				RestMethod = method,
			};

			var filter = new ResApiDepConfigFilter()
			{
				DepFilePath = restApiDeploymentC.DepFilePath,
				DeploymentId = restApiDeploymentC.DeploymentId,
				EndPointPath = restApiDeploymentC.EndPointPath,
				RestMethod = restApiDeploymentC.RestMethod
			};

			using( var connection = Host.CreateAndOpenConnection( HostConnectionUsage.CommandProcessor ) )
			{
				var depConfig = persister.Query( filter, connection )
					.FirstOrDefault();

				// When no row matches, one is inserted and the same filter is run again to read
				// the stored Id.
				if( depConfig == null )
				{
					persister.Save( restApiDeploymentC, connection );
					return persister.Query( filter, connection ).FirstOrDefault().Id;
				}

				return depConfig.Id;
			}
		}

		private EventListener BuildEventListener( EndpointDetails endpointDetail, long id )
		{
			// Resource is the cluster's endpoint base URL joined with the endpoint path;
			// RestListeners uses this full path as its key.
			var rtEventListener = new EventListener( Host )
			{
				Id = id,
				EventType = EventListenerType.RestInput,
				Method = endpointDetail.RestMethod,
				Resource = RestApiHelper.JoinPath( false, Host.ClusterSettings.EndPointBaseUrl, endpointDetail.GetEndPointPath() ),
				IsActive = true,
				CreateDtTm = DateTime.Now,
				CreatedBy = UserInfo.CurrentUser.UserName,
				UpdatedBy = UserInfo.CurrentUser.UserName,
				ErrorInfo = null,
				RequireAuthentication = endpointDetail.RequireAuthentication
			};

			return rtEventListener;
		}

		protected override void ItemAdded( EventListenerInfo item )
		{
			var listener = item.Processor;
			if( listener.EventType == EventListenerType.RestInput )
			{
				// Only RestInput listeners are routed. The method is stored as its string form, so
				// lookups must pass the same form.
				RestListeners.AddUrl( listener.Resource, listener.Method.ToString(), item );
			}
		}

		protected override void RemovingItem( EventListenerInfo item )
		{
			var persister = new RestApiDepConfigPersister();
			using( var connection = Host.CreateAndOpenConnection( HostConnectionUsage.CommandProcessor ) )
			{
				// The RestApiDepConfig row is deleted by the item's Id before its route is removed
				// from the tree.
				persister.DeleteWithKey( item.Id, connection );
			}

			if( item.Processor.EventType == EventListenerType.RestInput )
			{
				RestListeners.Remove( item.Processor.Resource, item.Processor.Method.ToString() );
			}
		}

		public (EventListenerInfo listenerInfo, Dictionary<string, string> urlParameters) GetRestListenerAndParameters( string resource, string method )
		{
			var eventListener = RestListeners.RouteSearch( resource, method );
		
			// When no route matches, the listener is null, and SaveRestRequest treats that as an
			// unhandled request.
			return (eventListener.node?.Data, eventListener.urlParameters);
		}

		public bool SaveRestRequest( HttpServiceContext context )
		{
			try
			{
				var (listenerInfo, urlParameters) = GetRestListenerAndParameters( context.Resource, context.Method );

				if (listenerInfo == null)
					return false;
				
				// if request requires authentication but not authenticated 
				if (listenerInfo.Processor.RequireAuthentication && context.IsAuthenticated == false)
				{
					// The request counts as handled: an unauthorized response is written and no
					// event is saved.
					context.WriteUnauthorizedResponse();
					return true;
				}
				
				var errorInfo = listenerInfo.Processor.ErrorInfo;

				context.SetUrlParameters( urlParameters );
				context.ReadBody();
				ValidateRequest( context, listenerInfo );
				
				// The id is assigned only after validation, so rejected requests use no id.
				context.RequestId = GetNextEventId();

				// The context is stored before SaveEvent runs, so it is retrievable once the event
				// exists. If saving throws, the context is removed again, leaving only contexts of
				// saved events.
				AddHttpContext( context );
				try
				{
					Persister.SaveEvent(listenerInfo, XmlConverter.GetXml( context ).ToByteArray(), context.Url);
				}
				catch
				{
					CurrentContexts.TryRemove( context.RequestId, out _ );
					throw;
				}
				
				return true;
			}
			catch( FlowServiceException orEx )
			{
			}
			catch( Exception ex )
			{
			}

			// Reached when no route matched or when any exception was caught above, so the request
			// is reported as not handled.
			return false;
		}

		/// <summary>
		/// TryAdd fails only when the key is already present; the loop repeats until the add
		/// succeeds.
		/// </summary>
		private void AddHttpContext( HttpServiceContext httpServiceContext )
		{
			while( !CurrentContexts.TryAdd( httpServiceContext.RequestId, httpServiceContext ) ) ;
		}

		private static long GetNextEventId()
		{
			return Interlocked.Increment( ref EventCount );
		}

		private static long GetNextEndPointId()
		{
			return 1;
		}

		public bool TryRetrieveHttpServiceContext( long contextId, out HttpServiceContext context )
		{
			// Removing the context on retrieval means each one can be taken once; a later call
			// with the same id returns false.
			return CurrentContexts.TryRemove( contextId, out context );
		}

		private void ValidateRequest( IServiceContext context, EventListenerInfo listenerInfo )
		{
			// ErrorInfo is checked first, and the null-conditional lets a missing Processor fall
			// through to the second check.
			if( listenerInfo.Processor?.ErrorInfo != null )
			{
				throw new FlowServiceException( Localizable.Messages.EventListenerIsNotConfiguredProperly_ErrorDuringListenerInitialization.Text,
					HttpErrorCode.GeneralServerError ) { ErrorInfo = listenerInfo.Processor.ErrorInfo };
			}

			if( listenerInfo.Processor == null )
			{
				throw new FlowServiceException( string.Format( Localizable.Messages.EventListenerForP0P1IsNotConfiguredProperly_SharedActionWasNotLoadedProperly.Text,
							context.Resource, context.Method ), HttpErrorCode.GeneralServerError );
			}
		}

		/// <summary>
		/// Listeners need no start step; they serve requests through RestListeners.
		/// </summary>
		protected override void StartProcessor( EventListenerInfo info ) { }
	}
}
