using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Events.ErrorEvents;
using System.Data;

namespace Selmerel.Oql;

/// <summary>
/// Provides methods for inserting, querying, and managing service information in a database.
/// </summary>
public class ServiceInfoPersister : DbPersisterWithParams<ServiceInfo>
{
    /// <summary>
    /// Resolved once per type and shared by all the query builders.
    /// </summary>
    private static readonly string _serviceInfoTableName = PersistableTableBaseExtensionMethods.GetTableName<ServiceInfo>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceInfoPersister"/> class.
    /// </summary>
    /// <param name="dbInfo">The database information to be used for persistence. This parameter cannot be null.</param>
    public ServiceInfoPersister(
        DatabaseInfo dbInfo
    ) : base(
        dbInfo: dbInfo)
    {
        DbInfo = dbInfo;
    }

    /// <summary>
    /// Inserts the service information into the repository asynchronously.
    /// </summary>
    /// <remarks>
    /// This method must be called only when main server is up, as otherwise it would retry too many times, as each retry takes atleast 10 seconds.
    /// </remarks>
    public void InsertServiceIntoRepository()
    {
        // Non-server processes never register, so they have no row and no heartbeat.
        if (!JaldaLinContext.IsServer)
        {
            return;
        }

        try
        {
            InsertServiceIfDoesntExist();
        }
        catch (DbProviderException ex)
        {
            JaldaLinContext.EventManager.RaiseEvent(
                new UnhandledExceptionEvent(ex));
        }
    }

    /// <summary>
    /// Updates the heartbeat information for the current service instance.
    /// </summary>
    /// <remarks>
    /// This method should be used by the main server only.
    ///
    /// Calling it from other service instances will not have any effect other than executing queries which will not update any records.
    ///
    /// Callers should consider doing a quick health check before calling this method.
    ///
    /// For example, if LoadBalancer reports unhealthy then it should not bother calling this method.
    ///
    /// This is just an optimization. If the health check fails then this method will not miss doing the anything, it will just call itself again and retry.
    /// </remarks>
    public void HeartBeat()
    {
        // With no database configured the heartbeat is skipped entirely rather than failing.
        if (DbInfo.IsNotSet)
        {
            return;
        }

        var updateHeartBeatQuery = BuildHeartBeatUpdateQuery(
            serverName: JaldaLinContext.ServiceName,
            schema: DbInfo.Schema);

        // Built before the heartbeat runs but executed after it, so the row has already been set
        // to IsActive = 1; an instance that was declared inactive has its primary flag cleared
        // first, so it takes the role again only if no other active primary exists.
        var markServiceAsPrimaryPollerQuery = BuildMarkServiceAsPrimaryPoller(
            serviceName: JaldaLinContext.ServiceName,
            serviceType: JaldaLinContext.ProductType,
            schema: DbInfo.Schema);

        var clearInactivePrimaryQuery = BuildClearInactivePrimaryQuery(
            serviceName: JaldaLinContext.ServiceName,
            schema: DbInfo.Schema);

        using var connection = DbInfo.CreateAndOpenConnection();
        RunSqlNonQuery(
            codeDom: clearInactivePrimaryQuery,
            connection: connection);

        // If no row with this name exists yet, this updates nothing, and the later claim also
        // matches no row; the row has to be inserted first by InsertServiceIntoRepository.
        RunSqlNonQuery(
            codeDom: updateHeartBeatQuery,
            connection: connection);

        // The heartbeat above runs outside this transaction and so stays committed even if the
        // primary claim fails and is rolled back.
        using var transaction = connection.BeginTransaction();
        try
        {
            RunSqlNonQuery(
                codeDom: markServiceAsPrimaryPollerQuery,
                connection: connection,
                transaction: transaction);

            transaction.Commit();
        }
        catch (Exception ex)
        {
            // The error is written to the console and raised as an event before the rollback, then
            // rethrown so the caller still sees the failure.
            Console.WriteLine(ex);
            JaldaLinContext.EventManager.RaiseEvent(
                new UnhandledExceptionEvent(ex));
            transaction.Rollback();
            throw;
        }
    }

