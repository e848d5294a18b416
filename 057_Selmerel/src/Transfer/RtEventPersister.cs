/*
 * Stores and reads real-time events in SQL tables. Listener and subscriber rows are loaded into
 * info objects, and each incoming event is written as one EventData row plus one EventQueue row
 * with status NEW. Consumers later claim queued rows for a subscriber by switching them to PROC,
 * and processing outcomes go to EventTransactionLog, which also backs the history query. The load,
 * database dequeue and list methods each open their own connection through DbInfo, while the
 * SaveEvent and LogRtEvent overloads that take a connection run on the caller's connection and
 * transaction. Each command builder adds parameters in the positional order that its matching Set
 * method fills by index, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Transfer.Dataflow;
using MSMQ.Messaging;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class RtEventPersister
	{
		private readonly DatabaseInfo DbInfo;
		private readonly IDbProvider Provider;
		/// <summary>
		/// Null when the persister is built from DatabaseInfo alone, which is why error reporting
		/// goes through Host?. and the listener and subscriber infos then receive a null host.
		/// </summary>
		private readonly IServerComponentHost Host;
		private readonly IServerComponent EventManager;

		public RtEventPersister(IServerComponentHost host, IServerComponent eventManager)
		{
			Host = host;
			DbInfo = host.DbInfo;
			Provider = host.Provider;
			EventManager = eventManager;
		}

		public RtEventPersister(DatabaseInfo dbInfo)
		{
			DbInfo = dbInfo;
			Provider = dbInfo.GetProvider();
		}

		/// <summary>
		/// Leaves every field unset, so any member that uses DbInfo or Provider fails;
		/// Dequeue(IMqConnection) and LoadAction use neither.
		/// </summary>
		public RtEventPersister()
		{
		}

		private IDbCommand CreateLoadListenersCommand(string where = null)
		{
			// BuildListenerInfo reads these columns partly by position 0 to 9, so reordering this
			// list changes what it reads.
			var sql = @"SELECT EL.Id, EL.Name, EL.CreateDtTm, EL.UpdateDtTm, EL.EventType, EL.ActionFilePath, EL.Resource, EL.Method, EL.ReturnsNothing, IsActive 
                            FROM EventListener EL";

			if (!string.IsNullOrEmpty(where))
			{
				// The clause is appended verbatim, so it must be complete SQL such as "WHERE EL.Id
				// = 5" and may refer to the EL alias.
				sql += "\n" + where;
			}

			return Provider.CreateCommand(sql);
		}

		private IDbCommand CreateLoadSubscribersCommand(string listenerWhere = null)
		{
			var sql = @"SELECT ES.Id, ES.EventListenerId, ES.UpdateDtTm, ES.IsActive
                            FROM EventSubscriber ES";
			if (!string.IsNullOrEmpty(listenerWhere))
			{
				// The join is added only together with a filter, so that a clause written against
				// EL, as LoadListener passes it, also limits the subscribers.
				sql += "\nJOIN EventListener EL ON EL.Id = ES.EventListenerId";
				sql += "\n" + listenerWhere;
			}
			return Provider.CreateCommand(sql);
		}

		private IDbCommand CreateDequeueCommand()
		{
			// Claims up to 100 NEW rows for one subscriber by setting them to PROC and returns
			// them in the same statement. READPAST makes it skip rows locked by another consumer
			// instead of waiting. Output columns 0 to 3 are in the order BuildEventObject reads.
			return CreateCommandAddIdParameter(@"
                        UPDATE TOP(100) EventQueue 
                        SET Status = 'PROC', ProcessDtTm = CURRENT_TIMESTAMP
                        OUTPUT DELETED.ID, ED.Value, ED.EventListenerId, DELETED.SubscriberId
                        FROM EventQueue EQ
	                        WITH (ROWLOCK, READPAST)
                        INNER JOIN EventData ED ON EQ.EventDataId = ED.id 
                        WHERE EQ.SubscriberId = @Id
                        AND Status = 'NEW'");
		}

		private IDbCommand CreateCommandAddIdParameter(string dequeueSql)
		{
			// Adds a single Int64 parameter, so callers set the subscriber or listener id at index
			// 0.
			var dequeueCommand = Provider.CreateCommand(dequeueSql);
			var idParam = Provider.CreateParameter("Id", CoreDbType.Int64);
			dequeueCommand.Parameters.Add(idParam);
			return dequeueCommand;
		}
		private IDbCommand CreateCommandAddIdParameterforEventTransactionLog(string dequeueSql)
		{
			// Id, From and To are always added at indexes 0, 1 and 2, even when the history SQL
			// has no date filter, so GetEventMonitorList can set all three unconditionally.
			var dequeueCommand = Provider.CreateCommand(dequeueSql);
			var idParam = Provider.CreateParameter("Id", CoreDbType.Int64);
			var fromParam = Provider.CreateParameter("From", CoreDbType.DateTime);
			var toParam = Provider.CreateParameter("To", CoreDbType.DateTime);
			dequeueCommand.Parameters.Add(idParam);
			dequeueCommand.Parameters.Add(fromParam);
			dequeueCommand.Parameters.Add(toParam);
			return dequeueCommand;
		}
		public IDbCommand CreateDequeueForPreviewCommand()
		{
			// An @Id of 0 makes the second condition true, so events of every listener are
			// returned.
			return CreateCommandAddIdParameter(@"SELECT ED.Id, ED.Value, EL.DesignatedServer, EL.Status, EL.EventType
                        FROM EventData ED  WITH (READPAST)
                        JOIN EventListener EL ON ED.EventListenerId = EL.Id
                        WHERE ED.EventListenerId = @Id or @Id = 0");
		}
		public IDbCommand CreateGetEventHistoryCommand(RtEventInfoFilter filter)
		{

			var dequeueSql = @"  SELECT ETL.Id, ED.Id,  ETL.ServerName, ETL.Status,ETL.ErrorInfo,ETL.DurationMiliseconds, ETL.SubscriberId,ETL.Method,ETL.Url,ETL.RequestIP,ETL.ContentType, ED.CreateDtTm,ETL.CreateDtTm as EventCreated
                        FROM EventTransactionLog ETL  WITH (READPAST)
                        JOIN EventData ED ON ETL.EventDataId = ED.Id
                        WHERE ETL.SubscriberId = @Id";

			// With a range the filter becomes WHERE ETL.SubscriberId = @Id AND ETL.CreateDtTm >=
			// @From AND ETL.CreateDtTm <= @To, with both bounds inclusive.
			if (filter.RangeType != DateRangeType.All)
			{
				dequeueSql += " AND ETL.CreateDtTm >= @From AND ETL.CreateDtTm <= @To ";
			}

			// With None no ORDER BY is added; Ascending adds ORDER BY on the log time, and
			// Descending appends DESC to it.
			if (filter.SortOrder != SortOrder.None)
			{
				dequeueSql += " Order By ETL.CreateDtTm ";

				if (filter.SortOrder == SortOrder.Descending)
				{
					dequeueSql += "DESC";
				}

			}

			return CreateCommandAddIdParameterforEventTransactionLog(dequeueSql);

		}

		public IDbCommand CreateGetEventListCommand()
		{
			return CreateCommandAddIdParameter(@"SELECT ED.Id, ED.Value, EL.DesignatedServer, EL.Status, EL.EventType
                        FROM EventData ED  WITH (READPAST)
                        JOIN EventListener EL ON ED.EventListenerId = EL.Id
                        WHERE ED.EventListenerId = @Id or @Id = 0");
		}

		private IDbCommand CreateInsertEventDataCommand()
		{
			// OUTPUT INSERTED.ID returns the new row's id as a scalar, which SaveEvent passes on
			// to the queue insert; the creation time is taken in UTC on the server.
			var insertCommand = Provider.CreateCommand(@"INSERT INTO EventData WITH (ROWLOCK) (EventListenerId, Value, CreateDtTm)
                                 OUTPUT INSERTED.ID
                                 VALUES (@EventListenerId, @Value, GETUTCDATE())");

			var idParam = Provider.CreateParameter("EventListenerId", CoreDbType.Int64);
			var valueParam = Provider.CreateParameter("Value", CoreDbType.ByteArray);
			insertCommand.Parameters.Add(idParam);
			insertCommand.Parameters.Add(valueParam);
			return insertCommand;
		}

		private IDbCommand CreateInsertEventQueueCommand()
		{
			// Queued rows start as NEW, the status the dequeue command selects. EventDataId,
			// SubscriberId and CallBackUrl sit at indexes 0 to 2 for SetEventQueueCommand.
			var insertCommand =
				Provider.CreateCommand(
					"INSERT INTO EventQueue WITH (ROWLOCK) (EventDataId, SubscriberId, Status, CreateDtTm,CallbackUrl) VALUES (@EventDataId, @SubscriberId, 'NEW', getUTCDate(),@CallBackUrl)");
			var idParam = Provider.CreateParameter("EventDataId", CoreDbType.Int64);
			var subIdParam = Provider.CreateParameter("SubscriberId", CoreDbType.Int64);
			var callbackUrl = Provider.CreateParameter("CallBackUrl", CoreDbType.NVarChar);
			insertCommand.Parameters.Add(idParam);
			insertCommand.Parameters.Add(subIdParam);
			insertCommand.Parameters.Add(callbackUrl);

			return insertCommand;
		}

		private IDbCommand CreateInsertEventLogCommand()
		{
			// The event data id and subscriber are looked up from the EventQueue row whose Id equals
			// @EventId; when there is no such row, they come from the most recent EventQueue row
			// whose CallbackUrl equals @Url. If no row matches, the subqueries yield NULL. JobId is
			// always written as 1.
			var insertCommand = Provider.CreateCommand(
				"INSERT INTO EventTransactionLog WITH (ROWLOCK) (EventDataId, SubscriberId,JobId,ServerName,Status,CreateDtTm,ErrorInfo,DurationMiliseconds,Method,Url,RequestIP,ContentType) VALUES (COALESCE((SELECT EventDataId FROM EventQueue WHERE Id = @EventId), (SELECT TOP 1 EventDataId FROM EventQueue where CallbackUrl = @Url ORDER BY Id DESC)), COALESCE((SELECT SubscriberId FROM EventQueue WHERE Id = @EventId), (SELECT TOP 1 SubscriberId FROM EventQueue WHERE EventDataId = (SELECT TOP 1 EventDataId FROM EventQueue where CallbackUrl = @Url ORDER BY Id DESC))),1,@ServerName,@Status, getUTCDate(),@ErrorInfo,@DurationMiliseconds,@Method,@Url,@IP,@ContentType)");
			// The parameters are added in the same order that SetEventLogDataParams fills by index
			// 0 to 8.
			var serverParam = Provider.CreateParameter("ServerName", CoreDbType.Text);
			var statusParam = Provider.CreateParameter("Status", CoreDbType.Memo);
			var errorParam = Provider.CreateParameter("ErrorInfo", CoreDbType.Json);
			var durationParam = Provider.CreateParameter("DurationMiliseconds", CoreDbType.Int64);
			var methodInfoParam = Provider.CreateParameter("Method", CoreDbType.NVarChar);
			var urlParam = Provider.CreateParameter("Url", CoreDbType.NVarChar);
			var requestIpParam = Provider.CreateParameter("IP", CoreDbType.NVarChar);
			var contentTypeInfoParam = Provider.CreateParameter("ContentType", CoreDbType.NVarChar);
			insertCommand.Parameters.Add(serverParam);
			insertCommand.Parameters.Add(statusParam);
			insertCommand.Parameters.Add(errorParam);
			insertCommand.Parameters.Add(durationParam);
			insertCommand.Parameters.Add(methodInfoParam);
			insertCommand.Parameters.Add(urlParam);
			insertCommand.Parameters.Add(requestIpParam);
			insertCommand.Parameters.Add(contentTypeInfoParam);
			insertCommand.Parameters.Add(Provider.CreateParameter("EventId", CoreDbType.Int64));
			return insertCommand;
		}

		public EventListenerInfo LoadListener(long listenerId)
		{
			// The id is a long, so the formatted clause holds only a number. The same clause later
			// filters subscribers through the join in CreateLoadSubscribersCommand.
			var where = $"WHERE EL.Id = {listenerId}";
			var eventListeners = new Dictionary<long, EventListenerInfo>();
			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			{
				using (var command = CreateLoadListenersCommand(where))
				{
					command.Connection = connection;
					using (var reader = Provider.ExecuteReader(command))
					{
						while (reader.Read())
						{
							var listenerInfo = BuildListenerInfo(reader);
							// Dictionary.Add throws if two rows share an Id.
							eventListeners.Add(listenerInfo.Processor.Id, listenerInfo);
						}
					}
				}
			}
			// Subscribers are read on a second connection after the listener reader is closed;
			// with no matching listener this returns null.
			AddSubscribers(eventListeners, where);
			return eventListeners.Values.FirstOrDefault();
		}

		public EventListenerInfo[] LoadListeners()
		{
			var eventListeners = new Dictionary<long, EventListenerInfo>();
			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			{
				var command = CreateLoadListenersCommand();
				command.Connection = connection;
				using (var reader = Provider.ExecuteReader(command))
				{
					while (reader.Read())
					{
						var listenerInfo = BuildListenerInfo(reader);
						// Keyed by listener Id so AddSubscribers can find each listener.
						eventListeners.Add(listenerInfo.Processor.Id, listenerInfo);
					}
				}
			}
			AddSubscribers(eventListeners);
			return eventListeners.Values.ToArray();
		}

		private EventSubscriber BuildSubscriber(IDataReader reader)
		{
			return new EventSubscriber
			{
				Id = reader.GetInt64(0),
				EventListenerId = reader.GetInt64(1),
				UpdateDtTm = reader.GetDateTime(2),
				IsActive = reader.GetBoolean(3)
			};
		}

		/// <summary>
		/// Attaches each subscriber row to its listener by EventListenerId and skips rows whose
		/// listener is not in the dictionary. When a listener has several subscribers, the last row
		/// read replaces the earlier ones.
		/// </summary>
		private void AddSubscribers(Dictionary<long, EventListenerInfo> list, string where = null)
		{

			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			{
				var command = CreateLoadSubscribersCommand(where);
				command.Connection = connection;
				using (var reader = Provider.ExecuteReader(command))
				{
					while (reader.Read())
					{
						var subscriber = BuildSubscriber(reader);
						if (list.TryGetValue(subscriber.EventListenerId, out var receiverInfo))
						{
							receiverInfo.Subscriber = subscriber;
						}
					}
				}
			}
		}
		

		public EventSubscriberInfo[] LoadSubscriberInfos()
		{
			var EventSubscribers = new List<EventSubscriberInfo>();
			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			{
				var command = CreateLoadSubscribersCommand();
				command.Connection = connection;
				using (var reader = Provider.ExecuteReader(command))
				{
					while (reader.Read())
					{
						var subscriber = BuildSubscriber(reader);
						var subscriberInfo = new EventSubscriberInfo(Host) { Processor = subscriber };
						EventSubscribers.Add(subscriberInfo);
					}
				}
			}
			return EventSubscribers.ToArray();

		}

		private EventListenerInfo BuildListenerInfo(IDataReader reader)
		{
			// Columns 0 to 5 must be non-null, and EventType must be a name of EventListenerType
			// or Enum.Parse throws. The nullable columns are checked by name before the typed read
			// at the matching index.
			var eventListener = new EventListener(Host)
			{
				Id = reader.GetInt64(0),
				Name = (string)reader[1],
				CreateDtTm = reader.GetDateTime(2),
				UpdateDtTm = reader.GetDateTime(3),
				EventType = (EventListenerType)Enum.Parse(typeof(EventListenerType), reader.GetString(4)),
				ActionFilePath = reader.GetString(5),
				Resource = reader["Resource"] is DBNull ? null : (string)reader["Resource"],
				ReturnsNothing = !(reader["ReturnsNothing"] is DBNull) && reader.GetBoolean(8),
				IsActive = !(reader["IsActive"] is DBNull) && reader.GetBoolean(9)
			};
			return new EventListenerInfo(Host) { Processor = eventListener };
		}

		public void SaveEvent(EventListenerInfo info, byte[] eventData, string CallBackUrl)
		{
			try
			{
				// Both inserts share one transaction, so an EventData row is not committed without
				// its EventQueue row. If either insert fails, Commit is skipped and the
				// transaction is disposed uncommitted.
				using (var connection = DbInfo.CreateAndOpenConnection(-1))
				using (var transaction = Provider.BeginTransaction(connection, "EventSave"))
				{
					SaveEvent(info, eventData, connection, transaction, CallBackUrl);
					transaction.Commit();
				}
			}
			catch (Exception ex)
			{
				// The error is reported to the host when there is one, and the original exception
				// is then rethrown.
				Host?.RaiseErrorEvent(new ErrorInfo(ex), EventManager.Name);
				throw;
			}
		}

		public void SaveEvent(EventListenerInfo info, byte[] eventData, IDbConnection connection, IDbTransaction transaction = null,string callbackUrl = null)
		{
			var insertCommand = CreateInsertEventDataCommand();
			insertCommand.Connection = connection;
			insertCommand.Transaction = transaction;
			SetEventDataParams(insertCommand, info, eventData);
			// The cast expects the OUTPUT id as a long.
			var id = (long)Provider.ExecuteScalar(insertCommand);

			insertCommand = CreateInsertEventQueueCommand();
			insertCommand.Connection = connection;
			insertCommand.Transaction = transaction;
			// info.Subscriber must be set, normally by AddSubscribers; a null subscriber fails
			// when its Id is read.
			SetEventQueueCommand(insertCommand, id, info.Subscriber,callbackUrl);
			Provider.ExecuteNonQuery(insertCommand);
		}

		public void LogRtEvent(RtEventInfo info)
		{
			try
			{
				// Runs the log insert in its own transaction with the same error reporting as
				// SaveEvent.
				using (var connection = DbInfo.CreateAndOpenConnection(-1))
				using (var transaction = Provider.BeginTransaction(connection, "EventLog"))
				{
					LogRtEvent(info, connection, transaction);
					transaction.Commit();
				}
			}
			catch (Exception ex)
			{
				Host?.RaiseErrorEvent(new ErrorInfo(ex), EventManager.Name);
				throw;
			}
		}

		internal void LogRtEvent(RtEventInfo rtEventInfo, IDbConnection connection,
			IDbTransaction transaction = null)
		{
			var insertCommand = CreateInsertEventLogCommand();
			insertCommand.Connection = connection;
			insertCommand.Transaction = transaction;
			SetEventLogDataParams(insertCommand, rtEventInfo);
			Provider.ExecuteNonQuery(insertCommand);
		}

		private void SetEventQueueCommand(IDbCommand command, long id, EventSubscriber subscriber, string callbackUrl)
		{
			// The cast requires the provider's commands to derive from DbCommand; indexes follow
			// the order in CreateInsertEventQueueCommand.
			var dbCommand = (System.Data.Common.DbCommand)command;
			Provider.SetParameterValue(dbCommand, 0, id);
			Provider.SetParameterValue(dbCommand, 1, subscriber.Id);
			Provider.SetParameterValue(dbCommand, 2, callbackUrl);
		}
		private void SetEventDataParams(IDbCommand command, EventListenerInfo info, byte[] eventData)
		{
			var dbCommand = (System.Data.Common.DbCommand)command;
			Provider.SetParameterValue(dbCommand, 0, info.Processor.Id);
			Provider.SetParameterValue(dbCommand, 1, eventData);
		}
		private void SetEventLogDataParams(IDbCommand command, RtEventInfo info)
		{
			var dbCommand = (System.Data.Common.DbCommand)command;
			Provider.SetParameterValue(dbCommand, 0, info.AssignedServer);
			Provider.SetParameterValue(dbCommand, 1, info.Status);
			Provider.SetParameterValue(dbCommand, 2, info.ErrorInfo);
			Provider.SetParameterValue(dbCommand, 3, info.Duration);
			Provider.SetParameterValue(dbCommand, 4, info.Method);
			Provider.SetParameterValue(dbCommand, 5, info.Url);
			Provider.SetParameterValue(dbCommand, 6, info.IP);
			Provider.SetParameterValue(dbCommand, 7, info.ContentType);
			Provider.SetParameterValue(dbCommand, 8, info.EventId);
		}

		/// <summary>
		/// As an iterator, nothing runs until enumeration starts, and the connection then stays
		/// open until the last row is read or the enumerator is disposed. Each yielded row has
		/// already been set to PROC by the update, with no transaction around it.
		/// </summary>
		public IEnumerable<RtEventInfo> Dequeue(long subscriberId)
		{
			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			{
				var dequeueCommand = CreateDequeueCommand();
				dequeueCommand.Connection = connection;
				Provider.SetParameterValue(dequeueCommand, 0, subscriberId);
				
				using (var reader = Provider.ExecuteReader(dequeueCommand))
				{
					while (reader.Read())
					{
						yield return BuildEventObject(reader);
					}
				}
			}
		}


		/// <summary>
		/// Claims a single row and returns it, so no other rows are left as PROC.
		/// </summary>
		public RtEventInfo GetEventInfo(long subscriberId)
		{
			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			{
				var dequeueCommand = CreateDequeueCommand();
				// Rewrites the TOP clause of the shared dequeue SQL; this relies on its exact text
				// "UPDATE TOP(100)", and if it no longer matched, up to 100 rows would be claimed.
				dequeueCommand.CommandText = dequeueCommand.CommandText.Replace("UPDATE TOP(100)", "UPDATE TOP(1)");
				dequeueCommand.Connection = connection;
				Provider.SetParameterValue(dequeueCommand, 0, subscriberId);
				using (var reader = Provider.ExecuteReader(dequeueCommand))
				{
					if (reader.Read())
					{
						return BuildEventObject(reader);
					}
				}
				// Null means no NEW row could be claimed for the subscriber, including rows
				// skipped because another consumer holds their lock.
				return null;
			}
		}

		public RtEventInfo[] GetEventList(RtEventInfoFilter filter)
		{
			var eventList = new List<RtEventInfo>();
			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			using (var command = CreateDequeueForPreviewCommand())
			{
				command.Connection = connection;
				// ListenerId 0 lists events of every listener, and each result then carries
				// ListenerId 0 rather than its own listener's id.
				Provider.SetParameterValue(command, 0, filter.ListenerId);
				using (var reader = DbInfo.GetProvider().ExecuteReader(command))
				{
					while (reader.Read())
					{
						var eventInfo =
							new RtEventInfo
							{
								ListenerId = filter.ListenerId,
								EventId = reader.GetInt64(0),
								Value = (byte[])reader[1],
								AssignedServer = reader.GetStringSafe(2),
                                Status = reader.GetStringSafe(3),
								Type = reader.GetStringSafe(4)
							};
						eventList.Add(eventInfo);
						// A MaxCount of 0 means no limit; with MaxCount 5 the loop stops after the
						// fifth row.
						if (eventList.Count >= filter.MaxCount && filter.MaxCount != 0)
						{
							break;
						}
					}
					return eventList.ToArray();
				}
			}
		}
		public RtEventInfo[] GetEventMonitorList(RtEventInfoFilter filter)
		{
			var eventList = new List<RtEventInfo>();
			using (var connection = DbInfo.CreateAndOpenConnection(-1))
			using (var command = CreateGetEventHistoryCommand(filter))
			{
				command.Connection = connection;
				// filter.Subscriber fills @Id. From and To are always read, so both must have
				// values even when RangeType is All.
				Provider.SetParameterValue(command, 0, filter.Subscriber);
				var fromDate = filter.From.Value;
				// From is always converted to UTC, To only for the Today range; other ranges pass
				// To as given.
				Provider.SetParameterValue(command, 1, fromDate.ToUniversalTime());
				var to = filter.To.Value;
                if (filter.RangeType == DateRangeType.Today)
                {
                    to = to.ToUniversalTime();
                }
				
				Provider.SetParameterValue(command, 2, to);
				using (var reader = DbInfo.GetProvider().ExecuteReader(command))
				{
					while (reader.Read())
					{
						
						var eventInfo = new RtEventInfo
						{
							EventId = reader.GetInt64(1), 
							AssignedServer = reader.GetStringSafe(2),
							Status = reader.GetStringSafe(3),
							ErrorAsAstring = reader.GetStringSafe(4),
							Duration = reader.GetInt64Safe(5),
							SubscriberId = reader.GetInt64(6),
							Method = reader.GetStringSafe(7),
							Url = reader.GetStringSafe(8),
							IP = reader.GetStringSafe(9),
							ContentType = reader.GetStringSafe(10),
							Date =  reader.GetDateTimeSafe(11),
							DateForGraphs = reader.GetDateTimeSafe(12)
						};
						
						eventList.Add(eventInfo);
						if (eventList.Count >= filter.MaxCount && filter.MaxCount != 0)
						{
							break;
						}
					}
					return eventList.ToArray();
				}
			}
		}

		public RtEventInfo Dequeue(IMqConnection connection)
		{
			// Reads one message and keeps only its body, which must be a byte array; the returned
			// info has no ids set.
			var message = (Message)connection.Receive();
			var value = (byte[])message.Body;
			return new RtEventInfo { Value = value };
		}

		public RtEventInfo BuildEventObject(IDataReader reader)
		{
			// Column order matches the OUTPUT clause of the dequeue command. EventId is the
			// EventQueue row id, which LogRtEvent later uses to find that queue row.
			return new RtEventInfo
			{
				EventId = reader.GetInt64(0),
				Value = (byte[])reader[1],
				ListenerId = reader.GetInt64(2),
				SubscriberId = reader.GetInt64(3)
			};
		}
		
		public FlowDocumentItemAction LoadAction(string eventFilePath)
		{
			// Returns the first action in the file, so the file must contain at least one.
			var loader = new SharedActionPersister(null, false);
			var action = loader.LoadXmlFromFile(eventFilePath);
			return action.Actions[0];
		}
	}
}
