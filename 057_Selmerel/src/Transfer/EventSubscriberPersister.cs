/*
 * Stores event subscribers after checking that the listener exists and that the flow file fits the
 * listener's event type. Save resolves the listener id and gathers verification messages, throwing
 * on the first one. It then updates the row when one with the same FlowFilePath already exists, or
 * inserts a new row otherwise.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
	public class EventSubscriberPersister : DbPersister2<EventSubscriber>
	{
		public EventSubscriberPersister( DatabaseInfo dbInfo ) : base( dbInfo, true ) { }

		public bool SubscriberExists( EventSubscriber subscriber, IDbConnection connection, 
			IDbTransaction transaction = null )
		{
			// Single quotes are doubled so the path stays one SQL string literal. A null
			// FlowFilePath concatenates as an empty literal.
			var sql = "SELECT 'x' FROM EventSubscriber WHERE FlowFilePath = '" + subscriber.FlowFilePath?.Replace( "'", "''" ) + "'";

			return Provider.ExecuteScalar( sql, connection, transaction ) != null;
		}

		public long GetListenerId(string listenerFilePath, IDbConnection connection, 
			IDbTransaction transaction = null)
		{
			// A blank path returns 0 without querying, which is the same value as no match.
			if( string.IsNullOrWhiteSpace( listenerFilePath ) )
				return 0;

			var sql = "SELECT Id FROM EventListener WHERE Name = '" + listenerFilePath.Replace( "'", "''" ) + "'";

			object result = Provider.ExecuteScalar( sql, connection, transaction );
			
			if( result != null )
				return Convert.ToInt64( result );

			return 0;
		}

		public override int Save(EventSubscriber subscriber, IDbConnection connection, IDbTransaction transaction = null)
		{
			// An id already set on the subscriber wins; only 0 triggers a lookup by the listener's
			// file path.
			long listenerFileId = subscriber.EventListenerId == 0
				? GetListenerId(subscriber.EventListenerFilePath, connection, transaction)
				: subscriber.EventListenerId;

			var vml = subscriber.Verify();
			
			EventListener listener = null;
			// Id 0 means no listener was found, and the warning added here still makes Save throw
			// below. Negative ids take neither branch and leave listener null.
			if( listenerFileId == 0 )
			{
				vml.Add( subscriber.Name,
					string.Format(Localizable.Messages.ListenerP0WasNotFoundInTheRepository_YouMustDeployTheListenerBeforeDeployingTheSubscriber.Text,
						listenerFileId), MessageType.Warning );
			}
			else if(listenerFileId > 0)
			{
				subscriber.EventListenerId = listenerFileId;
				
				var object2Persister = new EventListenerPersister( JaldaLinContext.Host.DbInfo );
				listener = object2Persister.Load( subscriber.EventListenerId, connection );
			}

			// The consistency check runs only when earlier verification passed. With no listener
			// loaded, event type 0 is passed.
			if( vml.Count == 0 )
				vml.AddRange( subscriber.VerifyEventTypeAndFileConsistency( subscriber.FlowFilePath,
					listener?.EventType ?? 0, FileType.RealTime), false );

			if( vml.Count > 0 )
			{
				throw new TransferException( vml[ 0 ].Message );
			}

			if (SubscriberExists(subscriber, connection, transaction))
				return Update(subscriber, connection, transaction);

			return base.Save(subscriber, connection, transaction);
		}
	}
}