    /// <summary>
    /// It returns true when the entry in _service table for the given server is inactive.
    /// By "inactive", we mean:
    /// IsActive = true and LastHeartBeat didn't update after some timespan
    /// OR
    /// IsActive = false
    /// </summary>
    /// <param name="serverName">This is the name of the server of which we need to check</param>
    /// <returns>true if the server is dead, or it is dying</returns>
    public bool IsDeclaredDead(
        string serverName)
    {
        var query = BuildQueryForCheckingDeadWorker(
            serverName: serverName,
            schema: DbInfo.Schema);

        using var connection = DbInfo.CreateAndOpenConnection();

        var items = RunQuery(
            queryDom: query,
            connection: connection);

        // True if any row with this name is inactive; with several rows per name, one old dead row
        // is enough.
        return items.Any();
    }

    /// <summary>
    /// Matches only rows already flagged IsActive = 0 for this name. A stale heartbeat alone does
    /// not count, so the result depends on RunECG having run since the instance stopped.
    /// </summary>
    private SqlQuery BuildQueryForCheckingDeadWorker(
        string serverName,
        string? schema = null)
    {
        var query = new SqlQuery
        {
            Select = new SqlSelect()
        };

        query.Select.AddStar();

        query.From = new SqlFrom(
            tableName: _serviceInfoTableName,
            alias: _serviceInfoTableName,
            schema: schema);

        /*

            FROM _service
                WHERE ((IsActive = 0) AND (Name = '{ServerName}'))

         */

        var isNotActive = new SqlBinaryOperator(
            left: new SqlColumn(name: "IsActive"),
            right: new SqlConstant(false),
            oper: SqlBinaryOperatorType.Equal);

        var serverName1 = new SqlBinaryOperator(
            left: new SqlColumn(name: "Name"),
            right: new SqlConstant(serverName),
            oper: SqlBinaryOperatorType.Equal);

        var yy = new SqlBinaryOperator(
            left: isNotActive,
            right: serverName1,
            oper: SqlBinaryOperatorType.And);

        query.Where = new SqlWhere
        {
            Expression = yy
        };

        return query;
    }

    private void InsertServiceIfDoesntExist()
    {
        using var connection = JaldaLinContext
                               .DbProvidersFreeToUse
                               .GetDbProvider(
                                   providerType: DbInfo.DataProvider)
                               .CreateAndOpenConnection(DbInfo);

        using var transaction = connection.BeginTransaction();
        try
        {
            // A new row is always inserted here; the table is not checked for an earlier row with
            // this name, so restarts can leave several rows per name.
            var currentServiceInfo = new ServiceInfo
            {
                CreateDtTm = DateTime.Now,
                IsActive = true,
                Name = JaldaLinContext.ServiceName,
                IsPrimaryPoller = true,
                LastHeartBeat = DateTime.Now,
                Status = nameof(ServiceInfoStatus.Alive),
                ServiceType = JaldaLinContext.ProductType,
                InstanceId = JaldaLinContext.InstanceId,
            };

            // Clears the primary flag on every row of this product type, including active ones, so
            // the newly saved row, which is inserted with IsPrimaryPoller = true, becomes the only
            // primary of its type. Both steps share one transaction, so a failure leaves the old
            // flags in place.
            MarkAllPollersAsNotPrimary(connection, transaction);

            Save(
                obj: currentServiceInfo,
                connection: connection,
                transaction: transaction);

            transaction.Commit();
        }
        catch (DbProviderException ex)
        {
            // Only DbProviderException is caught; other exceptions propagate, and the transaction
            // is disposed without an explicit rollback.
            transaction?.Rollback();
            JaldaLinContext.EventManager.RaiseEvent(
                new UnhandledExceptionEvent(ex));
        }
    }

    private void MarkAllPollersAsNotPrimary(
        IDbConnection connection,
        IDbTransaction transaction)
    {
        var updateIsPrimaryPoller = new SqlUpdate
        {
            Table = new SqlTable(
                tableName: _serviceInfoTableName,
                schema: DbInfo.Schema),
            ColumnValues =
            {
                new SqlColumnValue("IsPrimaryPoller", false)
            },
            Where = new SqlWhere
            {
                Expression = new SqlBinaryOperator(
                    left: new SqlColumn("ServiceType"),
                    right: new SqlConstant(JaldaLinContext.ProductType),
                    oper: SqlBinaryOperatorType.Equal)
            }
        };

        RunSqlNonQuery(
            codeDom: updateIsPrimaryPoller,
            connection: connection,
            transaction: transaction);
    }

