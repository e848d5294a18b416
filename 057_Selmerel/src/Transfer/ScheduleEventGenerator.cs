/*
 * Fires scheduled events. Each Poll finds EventScheduleInfo rows whose NextRunTime has passed. For
 * each row it computes the next run from the listener's action schedule, stores the new run times,
 * optionally clears prior rows, and saves a new event whose payload carries the next run time.
 * OnInitialize must run before Poll, because it builds the two command objects that Poll reuses.
 * All work in one poll shares one connection and transaction, committed only after every row is
 * handled.
 */
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class ScheduleEventGenerator : Processor
	{
		private readonly IServerComponentHost Host;
		private readonly ServerComponentRtEventListenerManager EventManager;
		private readonly RtEventPersister Persister;
		private IDbCommand GetReadyToRunCommand;
		private IDbCommand UpdateScheduleInfoCopmmand;

		public ScheduleEventGenerator( IServerComponentHost host, ServerComponentRtEventListenerManager eventManager )
		{
			Host = host;
			Persister = new RtEventPersister( host, eventManager );
			EventManager = eventManager;
		}

		protected override void OnInitialize()
		{
			BuildGetReadyToRunCommand();
			BuildUpdateScheduleInfoCommand();
			base.OnInitialize();
		}

		private void BuildGetReadyToRunCommand()
		{
			// READPAST skips rows locked by another transaction and UPDLOCK holds the selected
			// ones, so concurrent pollers do not pick the same row. The column order fixes the
			// reader indexes used later: 0 is the listener id, 3 the file path and 4 DeletePrior.
			GetReadyToRunCommand = Host.Provider.CreateCommand(
				@"SELECT ESI.EventListenerId, ESI.LastRunTime, ESI.NextRunTime, EL.FilePath, ESI.DeletePrior, ESI.Id
                    FROM EventScheduleInfo ESI WITH (ROWLOCK, UPDLOCK, READPAST)
                    INNER JOIN EventListener EL ON EL.Id = ESI.EventListenerId
                    WHERE ESI.NextRunTime <= GETUTCDATE() "
			);
		}

		public void Poll()
		{
			try
			{
				using( var connection = Host.CreateAndOpenConnection( HostConnectionUsage.CommandProcessor ) )
				using( var transaction = Host.Provider.BeginTransaction( connection, "ScheduleEvent" ) )
				{
					GetReadyToRunCommand.Connection = connection;
					GetReadyToRunCommand.Transaction = transaction;
					using( var reader = Host.Provider.ExecuteReader( GetReadyToRunCommand ) )
					{
						while( reader.Read() )
						{
							TriggerEvent( reader, connection, transaction );
						}
					}
					Host.Provider.CommitTransaction( transaction, "ScheduleEvent" );
				}
			}
			catch( Exception exc )
			{
				// A failure on any row skips the commit for the whole poll and is reported as an
				// error event under the listener manager's name.
				Host.RaiseErrorEvent( new ErrorInfo( exc ), EventManager.Name );
			}
		}

		private void TriggerEvent( IDataReader reader, IDbConnection connection, IDbTransaction transaction )
		{
			var eventListenerInfo = Persister.LoadListener( reader.GetInt64( 0 ) );
			var action = Persister.LoadAction( eventListenerInfo.Processor.ActionFilePath );

			var schedule = ((DataflowItemDataEventSchedule)action.ItemData).Schedule;
			var utcNow = DateTime.UtcNow;
			// The next run is computed from the current UTC time, not from the stored NextRunTime.
			var nextTimeToRun = schedule.CalculateNextTimerUtc( utcNow );

			var source = new RecordObject( ((DataflowItemDataEventSchedule)action.ItemData).OutboundMeta );
			// Field 0 of the outbound record holds the next run time, and this record becomes the
			// event payload.
			source.SetValue( 0, nextTimeToRun );

			var eventListener = BuildListener( reader );
			// Column 4 is DeletePrior; when it is true, existing rows for this listener are
			// deleted before the new event is saved.
			if( reader.GetBoolean( 4 ) )
				DeleteAnyExistingQueueItems( eventListener, connection, transaction );
			UpdateScheduleEventInfo( connection, transaction, eventListenerInfo.Processor, nextTimeToRun.UtcDateTime, utcNow );
			Persister.SaveEvent( eventListenerInfo, source.GetByteArray(), connection, transaction );
		}

		private void UpdateScheduleEventInfo( IDbConnection connection, IDbTransaction transaction,
			EventListener eventListener, DateTime nextRunTime, DateTime lastRunTime )
		{
			var cmd = UpdateScheduleInfoCopmmand;

			cmd.Connection = connection;
			cmd.Transaction = transaction;

			// Parameter indexes follow the order in which BuildUpdateScheduleInfoCommand adds
			// them: 0 NextRunTime, 1 LastRunTime, 2 EventListenerId.
			Host.Provider.SetParameterValue( cmd, 0, nextRunTime );
			Host.Provider.SetParameterValue( cmd, 1, lastRunTime );
			Host.Provider.SetParameterValue( cmd, 2, eventListener.Id );

			Host.Provider.ExecuteNonQuery( cmd );
		}

		private void BuildUpdateScheduleInfoCommand()
		{
			string sql = @"UPDATE EventScheduleInfo 
                        SET NextRunTime = @NextRunTime, LastRunTime = @LastRunTime 
                        WHERE EventListenerId = @EventListenerId";

			var cmd = Host.Provider.CreateCommand( sql );

			var nextRunParam = Host.Provider.CreateParameter( "NextRunTime", CoreDbType.DateTime );
			var lastRunTime = Host.Provider.CreateParameter( "LastRunTime", CoreDbType.DateTime );
			var listenerIdParam = Host.Provider.CreateParameter( "EventListenerId", CoreDbType.Int64 );

			foreach( var parameter in new[] { nextRunParam, lastRunTime, listenerIdParam } )
				cmd.Parameters.Add( parameter );

			UpdateScheduleInfoCopmmand = cmd;
		}

		private void DeleteAnyExistingQueueItems( EventListener listener, IDbConnection connection, IDbTransaction transaction )
		{
			var sql = string.Format(
				@"DELETE FROM EventSubscriber
                WITH (READPAST, ROWLOCK)
                WHERE EventSubscriber.EventListenerId = {0}", listener.Id );

			using( var cmd = Host.Provider.CreateCommand( sql, connection, transaction ) )
			{
				// The timeout comes from the global host database settings rather than from this
				// component's host.
				cmd.CommandTimeout = JaldaLinContext.Host.DbInfo.CommandTimeOut;
				Host.Provider.ExecuteNonQuery( cmd );
			}
		}

		private EventListener BuildListener( IDataReader reader )
		{
			// Only the id and action file path from the current row are filled.
			var eventListener = new EventListener( Host )
			{
				Id = reader.GetInt64( 0 ),
				ActionFilePath = reader.GetString( 3 )
			};

			return eventListener;
		}
	}
}
