/*
 * Reads and writes rows of the ResourceCatalogArtifactRequests table and keeps a companion
 * ApiPermissionsPersister in step, so cancelling, expiring, re-dating or deleting a request also
 * updates or removes the matching API permission. Filtered reads go through InitiateQuery. It
 * builds a SELECT from the entity type and gives it, with an RCARequestsFilter, to
 * ResourceCatalogArtifactRequestsQueryBuilder. Status updates are assembled by SetColumnValues or
 * SetColumnValueForExpirationUpdate, may gain date columns, and are then limited to specific ids
 * by the same builder. Most public methods open their own connection; the artifact-id deletes use
 * a connection and optional transaction supplied by the caller.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	public class RCARequestsPersister : HostDbPersisterWithParams<ResourceCatalogArtifactRequests>
	{
		/// <summary>
		/// Built from the same host or DatabaseInfo given to the constructor, so permission changes
		/// target the same source as the request rows.
		/// </summary>
		private readonly ApiPermissionsPersister _apiPermissionsPersister;
		public RCARequestsPersister(ICreatesConnection host) : base(host, false, false, true)
		{
			_apiPermissionsPersister = new ApiPermissionsPersister(host);
		}

		public RCARequestsPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
		{
			_apiPermissionsPersister = new ApiPermissionsPersister(dbInfo);
		}

		/// <summary>
		/// Selects every column of the row whose Id equals requestID, under alias RCA, and returns
		/// the first match, or null when no row matches.
		/// </summary>
		public ResourceCatalogArtifactRequests GetRequestByID(long requestID)
		{
			using var connection = CreateAndOpenConnection();
			
			var query = new SqlQuery
			{
				Select = new()
			};
			
			query.Select.AddStar();

			query.From = new SqlFrom(new TableInfo("ResourceCatalogArtifactRequests"), "RCA");
			// The id is placed in the condition as its decimal string, for example 42 becomes
			// "42".
			query.Where.AddBinaryExpression(nameof(ResourceCatalogArtifactRequests.Id), requestID.ToString(), SqlBinaryOperatorType.Equal, "RCA");
			var result = RunQuery(query, connection);
			
			return result.FirstOrDefault();
		}

		private List<ResourceCatalogArtifactRequests> InitiateQuery(RCARequestsFilter filter,
			bool applyAndCondition = false)
		{
			return BuildResourceCatalogArtifactRequestsQuery(filter, applyAndCondition);
		}

		/// <summary>
		/// Builds the base SELECT for the entity type, lets the builder add the filter's
		/// conditions, then runs it on a new connection. The result is copied into a list before
		/// the using declaration disposes that connection.
		/// </summary>
		private List<ResourceCatalogArtifactRequests> BuildResourceCatalogArtifactRequestsQuery(
			RCARequestsFilter filter, bool applyAndCondition)
		{
			var query = SqlDomBuilder.BuildQueryCodeDom(typeof(ResourceCatalogArtifactRequests));
			var queryBuilder = new ResourceCatalogArtifactRequestsQueryBuilder(query, filter, applyAndCondition);
			var dom = queryBuilder.BuildFilterQuery();
			using var connection = CreateAndOpenConnection();
			return RunQuery(dom, connection).ToList();
		}

		/// <summary>
		/// Searches with owner name, initiator id and artifact id all taken from the new request,
		/// and passes true for applyAndCondition. An empty list means no earlier row matched.
		/// </summary>
		public List<ResourceCatalogArtifactRequests> DoesSameRequestExistBefore(
			ResourceCatalogArtifactRequests requestToBeAdded)
		{
			var query = SqlDomBuilder.BuildQueryCodeDom(typeof(ResourceCatalogArtifactRequests));

			var queryBuilder = new ResourceCatalogArtifactRequestsQueryBuilder(query, new RCARequestsFilter
			{
				RequestedArtifactOwnerName = requestToBeAdded.RequestedArtifactOwnerName,
				RequestInitiatorId = requestToBeAdded.RequestInitiatorId,
				RequestedArtifactId = requestToBeAdded.RequestedArtifactId
			}, true);
			var dom = queryBuilder.BuildFilterQuery();
			using var connection = CreateAndOpenConnection();
			return RunQuery(dom, connection).ToList();
		}

		#region Separate Update Queries

		/// <summary>
		/// Adds exactly one date column: AccessRevokedDate when accessRevoked is true, otherwise
		/// RequestFulfilledDate. The column is added even when time is null.
		/// </summary>
		private static void AddColumnsInUpdateQueryBaseOnAccessRevoke(DateTime? time, bool accessRevoked,
			SqlUpdate dom)
		{
			if (accessRevoked)
			{
				var columnToAdd = new SqlColumnValue(nameof(ResourceCatalogArtifactRequests.AccessRevokedDate), time);
				dom.ColumnValues.Add(columnToAdd);
			}
			else
			{
				var requestFulfilleDateColumn =
					new SqlColumnValue(nameof(ResourceCatalogArtifactRequests.RequestFulfilledDate), time);
				dom.ColumnValues.Add(requestFulfilleDateColumn);
			}
		}

		/// <summary>
		/// Produces an UPDATE of ResourceCatalogArtifactRequests that sets only Status to the enum
		/// member's name. It has no row condition of its own; callers pass it to
		/// ResourceCatalogArtifactRequestsQueryBuilder to limit it to ids.
		/// </summary>
		private SqlUpdate SetColumnValueForExpirationUpdate(RCARequestsStatus status)
		{
			var dom = new SqlUpdate
			{
				Table = new SqlTable
				{
					Name = nameof(ResourceCatalogArtifactRequests)
				},

				ColumnValues =
				{
					new SqlColumnValue(nameof(ResourceCatalogArtifactRequests.Status), status.ToString())
				},
			};

			return dom;
		}

		/// <summary>
		/// Status update plus one date column. For example, CancelExistingRequest passes
		/// accessRevoked false, so its date lands in RequestFulfilledDate.
		/// </summary>
		private SqlUpdate SetColumnValues(RCARequestsStatus status, DateTime? time, bool accessRevoked)
		{
			var dom = new SqlUpdate
			{
				//Define table name
				Table = new SqlTable
				{
					Name = nameof(ResourceCatalogArtifactRequests)
				},

				//Define Column Value
				ColumnValues =
				{
					new SqlColumnValue(nameof(ResourceCatalogArtifactRequests.Status), status.ToString())
				}
			};

			AddColumnsInUpdateQueryBaseOnAccessRevoke(time, accessRevoked, dom);

			return dom;
		}

		/// <summary>
		/// A null date leaves the update unchanged, so the stored ExpirationDate is not
		/// overwritten.
		/// </summary>
		private void AddExpirationDate(SqlUpdate dom, DateTime? expirationDate)
		{
			if (expirationDate == null)
			{
				return;
			}

			var columnToAdd = new SqlColumnValue(nameof(ResourceCatalogArtifactRequests.ExpirationDate),
				expirationDate);
			dom.ColumnValues.Add(columnToAdd);
		}

		/// <summary>
		/// Marks one request CANCELREQUEST with its fulfilled date, using the bulk builder with a
		/// one-element id list. The permission persister is told about the cancellation before this
		/// request's UPDATE runs.
		/// </summary>
		public int CancelExistingRequest(DateTime requestFulfilledDate, long idToUpdate)
		{
			using var conn = CreateAndOpenConnection();
			var dom = SetColumnValues(RCARequestsStatus.CANCELREQUEST, requestFulfilledDate, false);
			var whereClauseQuery = new ResourceCatalogArtifactRequestsQueryBuilder(dom);
			var updateQuery = whereClauseQuery.BuildUpdateBulkQuery([idToUpdate]);
			_apiPermissionsPersister.UpdateResourceCatalogArtifactRequestPermission(idToUpdate, RCARequestsStatus.CANCELREQUEST);
			return RunSqlNonQuery(updateQuery, conn);
		}

		/// <summary>
		/// Deletes the request row on this connection first, then asks the permission persister to
		/// remove the matching permission.
		/// </summary>
		public void DeleteAnExistingRequest(ResourceCatalogArtifactRequests requestToBeDeleted)
		{
			using var conn = CreateAndOpenConnection();
			Delete(requestToBeDeleted, conn);
			_apiPermissionsPersister.DeleteResourceCatalogArtifactRequestPermission(requestToBeDeleted);
		}

		public void SaveRequest(ResourceCatalogArtifactRequests requestInformation)
		{
			using var conn = CreateAndOpenConnection();
			Save(requestInformation, conn);
		}

		public List<ResourceCatalogArtifactRequests> GetAllRequests(long currentUserId, string userName)
		{
			// Sets both initiator id and owner name and keeps the default applyAndCondition of
			// false, unlike GetRequestLogs, which passes true.
			var filter = new RCARequestsFilter
			{
				RequestInitiatorId = currentUserId,
				RequestedArtifactOwnerName = userName,
			};
			var result = InitiateQuery(filter);
			return result;
		}

		public List<ResourceCatalogArtifactRequests> GetItemsByIdsFromRequestBody(int[] idsToGet)
		{
			using var conn = CreateAndOpenConnection();
			return GetItemsByIds(idsToGet, conn).ToList();
		}

		/// <summary>
		/// The requests whose Id is one of the ids, each id passed as a parameter; no ids give none.
		/// </summary>
		private IEnumerable<ResourceCatalogArtifactRequests> GetItemsByIds(int[] ids, IDbConnection connection)
		{
			if (ids == null || ids.Length == 0)
				return Enumerable.Empty<ResourceCatalogArtifactRequests>();

			using var command = Provider.CreateCommand();
			var markers = new List<string>();
			// Each id gets its own named parameter with suffixes id0, id1 and so on. For ids {4,
			// 9}, two markers are collected and both values are bound as parameters rather than
			// written into the SQL text.
			for (var i = 0; i < ids.Length; i++)
			{
				var suffix = "id" + i;
				markers.Add(Provider.GetParameterMarker(suffix));
				command.Parameters.Add(Provider.CreateParameter(Provider.GetParameterName(suffix), ids[i]));
			}

			var query = new SqlQuery
			{
				Select = new()
			};
			query.Select.AddStar();
			query.From = new SqlFrom(new TableInfo(nameof(ResourceCatalogArtifactRequests)), "RCA");
			// The snippet is inserted verbatim, so it holds only the parameter markers joined by
			// commas inside parentheses.
			var inList = new SqlSnippetExpression("(" + string.Join(",", markers) + ")");
			query.Where.AddExpression(new SqlBinaryOperator(new SqlColumn(nameof(ResourceCatalogArtifactRequests.Id)), inList, SqlBinaryOperatorType.In));

			command.CommandText = SqlDomBuilder.GenerateSqlText(query);
			command.Connection = connection;
			// ToList runs the command before the using declaration disposes it.
			return RunSqlQuery(command).ToList();
		}

		/// <summary>
		/// Writes the same status and one date to every id in response.RequestsToBeUpdated.
		/// ExpirationDate is added only when exactly one request is updated, so a batch of three
		/// keeps each row's existing expiration. Every id's permission is updated with the status
		/// before the rows are written.
		/// </summary>
		public int UpdateResourceCatalogArtificatRequests(DateTime dateToBeApplied, RCARequestsStatus status,
			RCARequestsActionHandlerResponse response)
		{
			using var conn = CreateAndOpenConnection();
			var dom = SetColumnValues(status, dateToBeApplied, response.IsAccessRevoked);

			if (response.RequestsToBeUpdated.Count == 1)
			{
				AddExpirationDate(dom, response.ExpirationDate);
			}

			var queryBuilder = new ResourceCatalogArtifactRequestsQueryBuilder(dom);
			var dataTable = queryBuilder.BuildUpdateBulkQuery(response.RequestsToBeUpdated);

			for (var i = 0; i < response.RequestsToBeUpdated.Count; i++)
			{
				_apiPermissionsPersister.UpdateResourceCatalogArtifactRequestPermission(response.RequestsToBeUpdated[i], status);
			}

			return RunSqlNonQuery(dataTable, conn);
		}
		#endregion

		//get the logs of a particular artifact
		//here the request initiator id is the current users id and the artifact id is the request id
		public List<ResourceCatalogArtifactRequests> GetRequestLogs(long artifactId, long requestInitiatorId)
		{
			// Both conditions go with applyAndCondition true, the same combination
			// GetStatusFromArtifactId and IsUserAuthorizedForArtifact use.
			var filter = new RCARequestsFilter
			{
				RequestInitiatorId = requestInitiatorId,
				RequestedArtifactId = artifactId,
			};
			var result = InitiateQuery(filter, true);
			return result;
		}

		//get the requests that have been send by a user
		//here the user is the request initator.
		public List<ResourceCatalogArtifactRequests> GetAllSendRequests(long userName)
		{
			var filter = new RCARequestsFilter
			{
				RequestInitiatorId = userName
			};

			var result = InitiateQuery(filter);
			return result;
		}

		//get the requests that have been received by a user
		//here the user is the owner of the artifact
		//the current user is the requested artifact owner
		public List<ResourceCatalogArtifactRequests> GetAllRecievedRequests(string userName)
		{
			var filter = new RCARequestsFilter
			{
				RequestedArtifactOwnerName = userName,
			};
			var result = InitiateQuery(filter);
			return result;
		}

		//current user is the request initiator
		public List<ResourceCatalogArtifactRequests> GetStatusFromArtifactId(long currentUserId, long requestedArtifactId)
		{
			var filter = new RCARequestsFilter
			{
				RequestInitiatorId = currentUserId,
				RequestedArtifactId = requestedArtifactId,
			};

			var result = InitiateQuery(filter, true).ToList();
			return result;
		}

		/// <summary>
		/// Sets every listed id to EXPIRED in one bulk update, and deletes each id's permission
		/// before that update runs.
		/// </summary>
		public int UpdateStatusToExpiration(List<long> idsToUpdate)
		{
			using var conn = CreateAndOpenConnection();
			var dom = SetColumnValueForExpirationUpdate(RCARequestsStatus.EXPIRED);
			var queryBuilder = new ResourceCatalogArtifactRequestsQueryBuilder(dom);

			var dataTable = queryBuilder.BuildUpdateBulkQuery(idsToUpdate);
			foreach (var id in idsToUpdate)
			{
				_apiPermissionsPersister.DeleteResourceCatalogArtifactRequestPermission(id);
			}

			return RunSqlNonQuery(dataTable, conn);
		}

		/// <summary>
		/// Single-id form, built with BuildUpdateSingleItemQuery instead of the bulk builder. The
		/// permission is removed before the status is written.
		/// </summary>
		public int UpdateStatusToExpiration(long idToUpdate)
		{
			using var conn = CreateAndOpenConnection();
			var dom = SetColumnValueForExpirationUpdate(RCARequestsStatus.EXPIRED);
			var queryBuilder = new ResourceCatalogArtifactRequestsQueryBuilder(dom);
			var sqlUpdateDelete = queryBuilder.BuildUpdateSingleItemQuery(idToUpdate);

			_apiPermissionsPersister.DeleteResourceCatalogArtifactRequestPermission(idToUpdate);

			return RunSqlNonQuery(sqlUpdateDelete, conn);
		}

		/// <summary>
		/// Writes the given status and the new expiration date for one request.
		/// </summary>
		public int ModifyExpirationDate(UpdateExpirationDate expirationDateDetails, RCARequestsStatus status)
		{
			using var conn = CreateAndOpenConnection();
			var dom = SetColumnValueForExpirationUpdate(status);
			AddExpirationDate(dom, expirationDateDetails.UpdatedExpirationDate);
			var currentDate = DateTime.Now;
			// Only calendar dates are compared. A new date of yesterday removes the permission,
			// while today keeps it, matching IsRequestExpired, which counts today as not expired.
			if (expirationDateDetails.UpdatedExpirationDate.Date < currentDate.Date)
			{
				_apiPermissionsPersister.DeleteResourceCatalogArtifactRequestPermission(expirationDateDetails.RequestId);
			}
			var queryBuilder = new ResourceCatalogArtifactRequestsQueryBuilder(dom);
			var sqlUpdateDelete = queryBuilder.BuildUpdateSingleItemQuery(expirationDateDetails.RequestId);

			return RunSqlNonQuery(sqlUpdateDelete, conn);
		}

		/// <summary>
		/// Uses the first row matching initiator and artifact. No row gives false. An expired row
		/// has its permission deleted and gives false. Otherwise, true only when Status is exactly
		/// "APPROVED".
		/// </summary>
		public bool IsUserAuthorizedForArtifact(long userID, long artifactID)
		{
			var filter = new RCARequestsFilter
			{
				RequestInitiatorId = userID,
				RequestedArtifactId = artifactID
			};
			var request = InitiateQuery(filter, true).FirstOrDefault();

			if (request == null)
			{
				return false;
			}

			var isRequestExpired = IsRequestExpired(request);

			if (isRequestExpired)
			{
				using var conn = CreateAndOpenConnection();
				_apiPermissionsPersister.DeleteResourceCatalogArtifactRequestPermission(request);
				return false;
			}
			return request.Status == "APPROVED";
		}

		/// <summary>
		/// Any ExpirationDate before 2023 counts as unset and never expires. Otherwise, a request
		/// expiring on day D is valid through D and expired from D+1, because only the date parts
		/// are compared.
		/// </summary>
		public bool IsRequestExpired(ResourceCatalogArtifactRequests request)
		{
			//case: if no expiration date set in the request
			//then set expiration date to year 1 so that it does not mess with current date comparison
			if (request.ExpirationDate.Year < 2023)
			{
				return false;
			}
			var currentDate = DateTime.Now;
			return currentDate.Date > request.ExpirationDate.Date;
		}
		
		/// <summary>
		/// Deletes multilpe request by artifact IDs
		/// </summary>
		/// <param name="ids"></param>
		/// <param name="connection"></param>
		/// <param name="transaction"></param>
		public void DeleteRequestByArtifactID(long[] ids, IDbConnection connection, IDbTransaction transaction = null)
		{
			// Builds DELETE ... WHERE RequestedArtifactId IN (...) with the ids written as literal
			// numbers, so {3, 8} gives IN (3,8). An empty array gives IN ('') instead of an empty
			// list.
			SqlBase GenerateDeleteQuery(long[] deleteIds)
			{
				var deleteDom = new SqlDelete(nameof(ResourceCatalogArtifactRequests));
				var idColumn = new SqlColumn(nameof(ResourceCatalogArtifactRequests.RequestedArtifactId));
				SqlExpression inExpression = new SqlSnippetExpression("('')");
				if (deleteIds.Length != 0)
				{
					var idAsString = $"({string.Join(",", deleteIds)})";
					inExpression = new SqlSnippetExpression(idAsString);
				}

				var binaryExpression = new SqlBinaryOperator(idColumn, inExpression, SqlBinaryOperatorType.In);
				var whereExpression = new SqlWhere
				{
					Expression = binaryExpression
				};

				deleteDom.Where = whereExpression;

				return deleteDom;
			}

			// Runs on the caller's connection and optional transaction, so the delete commits or
			// rolls back with the caller's other work. SQL text comes from DbInfo.GenerateSql
			// rather than SqlDomBuilder.
			var query = DbInfo.GenerateSql(GenerateDeleteQuery(ids));
			Provider.ExecuteNonQuery(query, connection, transaction);
		}

		/// <summary>
		/// Deletes single request by artifact ID
		/// </summary>
		/// <param name="id"></param>
		/// <param name="connection"></param>
		/// <param name="transaction"></param>
		public void DeleteRequestByArtifactID(long id, IDbConnection connection, IDbTransaction transaction = null)
		{
			// Single-id form: a plain equality on RequestedArtifactId, with the id written as a
			// literal.
			SqlBase GenerateDeleteQuery()
			{
				var deleteDom = new SqlDelete(nameof(ResourceCatalogArtifactRequests));
				var idColumn = new SqlColumn(nameof(ResourceCatalogArtifactRequests.RequestedArtifactId));
				var idExpression = new SqlSnippetExpression(id.ToString());
				var binaryExpression = new SqlBinaryOperator(idColumn, idExpression, SqlBinaryOperatorType.Equal);
				var whereExpression = new SqlWhere
				{
					Expression = binaryExpression
				};

				deleteDom.Where = whereExpression;

				return deleteDom;
			}

			var query = DbInfo.GenerateSql(GenerateDeleteQuery());
			Provider.ExecuteNonQuery(query, connection, transaction);
		}

	}
}