    /// <summary>
    /// Builds the SQL update statement to mark a service as the primary poller.
    /// </summary>
    /// <param name="serviceName">The name of the service to mark as the primary poller.</param>
    /// <param name="serviceType">The product type of the service.</param>
    /// <param name="schema">The database schema to be used.</param>
    /// <returns>A <see cref="SqlUpdate"/> statement that marks the specified service as the primary poller.</returns>
    public static SqlUpdate BuildMarkServiceAsPrimaryPoller(
        string serviceName,
        ProductType serviceType,
        string? schema = null)
    {
        var table = new SqlTable(_serviceInfoTableName, schema);

        // UPDATE _service
        var markServiceAsPrimary = new SqlUpdate
        {
            Table = table
        };

        markServiceAsPrimary.ColumnValues
                            .Add(item: new SqlColumnValue(
                                     columnName: nameof(ServiceInfo.IsPrimaryPoller),
                                     value: true));

        //  WHERE Name = '{serviceName}'
        var primaryPollerWhereClause = new SqlBinaryOperator(
            left: new SqlColumn(nameof(ServiceInfo.Name)),
            right: new SqlConstant(serviceName, DataType.String),
            oper: SqlBinaryOperatorType.Equal);

        // Selects rows of the same type that are already primary and active; the update below only
        // applies while this returns nothing, so a second instance cannot take the role while an
        // active primary exists.
        var existsQuery = new SqlQuery
        {
            From = new SqlFrom
            {
                Table = new SqlTable(_serviceInfoTableName, schema)
            },
            Where = new SqlWhere
            {
                Expression = new SqlBinaryOperator(
                    left: new SqlBinaryOperator(
                        left: new SqlColumn(nameof(ServiceInfo.ServiceType)),
                        right: new SqlConstant(serviceType, DataType.String),
                        oper: SqlBinaryOperatorType.Equal),
                    right: new SqlBinaryOperator(
                        left: new SqlColumn(nameof(ServiceInfo.IsPrimaryPoller)),
                        right: new SqlConstant(true),
                        oper: SqlBinaryOperatorType.Equal),
                    oper: SqlBinaryOperatorType.And)
            }
        };

        existsQuery.Where.AddExpression(
            new SqlBinaryOperator(
                left: new SqlColumn(nameof(ServiceInfo.IsActive)),
                right: new SqlConstant(true),
                oper: SqlBinaryOperatorType.Equal),
            SqlBinaryOperatorType.And);

        existsQuery.Select.AddConstantColumn("1");

        // NOT EXISTS makes the claim a single conditional update: when an active primary of this
        // type already exists, the statement updates zero rows and the caller's flag stays
        // unchanged.
        var otherActivePollersExist = new SqlExists
        {
            IsNot = true,
            ExistsQuery = existsQuery
        };

        // UPDATE _service WHERE Name = 'test' AND NOT EXISTS (SELECT 1 FROM _service WHERE ServiceType = @serviceType AND IsPrimaryPoller = 1 AND IsActive = 1)
        markServiceAsPrimary.Where = new SqlWhere
        {
            Expression = new SqlBinaryOperator(
                left: primaryPollerWhereClause,
                right: otherActivePollersExist,
                oper: SqlBinaryOperatorType.And)
        };

        return markServiceAsPrimary;
    }

    private static SqlUpdate BuildClearInactivePrimaryQuery(
        string serviceName,
        string? schema = null)
    {
        return new SqlUpdate
        {
            Table = new SqlTable(
                tableName: _serviceInfoTableName,
                schema: schema),
            ColumnValues =
            {
                new SqlColumnValue(nameof(ServiceInfo.IsPrimaryPoller), false)
            },
            Where = new SqlWhere
            {
                Expression = new SqlBinaryOperator(
                    left: new SqlBinaryOperator(
                        left: new SqlColumn(nameof(ServiceInfo.Name)),
                        right: new SqlConstant(serviceName),
                        oper: SqlBinaryOperatorType.Equal),
                    right: new SqlBinaryOperator(
                        left: new SqlColumn(nameof(ServiceInfo.IsActive)),
                        right: new SqlConstant(false),
                        oper: SqlBinaryOperatorType.Equal),
                    oper: SqlBinaryOperatorType.And)
            }
        };
    }

    private static SqlUpdate BuildHeartBeatUpdateQuery(
        string serverName,
        string? schema = null)
    {
        // The timestamp is taken when the statement is built, not when it runs; the caller builds
        // it just before executing.
        var lastHeartBeatCol = new SqlColumnValue(
            columnName: nameof(ServiceInfo.LastHeartBeat),
            value: DateTime.Now);

        var statusCol = new SqlColumnValue(
            columnName: nameof(ServiceInfo.Status),
            value: nameof(ServiceInfoStatus.Alive));

        var isActiveCon = new SqlColumnValue(
            columnName: nameof(ServiceInfo.IsActive),
            value: true);

        /*
         UPDATE _service WITH (ROWLOCK, UPDLOCK)
            SET LastHeartBeat = @lastHeartBeat, Status = 'Alive', IsActive = 1
            WHERE Name = @serverName
         */

        var updateServiceInfoQuery = new SqlUpdate
        {
            CheckIfExists = true,
        };

        updateServiceInfoQuery.ColumnValues.Add(lastHeartBeatCol);
        updateServiceInfoQuery.ColumnValues.Add(statusCol);
        updateServiceInfoQuery.ColumnValues.Add(isActiveCon);

        updateServiceInfoQuery.Table = new SqlTable(
            tableName: _serviceInfoTableName,
            schema: schema);

        var whereClause = new SqlColumn(name: "Name");
        var serverNameCon = new SqlConstant(serverName);

        updateServiceInfoQuery.Where = new SqlWhere
        {
            Expression = new SqlBinaryOperator(
                left: whereClause,
                right: serverNameCon,
                oper: SqlBinaryOperatorType.Equal)
        };

        // ROWLOCK and UPDLOCK keep the lock on this service's row instead of escalating, and hold
        // it until the update finishes.
        updateServiceInfoQuery.AddHints(hint: new[] { "ROWLOCK", "UPDLOCK" });

        return updateServiceInfoQuery;
    }

    /// <summary>
    /// Builds a SQL statement that updates service information, including marking a specific service as the primary
    /// poller and refreshing its heartbeat.
    /// </summary>
    /// <remarks>This method combines two SQL operations: it designates one service instance as the primary
    /// poller for its service type and updates the last heartbeat timestamp for any service with the specified name.
    /// This is typically used in distributed systems to ensure a single authoritative poller and to maintain accurate
    /// health monitoring.</remarks>
    /// <returns>A <see cref="SqlMultiQuery"/> object that encapsulates the SQL operations required to update service
    /// information.</returns>
    public static SqlMultiQuery BuildServiceInfoUpdateQuery()
    {
        var markServiceAsPrimaryPollerUpdateQuery = BuildMarkServiceAsPrimaryPoller(
            serviceName: JaldaLinContext.ServiceName,
            serviceType: JaldaLinContext.ProductType);

        var updateLastHeartBeatQuery = BuildHeartBeatUpdateQuery(
            serverName: JaldaLinContext.ServiceName);

        return new SqlMultiQuery(
            markServiceAsPrimaryPollerUpdateQuery,
            updateLastHeartBeatQuery);
    }

    /// <summary>
    /// Retrieves all worker services from the service info database.
    /// </summary>
    /// <returns>Services which are of type worker with last heartbeat in specific duration.</returns>
    public IEnumerable<ServiceInfo> GetAllWorkers()
    {
        // Unknown is included alongside ServerWorkerOnly, so rows with an unset type are treated as workers.
        var allWorkerServiceTypes = new List<ProductType>
        {
            ProductType.Unknown,
            ProductType.ServerWorkerOnly
        };

        // Only rows with a heartbeat in the last 14 days are returned, whether alive or dead. For
        // example, a worker last seen 20 days ago is excluded.
        var heartbeatThreshold = DateTime.Now.AddDays(-14);

        List<SqlExpression> expressions =
        [
            new SqlBinaryOperator(
                left: new SqlColumn(name: nameof(ServiceInfo.ServiceType)),
                right: new SqlInList(
                    items: from productType in allWorkerServiceTypes
                            select new SqlConstant(productType, DataType.String)),
                oper: SqlBinaryOperatorType.In),
            new SqlBinaryOperator(
                left: new SqlColumn(name: nameof(ServiceInfo.LastHeartBeat)),
                right: new SqlConstant(heartbeatThreshold),
                oper: SqlBinaryOperatorType.GreaterThanEqual)
        ];

        var whereClause = new SqlWhere
        {
            Expression = expressions.Aggregate(
                (expr1, expr2) => new SqlBinaryOperator(
                    left: expr1,
                    right: expr2,
                    oper: SqlBinaryOperatorType.And))
        };

        using var connection = CreateAndOpenConnection();

        return GetItems(
            connection,
            (SqlBinaryOperator)whereClause.Expression,
            schema: DbInfo.Schema);
    }

    /// <summary>
    /// Retrieves a collection of worker services that are currently alive and responsive.
    /// </summary>
    /// <remarks>A worker is considered alive if its last heartbeat is within a defined threshold. This method
    /// assumes that DbInfo.Schema is properly configured to access the underlying data store.</remarks>
    /// <returns>An IEnumerable<ServiceInfo> containing information about each alive worker service. The collection will be
    /// empty if no workers are currently alive.</returns>
    public IEnumerable<ServiceInfo> GetAliveWorkers()
    {
        var query = BuildQueryToGetAliveWorkers(
            schema: DbInfo.Schema);

        using var connection = DbInfo.CreateAndOpenConnection();

        return GetItems(
            connection,
            (SqlBinaryOperator)query.Where.Expression,
            schema: DbInfo.Schema);
    }

    /// <summary>
    /// Retrieves a collection of AI services that are currently active.
    /// </summary>
    /// <returns>An IEnumerable<ServiceInfo> containing information about all active AI services. The collection will be empty
    /// if no AI services are currently registered as alive.</returns>
    public IEnumerable<ServiceInfo> GetAliveAiServices()
    {
        var query = BuildQueryToGetAliveAiServices(
            schema: DbInfo.Schema);

        using var connection = DbInfo.CreateAndOpenConnection();

        return GetItems(
            connection,
            (SqlBinaryOperator)query.Where.Expression,
            schema: DbInfo.Schema);
    }

    /// <summary>
    /// Gets the list of those workers which are not giving any heartbeat in last 30 seconds.
    /// </summary>
    /// <returns>List of non-responding workers</returns>
    public IEnumerable<ServiceInfo> GetDeadWorkers()
    {
        // 30 seconds here matches the alive/dead threshold used by BuildSubqueryToGet, so a worker
        // reported dead here is one that RunECG will also mark.
        var thresholdTime = DateTime.Now.AddSeconds(-30);

        List<SqlExpression> expressions =
        [
            new SqlBinaryOperator(
                left: new SqlColumn(name: nameof(ServiceInfo.ServiceType)),
                right: new SqlInList(
                    items: from productType in new List<ProductType>
                        {
                            ProductType.Unknown,
                            ProductType.ServerWorkerOnly
                        }
                        select new SqlConstant(productType, DataType.String)),
                oper: SqlBinaryOperatorType.In),
            new SqlBinaryOperator(
                left: new SqlColumn(name: nameof(ServiceInfo.LastHeartBeat)),
                right: new SqlConstant(thresholdTime),
                oper: SqlBinaryOperatorType.LessThan)
        ];

        var query = new SqlQuery
        {
            Select = new SqlSelect(),
            From = new SqlFrom(
                tableName: _serviceInfoTableName,
                alias: _serviceInfoTableName,
                schema: DbInfo.Schema),
            Where = new SqlWhere
            {
                Expression = expressions.Aggregate(
                    (expr1, expr2) => new SqlBinaryOperator(
                        left: expr1,
                        right: expr2,
                        oper: SqlBinaryOperatorType.And))
            },
            OrderBy = new SqlOrderBy
            {
                Columns = { new SqlOrderByColumn(new SqlColumn("CreateDtTm"), true) }
            },
            Topn = new SqlTopn { Count = 100 }
        };

        query.Select.AddStar();

        using var connection = DbInfo.CreateAndOpenConnection();

        return RunQuery(
            queryDom: query,
            connection: connection);
    }

    /// <summary>
    /// Gets all the items from The Service Registry. This service registry is a table that holds the status of the service and the time at which they communicated with it.
    /// It is used to measure the health of the service.
    /// </summary>
    /// <param name="connection">The connection  object used to fetch the query from.</param>
    /// <param name="condition">It is used to specify the criteria that the rows must satisfy.</param>
    /// <param name="transaction">The transactional context of the database. This could be used to rollback the queries.</param>
    /// <param name="schema">Schema of the database where the query needs to be fetched from.</param>
    /// <returns>The service information according to the specified condition.</returns>
    public IEnumerable<ServiceInfo> GetItems(
        IDbConnection connection,
        SqlBinaryOperator? condition = null,
        IDbTransaction? transaction = null,
        string? schema = null)
    {
        var query = new SqlQuery();
        var select = new SqlSelect();
        select.AddStar();

        // The table name comes from the type name here, while the other queries use
        // _serviceInfoTableName; both must resolve to the same table.
        var from = new SqlFrom(
            typeof(ServiceInfo).Name,
            typeof(ServiceInfo).Name,
            schema);

        query.Select = select;
        query.From = from;

        // Without a condition, every row in the table is returned.
        if (condition is not null)
        {
            var whereClause = new SqlWhere
            {
                Expression = condition
            };

            query.Where = whereClause;
        }

        return RunQuery(
            queryDom: query,
            connection: connection,
            transaction: transaction);
    }

    /// <summary>
    /// Retrieves the currently active schedulers from the data source.
    /// </summary>
    /// <returns>Alive schedulers</returns>
    public IEnumerable<ServiceInfo> GetAliveSchedulers()
    {
        var query = BuildQueryToGetAliveSchedulers();

        using var connection = DbInfo.CreateAndOpenConnection();

        return GetItems(
            connection,
            (SqlBinaryOperator)query.Where.Expression,
            schema: DbInfo.Schema);
    }

    /// <summary>
    /// Retrieves information about an existing server or service, if it exists.
    /// </summary>
    /// <remarks>The method searches for a service entry that matches both the specified server name and the
    /// current service type. If multiple entries match the criteria, this instance's row (by InstanceId) is used;
    /// otherwise the last one returned by the query.</remarks>
    /// <param name="serverName">The name of the server for which to retrieve service information. This parameter cannot be null or empty.</param>
    /// <returns>A ServiceInfo object containing details about the specified server or service if found; otherwise, null if
    /// no matching entry exists.</returns>
    private ServiceInfo? GetExistingServiceInfo(string serverName)
    {
        var infoFilter = new ServiceInfoFilter
        {
            Name = serverName,
            ServiceType = JaldaLinContext.ProductType
        };

        using var connection = CreateAndOpenConnection();

        var existingServiceInfo = Query(
            filter: infoFilter,
            connection: connection);

        // Every start inserts its own row, and the start clears the primary flag of the earlier
        // ones, so this instance's row is used; another row only when this instance has none.
        return existingServiceInfo?.LastOrDefault(info => info.InstanceId == JaldaLinContext.InstanceId)
               ?? existingServiceInfo?.LastOrDefault();
    }

    /// <summary>
    /// Marks the services in this table whose last heartbeat is stale as dead and inactive.
    /// </summary>
    public void RunECG()
    {
        if (DbInfo.IsNotSet)
        {
            return;
        }

        var subquery = BuildSubqueryToGetDeadServices(DbInfo.Schema);
        // Marks rows by Id through the subquery, so every stale row is updated in one statement.
        var whereClause = BuildWhereClause(subquery, "Id");

        var sqlBase = BuildUpdateServiceInfoQuery(
            whereClause,
            DbInfo.Schema);

        using var connection = DbInfo.CreateAndOpenConnection();
        // Stale rows of every type are set to Dead and inactive. A later heartbeat from the same
        // name sets them back to Alive.
        _ = RunSqlNonQuery(sqlBase, connection);
    }

    private static SqlUpdate BuildUpdateServiceInfoQuery(
        SqlWhere whereClause,
        string? schema = null)
    {
        var updateQuery = new SqlUpdate
        {
            Table = new SqlTable(
                tableName: _serviceInfoTableName,
                schema: schema),
            ColumnValues = new List<SqlColumnValue>
            {
                new("Status", nameof(ServiceInfoStatus.Dead)),
                new("IsActive", value: false)
            },
        };

        updateQuery.Where = whereClause;
        return updateQuery;
    }

    private static SqlWhere BuildWhereClause(
        SqlSubquery subQuery,
        string columnName)
    {
        return new SqlWhere
        {
            Expression = new SqlBinaryOperator(
                left: new SqlColumn(columnName),
                right: subQuery,
                oper: SqlBinaryOperatorType.In)
        };
    }

    private static SqlSubquery BuildSubqueryToGet(
        SqlBinaryOperatorType operatorType,
        IReadOnlyList<ProductType>? productTypes,
        string? schema = null)
    {
        // A service counts as alive when its last heartbeat is within 30 seconds of now on this
        // machine's clock. For example, at 12:00:30 a heartbeat at 12:00:05 is alive and one at
        // 11:59:59 is dead.
        var thresholdTime = DateTime.Now.AddSeconds(-30);

        var query = new SqlQuery
        {
            Select = new SqlSelect()
        };

        // Only Id is selected, so the subquery can be used in the IN clause of RunECG.
        query.Select.AddColumn(nameof(ServiceInfo.Id));

        query.From = new SqlFrom(
            tableName: _serviceInfoTableName,
            alias: _serviceInfoTableName,
            schema: schema);

        List<SqlExpression> expressions =
        [
            new SqlBinaryOperator(
                left: new SqlColumn(nameof(ServiceInfo.LastHeartBeat)),
                right: new SqlConstant(thresholdTime),
                oper: operatorType)
        ];

        // A null list means no type filter at all; RunECG relies on this so that every service
        // type is checked.
        if (productTypes != null)
        {
            expressions.Add(new SqlBinaryOperator(
                left: new SqlColumn(name: nameof(ServiceInfo.ServiceType)),
                right: new SqlInList(items: from productType in productTypes
                                                       select new SqlConstant(productType, DataType.String)),
                oper: SqlBinaryOperatorType.In));
        }

        // Aggregate needs at least one expression; the heartbeat condition is always present, so
        // this never runs on an empty list.
        query.Where = new SqlWhere
        {
            Expression = expressions.Aggregate(
                (expr1, expr2) => new SqlBinaryOperator(
                    left: expr1,
                    right: expr2,
                    oper: SqlBinaryOperatorType.And))
        };

        return new SqlSubquery(query);
    }

    private static SqlSubquery BuildSubqueryToGetDeadServices(
        string? schema = null)
    {
        return BuildSubqueryToGet(
            operatorType: SqlBinaryOperatorType.LessThan,
            productTypes: null,
            schema: schema);
    }

    /// <summary>
    /// Gets all the services that are marked as dead.
    /// </summary>
    /// <returns>All the dead services</returns>
    public List<ServiceInfo> GetDeadServices()
    {
        var infoFilter = new ServiceInfoFilter
        {
            Status = nameof(ServiceInfoStatus.Dead)
        };

        using var connection = DbInfo.CreateAndOpenConnection();

        return Query(
            filter: infoFilter,
            connection: connection)
               .ToList();
    }

    /// <summary>
    /// Builds a SQL query to retrieve all alive workers based on their service type and last heartbeat.
    /// </summary>
    /// <remarks>This method constructs a <see cref="SqlQuery"/> to filter alive workers based on their service
    /// type and the time of their last heartbeat. The filtering is done using a <see cref="SqlSubquery"/> that uses SQL
    /// operators such as <c>&gt;=</c> and <c>IN</c> to determine which workers are considered alive based on the
    /// specified criteria. The query is built with the provided schema, and the method will return null if
    /// the subquery is not of the expected type.</remarks>
    /// <param name="schema">The database schema to use for the query.</param>
    /// <returns>A <see cref="SqlQuery"/> object that represents the SQL query for retrieving alive workers.</returns>
    private static SqlQuery? BuildQueryToGetAliveWorkers(
        string? schema = null)
    {
        var subQuery = BuildSubqueryToGet(
            operatorType: SqlBinaryOperatorType.GreaterThanEqual,
            productTypes: new List<ProductType>
            {
                ProductType.ServerWorkerOnly,
                ProductType.Unknown
            },
            schema: schema);

        // The filter is later passed to GetItems, which rebuilds the SELECT * query; only its
        // Where expression is used.
        var query = subQuery.SubQuery as SqlQuery;

        return query;
    }

    /// <summary>
    /// Builds a SQL query to retrieve all alive AI services based on their service type and last heartbeat.
    /// </summary>
    /// <remarks>This method constructs a <see cref="SqlQuery"/> to filter alive AI services based on their service
    /// type and the time of their last heartbeat. The filtering is done using a <see cref="SqlSubquery"/> that uses SQL
    /// operators such as <c>&gt;=</c> and <c>IN</c> to determine which AI services are considered alive based on the
    /// specified criteria. The query is built with the provided schema, and the method will return null if
    /// the subquery is not of the expected type.</remarks>
    /// <param name="schema">The database schema to use for the query.</param>
    /// <returns>A <see cref="SqlQuery"/> object that represents the SQL query for retrieving alive AI services.</returns>
    private static SqlQuery? BuildQueryToGetAliveAiServices(
        string? schema = null)
    {
        var subQuery = BuildSubqueryToGet(
            operatorType: SqlBinaryOperatorType.GreaterThanEqual,
            productTypes: new List<ProductType>
            {
                ProductType.AiServer,
                ProductType.Unknown
            },
            schema: schema);

        var query = subQuery.SubQuery as SqlQuery;

        return query;
    }

    private static SqlQuery? BuildQueryToGetAliveSchedulers()
    {
        var subQuery = BuildSubqueryToGet(
            operatorType: SqlBinaryOperatorType.GreaterThanEqual,
            productTypes: [ProductType.Scheduler, ProductType.Unknown]);

        var query = subQuery.SubQuery as SqlQuery;

        return query;
    }

    #region -        Overrides   -

    /// <summary>
    /// Saves the specified service information to the database using the provided database connection and transaction.
    /// </summary>
    /// <remarks>The service information is inserted into the database using a SQL INSERT statement generated
    /// from the object structure. This method is typically used to persist new service information records. Ensure that
    /// the connection and transaction are active and properly managed by the caller.</remarks>
    /// <param name="obj">The service information object to be saved. Cannot be null.</param>
    /// <param name="connection">The database connection to use for executing the save operation. The connection must be open and not null.</param>
    /// <param name="transaction">An optional database transaction. If specified, the save operation will be executed within the transaction's
    /// context.</param>
    /// <returns>The number of records affected by the save operation. Typically returns 1 if the insert is successful.</returns>
    public int Save(ServiceInfo obj, IDbConnection connection, IDbTransaction? transaction = null)
    {
        var insertDom = SqlDomBuilder.BuildInsertCodeDom(obj, DbInfo.Schema);
        return RunSqlNonQuery(insertDom, connection, transaction);
    }

    public IEnumerable<ServiceInfo> Query(
        IPersistableFilter? filter,
        IDbConnection connection,
        IDbTransaction? transaction = null)
    {
        var query = SqlDomBuilder.BuildQueryDomForFilter(typeof(ServiceInfo), filter, DbInfo.Schema);

        // Missing paging values default to 0, which means no limit.
        var startAt = filter?.StartAt ?? 0;
        var pageSize = filter?.MaxItems ?? 0;

        if (pageSize != 0)
        {
            // TOP covers every row up to the end of the requested page. For example, StartAt 20
            // and MaxItems 10 gives TOP 30, and RunQuery then skips the first 20.
            query.Topn = new SqlTopn { Count = startAt + pageSize };
        }

        UpdateFilterQueryDom(query);

        return RunQuery(query, connection, transaction, startAt, pageSize);
    }

    #endregion -     Overrides   -

    /// <summary>
    /// Determines whether the current service instance is responsible for polling other services in a distributed
    /// environment.
    /// </summary>
    /// <remarks>In an environment with multiple service instances of the same type,
    /// only one instance should act as the primary poller to avoid redundant actions.
    /// This method helps identify whether the current instance is the designated primary poller.
    /// If the entry for the current service is not available in the service repository table
    /// then this method returns true as when we do HeartBeat for the first time, we mark the service in the Database as primary poller.</remarks>
    /// <returns>true if the current service is designated as the primary poller for its service type; otherwise, false.</returns>
    public bool IsCurrentServicePrimaryPoller()
    {
        // In monolith mode there is only one instance, so it always polls.
        if (JaldaLinContext.RunMonolithServer)
        {
            return true;
        }

        var serviceInfo = GetExistingServiceInfo(JaldaLinContext.ServiceName);

        // When no row exists yet this returns true, because the first registration inserts the row
        // as primary.
        return serviceInfo == null || serviceInfo.IsPrimaryPoller;
    }
}
