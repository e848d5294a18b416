/*
 * Builds the SQL text that job-queue servers use to claim work from the JobQueue table by
 * assembling statement trees and rendering them through the host's database code generator. Most
 * claims are an UPDATE that sets Taken to true on the rows picked by a TOP subquery over JobQueue
 * and outputs those rows, with READPAST, ROWLOCK and UPDLOCK hints on both parts. Shared filters
 * keep only untaken rows that are unassigned or assigned to this server, and either only or none
 * of the two endpoint async job types. Child variants instead pick one untaken job per parent, and
 * only when none of its siblings is running. Statements that take no argument are built on first
 * read and cached in fields for the life of the instance.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Holds no connection and runs nothing; each member only returns SQL text for the caller to
/// execute.
/// </summary>
internal class DequeueSqlBuilder
{
    private readonly IServerComponentHost Host;
    /// <summary>
    /// Copied from the host once at construction; BuildNextItemFilter uses it only in a cloud
    /// deployment.
    /// </summary>
    private readonly string ServerName;

    public DequeueSqlBuilder(IServerComponentHost host)
    {
        ServerName = host.Name;
        Host = host;
    }

    /// <summary>
    /// Each cache stays null until its property is first read, and is never reset, so the server
    /// name and deployment mode seen on that first read stay in the SQL for the rest of the
    /// instance's life.
    /// </summary>
    private string _NextAsyncRequest;
    private string _NextAsyncRequestUpdateThisServer;
    private string _NextChild;
    private string _nextItemSqlForUpdateThisServer;
    private string _nextThisServer;
    private string _SelectForUpdateForChild;
    private string _NextChildBatch;

    public string NextItem
    {
        get
        {
            if (_nextThisServer != null) return _nextThisServer;
            SqlExpression expression = BuildNextItemFilter();
            // NotEqual excludes both endpoint async job types, so this general dequeue never
            // claims them; NextAsyncRequest is its complement.
            SqlExpression jobType = GetEndpointAsyncServerJobTypeFilter(SqlBinaryOperatorType.NotEqual);
            return _nextThisServer = _nextThisServer = BuildQuery(expression, jobType);
        }
    }

    public string NextAsyncRequest
    {
        get
        {
            if (_NextAsyncRequest != null) return _NextAsyncRequest;
            SqlExpression expression = BuildNextItemFilter();
            // Equal with the OR join matches a row of either endpoint async type, so this claims
            // only those jobs.
            SqlExpression jobType = GetEndpointAsyncServerJobTypeFilter(SqlBinaryOperatorType.Equal);
            return _NextAsyncRequest = _NextAsyncRequest = BuildQuery(expression, jobType);
        }
    }

    public string NextAsyncRequestUpdateThisServer
    {
        get
        {
            if (_NextAsyncRequestUpdateThisServer != null) return _NextAsyncRequestUpdateThisServer;
            SqlExpression expression = BuildNextItemFilter();
            SqlExpression jobType = GetEndpointAsyncServerJobTypeFilter(SqlBinaryOperatorType.Equal);
            // A locking SELECT FOR UPDATE with the full output columns replaces the UPDATE used by
            // NextAsyncRequest, so this statement leaves Taken unchanged.
            SqlBase jobQuery = BuildSelectJobForUpdate(expression, jobType);
            return _NextAsyncRequestUpdateThisServer = Host.DbInfo.CreateSqlCodeGenerator(jobQuery).GenerateSql();
        }
    }

    public string NextItemSqlForUpdate
    {
        get
        {
            if (_nextItemSqlForUpdateThisServer != null) return _nextItemSqlForUpdateThisServer;
            SqlExpression expression = BuildNextItemFilter();
            SqlExpression jobType = GetEndpointAsyncServerJobTypeFilter(SqlBinaryOperatorType.NotEqual);
            SqlBase jobQuery = BuildSelectJobForUpdate(expression, jobType);
            return _nextItemSqlForUpdateThisServer = Host.DbInfo.CreateSqlCodeGenerator(jobQuery).GenerateSql();
        }
    }

    /// <summary>
    /// Claims up to batchSize child jobs with at most one per parent. For example, parent P has
    /// untaken children A (Priority 1, created earlier), B (Priority 1, created later) and C
    /// (Priority 2); the inner window numbers them B=1, A=2, C=3, so only B survives rn = 1.
    /// </summary>
    public string GetNextChildBatchSql(int batchSize)
    {
        var ignoreParents = BuildChildInnerQuery();

        // outer query: take only rn = 1 per ParentId
        var query = new SqlQuery();
        // The row number is wrapped in a derived table because a WHERE clause cannot refer to a
        // window-function alias at the same query level.
        var derived = new SqlDerivedTable(ignoreParents, "sub");
        query.From = new SqlFrom { Table = derived };
        query.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "sub", Name = "Id" }
        });
        query.Where.AddBinaryExpression(new SqlColumn { TableAlias = "sub", Name = "rn" }, 1, SqlBinaryOperatorType.Equal);
        // TOP is applied after the rn = 1 filter, so a batch of 5 over 3 eligible parents returns
        // 3 jobs.
        query.Topn = new SqlTopn { Count = batchSize };
        query.OrderBy = new SqlOrderBy();
        query.OrderBy.AddColumn("Priority", "sub", desc: false);
        query.OrderBy.AddColumn("CreateDtTm", "sub", desc: true);

        // The outer UPDATE also carries TOP batchSize, which caps the claimed rows even though the
        // IN list is already limited.
        var update = BuildTakenUpdate(withOutput: true, batchSize: batchSize);
        var subquery = new SqlSubquery { SubQuery = query };
        var updateQueryCondition = new SqlBinaryOperator
        {
            Left = new SqlColumn { TableAlias = "JobQueue", Name = "Id" },
            Operator = SqlBinaryOperatorType.In,
            Right = subquery
        };
        update.Where.AddExpression(updateQueryCondition, SqlBinaryOperatorType.And);

        var codeGenerator = Host.DbInfo.CreateSqlCodeGenerator(update);
        return codeGenerator.GenerateSql();
    }

    /// <summary>
    /// Builds the candidate set for GetNextChildBatchSql: untaken, non-endpoint-async children,
    /// each numbered within its parent.
    /// </summary>
    private SqlQuery BuildChildInnerQuery()
    {
        // inner query: only non-taken jobs that have no running siblings
        var innerQuery = new SqlQuery
        {
            From = new SqlFrom
            {
                Table = new SqlTable { Schema = Host.DbInfo.Schema, Name = "JobQueue", Alias = "JobQueue1" }
            }
        };

        // READPAST skips rows other transactions have locked, and UPDLOCK with ROWLOCK takes row
        // update locks, so concurrent dequeuers pass over each other's candidates instead of
        // waiting.
        innerQuery.From.AddHints("READPAST", "ROWLOCK", "UPDLOCK");
        innerQuery.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobQueue1", Name = "Id" }
        });
        innerQuery.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobQueue1", Name = "ParentId" }
        });
        innerQuery.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobQueue1", Name = "Priority" }
        });
        innerQuery.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobQueue1", Name = "CreateDtTm" }
        });
        var windowFunctionSpec = new SqlPartitionBy();
        windowFunctionSpec.AddColumn("ParentId", tableAlias: "JobQueue1", desc: true);

        var windowFunctionOrderBy = new SqlOrderBy();
        // ReSharper disable once StringLiteralTypo
        windowFunctionOrderBy.AddColumn("Priority", tableAlias: "JobQueue1", desc: false);
        windowFunctionOrderBy.AddColumn("CreateDtTm", tableAlias: "JobQueue1", desc: true);
        // ROW_NUMBER restarts at 1 for each ParentId and orders by ascending Priority, then newest
        // CreateDtTm first; the outer query keeps only the first row of each group.
        var windowFunction = new SqlWindow
        {
            Type = WindowFunctionType.RowNumber,
            PartitionBy = windowFunctionSpec,
            OrderBy = windowFunctionOrderBy
        };
        
        innerQuery.Select.SelectItems
            .Add(
                new SqlSelectItemExpression(windowFunction, null)
                {
                    Alias = "rn"
                }
            );
        // Only rows not yet claimed are numbered, so an already taken child never shifts a sibling
        // away from rn = 1.
        var condition1 = new SqlColumn { TableAlias = "JobQueue1", Name = "Taken" };
        var condition2 = new SqlBinaryOperator
        {
            Left = condition1,
            Operator = SqlBinaryOperatorType.Equal,
            Right = new SqlConstant { Value = false, DataType = DataType.Boolean }
        };
        innerQuery.Where.AddExpression(condition2, SqlBinaryOperatorType.And);
        // The operator is IsNot, so this requires a non-null ParentId and restricts the query to
        // child jobs.
        var parentIdNull = new SqlBinaryOperator()
        {
            Left = new SqlColumn { TableAlias = "JobQueue1", Name = "ParentId" },
            Operator = SqlBinaryOperatorType.IsNot,
            Right = new SqlNull()
        };
        // NOT EXISTS over JobInfo rows that share this job's ParentId and match the running
        // clause, which admits the job only when no sibling is running.
        var parentNotRunning = new SqlExists
        {
            IsNot = true,
            ExistsQuery = new SqlQuery
            {
                Select =
                {
                    SelectItems =
                    {
                        new SqlSelectItemExpression(new SqlConstant {DataType = DataType.String, Value = "x"},
                            null)
                    }
                },
                From = {Table = new SqlTable() {Name = "JobInfo"}},
                Where =
                {
                    Expression = new SqlBinaryOperator
                    {
                        Left = new SqlColumn    {TableAlias = "JobInfo", Name = "ParentId"},
                        Operator = SqlBinaryOperatorType.Equal,
                        Right = new SqlColumn {TableAlias = "JobQueue1", Name = "ParentId"},
                    },
                }
            },
            
        };
        // The hint makes the existence check skip locked JobInfo rows instead of blocking on them.
        parentNotRunning.ExistsQuery.From.AddHints("READPAST");
        parentNotRunning.ExistsQuery.Where.AddExpression(
                         JobInfoPersister.GetRunningInClause(false),
                         SqlBinaryOperatorType.And
                     );
        // Requires the parent's own JobInfo row (Id equals the job's ParentId) to exist with a
        // status of Pending or Running.
        var parentStatusIsRunningOrPending = new SqlExists
        {
            IsNot = false,
            ExistsQuery = new SqlQuery
            {
                Select =
                {
                    SelectItems =
                    {
                        new SqlSelectItemExpression(new SqlConstant {DataType = DataType.String, Value = "x"},
                            null)
                    }
                },
                From = {Table = new SqlTable() {Name = "JobInfo"}},
                Where =
                {
                    Expression = new SqlBinaryOperator
                    {
                        Left = new SqlColumn {TableAlias = "JobInfo", Name = "Id"},
                        Operator = SqlBinaryOperatorType.Equal,
                        Right = new SqlColumn {TableAlias = "JobQueue1", Name = "ParentId"},
                    },
                    
                }
            }
        };
            parentStatusIsRunningOrPending.ExistsQuery.From.AddHints("READPAST");
            parentStatusIsRunningOrPending.ExistsQuery.Where.AddExpression(
                GetValidParentStatusFilter(),
                SqlBinaryOperatorType.And);
        
        // The two conditions are joined with And, not Or, so a job must have a parent, no running
        // sibling and a parent in a valid status.
        var parentIssueOrNotRunningCondition = new SqlBinaryOperator
        {
            Left = parentIdNull,
            Operator = SqlBinaryOperatorType.And,
            Right = parentNotRunning
        };
        var parentRejectedFailedCancelled = new SqlBinaryOperator
        {
            Left = parentIssueOrNotRunningCondition,
            Operator = SqlBinaryOperatorType.And,
            Right = parentStatusIsRunningOrPending
        };
        innerQuery.Where.AddExpression(parentRejectedFailedCancelled, SqlBinaryOperatorType.And);
        // Endpoint async jobs are excluded here as they are in NextItem.
        var condition = GetEndpointAsyncServerJobTypeFilter(SqlBinaryOperatorType.NotEqual, "JobQueue1");
        innerQuery.Where.AddExpression(condition, SqlBinaryOperatorType.And);
        return innerQuery;
    }

    /// <summary>
    /// A single-row child claim, built once and cached.
    /// </summary>
    public string NextChildWithNoSiblingRunning =>
        _NextChild ??= GetNextChildBatchSql(1);

    /// <summary>
    /// Compares the Status column text with each status's GetDescription string, so it depends on
    /// those descriptions matching the stored values.
    /// </summary>
    private static SqlExpression GetValidParentStatusFilter()
    {
        var validStatuses = new[] { JobStatus.Pending, JobStatus.Running };
        var inList = new SqlInList();
        foreach (var status in validStatuses)
            inList.InItems.Add(new SqlConstant(status.GetDescription(), DataType.String));

        return new SqlBinaryOperator
        {
            Left = new SqlColumn("Status", tableAlias: "JobInfo"),
            Right = inList,
            Operator = SqlBinaryOperatorType.In
        };
    }
    /// <summary>
    /// Builds a row-locking select in a different style from the T-SQL hints elsewhere, using FOR
    /// UPDATE, SKIP LOCKED and ROWNUM. It includes no server-name or job-type filter.
    /// </summary>
    public string SelectForUpdateForChild
    {
        get
        {
            if (_SelectForUpdateForChild != null) return _SelectForUpdateForChild;
            
            CPMetaObject job = CPMetaModel.Instance.MetaObjects["JobQueue"]; 
            // ForUpdate with SkippedLocked locks the returned row and passes over rows that other
            // sessions already hold.
            SqlQuery sqlQuery = new SqlQuery
            {
                ForUpdate = true,
                SkippedLocked = true,
                Select = { SelectItems = LoadSqlBuilder.GetOutputColumns(job, null) }
            };
            sqlQuery.Where.AddBinaryExpression("Taken", false, SqlBinaryOperatorType.Equal, "");
            var innerQuery = new SqlQuery("JobInfo", null);
            innerQuery.Select.AddColumn("Id", null, null);
            // The subquery takes JobInfo Ids whose ParentId is set and is not the ParentId of any
            // running JobInfo row.
            innerQuery.Where.AddBinaryExpression("ParentId", new SqlNull(), SqlBinaryOperatorType.IsNot, "");
            
             SqlQuery runningParentsQuery = new SqlQuery("JobInfo", null);
            runningParentsQuery.Select.AddColumn("ParentId", null, null);
            runningParentsQuery.Where.AddExpression(JobInfoPersister.GetRunningInClause(false), SqlBinaryOperatorType.And);

            innerQuery.Where.AddBinaryExpression(new SqlColumn("ParentId"), new SqlSubquery(runningParentsQuery),
                SqlBinaryOperatorType.NotIn);
            // ROWNUM <= 1 limits the subquery to one row so it can be compared to Id with '='.
            innerQuery.Where.AddBinaryExpression("ROWNUM", 1, SqlBinaryOperatorType.LessThanOrEqual, "");
            sqlQuery.Where.AddBinaryExpression("Id", new SqlSubquery(innerQuery), SqlBinaryOperatorType.Equal, "");
            // No alias is passed, so the order-by columns are emitted unqualified.
            AddOrderBy(sqlQuery);
            ISqlCodeGenerator codeGenerator = Host.DbInfo.CreateSqlCodeGenerator(sqlQuery);
            _SelectForUpdateForChild = codeGenerator.GenerateSql();
            return _SelectForUpdateForChild;
        }
    }

    /// <summary>
    /// Same statement as NextItem but with a variable TOP count, so it is rebuilt on every call
    /// instead of cached.
    /// </summary>
    public string GetNextBatchSql(int batchSize)
    {
        var expression = BuildNextItemFilter();
        SqlExpression jobType =
            GetEndpointAsyncServerJobTypeFilter(SqlBinaryOperatorType.NotEqual);
        return BuildQuery(expression, jobType, batchSize);
    }

    /// <summary>
    /// Claims one job by Id and outputs it. The Taken = false condition makes the update match
    /// nothing when the job is already claimed, so the caller gets no output row in that case.
    /// </summary>
    public string GetTakeSpecificSql(long id)
    {
        var update = BuildTakenUpdate(withOutput: true);
        update.Where.AddBinaryExpression("Id", id, SqlBinaryOperatorType.Equal, "");
        update.Where.AddBinaryExpression("Taken", false, SqlBinaryOperatorType.Equal, ""); 
        var codeGenerator = Host.DbInfo.CreateSqlCodeGenerator(update);
        return codeGenerator.GenerateSql();
    }

    /// <summary>
    /// Matches rows with no assigned server or rows assigned to this server. The alias must match
    /// the one used by the query that receives the filter.
    /// </summary>
    private SqlExpression BuildNextItemFilter(string alias = "JobQueue1")
    {
        var columnServerName = new SqlBinaryOperator
        {
            Left = new SqlColumn { TableAlias = alias, Name = "ServerName" },
            Operator = SqlBinaryOperatorType.Is,
            Right = new SqlNull()
        };
        // A cloud deployment identifies itself by the host name; otherwise it uses the resolved
        // name with port, which must equal what is stored in ServerName.
        var cloudServerName = JaldaLinContext.IsCloudDeployment ? ServerName : ServerNameResolver.ServerNameWithPort;
        var hasTheSameServerName = new SqlBinaryOperator
        {
            Left = new SqlColumn { TableAlias = alias, Name = "ServerName" },
            Operator = SqlBinaryOperatorType.Equal,
            Right = new SqlConstant        {DataType = DataType.String, Value =  cloudServerName},
        };

        // The parentheses are needed because the result is ANDed with other conditions; without
        // them AND binds first and the OR branch would match rows regardless of Taken or job type.
        var expression = new SqlBinaryOperator
        {
            Left = columnServerName,
            Operator = SqlBinaryOperatorType.Or,
            Right = hasTheSameServerName,
            EncloseInParentheses = true
        };
        return expression;
    }

    /// <summary>
    /// With Equal a row of either job type matches (OR); with NotEqual the AND excludes both types.
    /// </summary>
    private SqlExpression GetEndpointAsyncServerJobTypeFilter(SqlBinaryOperatorType binaryOperatorType,
        string alias = "JobQueue1")
    {
        // With NotEqual, a row whose ProcessType is NULL makes both comparisons unknown in SQL, so
        // the AND excludes it; with Equal, such a row fails both comparisons and is also excluded.
        var leftCondition = new SqlBinaryOperator
        {
            Left = new SqlColumn {TableAlias = alias, Name = "ProcessType"},
            Operator = binaryOperatorType,
            Right = new SqlConstant {DataType = DataType.String, Value = ServerJobType.EndpointHttpRequestD365},
        };
        var rightCondition = new SqlBinaryOperator
        {
            Left = new SqlColumn {TableAlias = alias, Name = "ProcessType"},
            Operator = binaryOperatorType,
            Right = new SqlConstant {DataType = DataType.String, Value = ServerJobType.EndpointRequestAsync}
        };
        // Example: for a row with ProcessType EndpointRequestAsync under NotEqual, the left
        // comparison is true and the right is false, so the AND is false and the row is excluded.
        // The parentheses keep the OR form from leaking into the surrounding ANDs.
        var operatorCondition = new SqlBinaryOperator
        {
            Left = leftCondition,
            Right = rightCondition,
            Operator = binaryOperatorType == SqlBinaryOperatorType.Equal ? SqlBinaryOperatorType.Or : SqlBinaryOperatorType.And,
            EncloseInParentheses = true
        };
        return operatorCondition;
    }

    /// <summary>
    /// Wraps an untaken-row selection in a claiming UPDATE: the subquery picks Ids and the UPDATE
    /// marks them taken and outputs them in one statement.
    /// </summary>
    private string BuildQuery(SqlExpression filterExpression, SqlExpression jobType, int batchSize = 1)
    {
        var update = BuildTakenUpdate(withOutput: true, batchSize: batchSize);
        var subquery = new SqlSubquery();
        var query = new SqlQuery();
        // The subquery reads JobQueue under the JobQueue1 alias so its filters bind to the
        // subquery row and not to the updated table; the default alias of the filters is the same.
        AddFromWhereOrderBy(filterExpression, query, "JobQueue1", jobType, batchSize);
        subquery.SubQuery = query;
        var updateQueryCondition = new SqlBinaryOperator
        {
            Left = new SqlColumn { TableAlias = "JobQueue", Name = "Id" },
            Operator = SqlBinaryOperatorType.In,
            Right = subquery
        };
        update.Where.AddExpression(updateQueryCondition, SqlBinaryOperatorType.And);
        var codeGenerator = Host.DbInfo.CreateSqlCodeGenerator(update);
        return codeGenerator.GenerateSql();
    }

    /// <summary>
    /// Same shape as BuildQuery but orders candidates by parent first, through
    /// AddChildFromWhereOrderBy.
    /// </summary>
    private string BuildChildQuery(SqlExpression filterExpression, SqlExpression jobType, int batchSize)
    {
        var update = BuildTakenUpdate(withOutput: true, batchSize: batchSize);
        var subquery = new SqlSubquery();
        var query = new SqlQuery();
        AddChildFromWhereOrderBy(filterExpression, query, "JobQueue1", jobType, batchSize);
        subquery.SubQuery = query;
        var updateQueryCondition = new SqlBinaryOperator
        {
            Left = new SqlColumn { TableAlias = "JobQueue", Name = "Id" },
            Operator = SqlBinaryOperatorType.In,
            Right = subquery
        };
        update.Where.AddExpression(updateQueryCondition, SqlBinaryOperatorType.And);
        var codeGenerator = Host.DbInfo.CreateSqlCodeGenerator(update);
        return codeGenerator.GenerateSql();
    }

    private void AddChildFromWhereOrderBy(
        SqlExpression filterExpression,
        SqlQuery query,
        string sqAlias,
        SqlExpression jobType,
        int batchSize)
    {
        // from
        query.From = new SqlFrom { Table = new SqlTable { Schema = Host.DbInfo.Schema, Name = "JobQueue", Alias = sqAlias } };
        // The same locking hints as AddFromWhereOrderBy, so concurrent child claims skip each
        // other's rows.
        query.From.AddHints("READPAST", "ROWLOCK", "UPDLOCK");

        // top
        query.Topn = new SqlTopn { Count = batchSize };

        // select
        query.Select.SelectItems.Add(
            new SqlSelectItemColumn
            {
                Column = new SqlColumn { TableAlias = sqAlias, Name = "Id" }
            }
        );

        // where
        var condition1 = new SqlColumn { TableAlias = sqAlias, Name = "Taken" };
        var condition2 = new SqlBinaryOperator
        {
            Left = condition1,
            Operator = SqlBinaryOperatorType.Equal,
            Right = new SqlConstant { Value = false, DataType = DataType.Boolean }
        };
        query.Where.AddExpression(condition2, SqlBinaryOperatorType.And);
        query.Where.AddExpression(filterExpression, SqlBinaryOperatorType.And);
        query.Where.AddExpression(jobType, SqlBinaryOperatorType.And);

        // order by
        // ReSharper disable once StringLiteralTypo
        AddChildOrderBy(query, sqAlias);
    }

    private static void AddChildOrderBy(SqlQuery query, string sqAlias = null)
    {
        query.OrderBy = new SqlOrderBy();
        // logically, parent first, since child should never be able to run while parent running
        query.OrderBy.AddColumn("ParentId", sqAlias, false);
        // within a same parent batch, pick highest priority first, then the oldest
        // ReSharper disable once StringLiteralTypo
        query.OrderBy.AddColumn("Priority", sqAlias);
        query.OrderBy.AddColumn("CreateDtTm", sqAlias, false);
    }

    //WORKAROUND because Codegenerator does not support CTE yet
    private SqlBase BuildSelectJobForUpdate(SqlExpression filterExpression, SqlExpression jobType)
    {
        // Uses the JobQueue meta object to build the full output column list under the JobQueue
        // alias, so the select returns complete rows instead of just Ids.
        CPMetaObject job = CPMetaModel.Instance.MetaObjects["JobQueue"];
        SqlQuery sqlQuery = new SqlQuery
        {
            ForUpdate = true,
        };
        var sqAlias = "JobQueue";
        sqlQuery.Select.SelectItems = LoadSqlBuilder.GetOutputColumns(job, sqAlias);
        
        AddFromWhereOrderBy(filterExpression, sqlQuery,  sqAlias, jobType);
        return sqlQuery;
    }

    /// <summary>
    /// Marks one job taken without returning rows. Unlike GetTakeSpecificSql it has no Taken =
    /// false condition, so it updates the row whatever its current value.
    /// </summary>
    public string BuildJobTakenUpdate(long jobId)
    {
        var update = BuildTakenUpdate(withOutput: false);
        update.Where.AddBinaryExpression("Id", jobId, SqlBinaryOperatorType.Equal, "");
        var codeGenerator = Host.DbInfo.CreateSqlCodeGenerator(update);
        return codeGenerator.GenerateSql();
    }

    /// <summary>
    /// Fills a query with the shared candidate selection: JobQueue under the given alias with
    /// locking hints, TOP batchSize, Id only, untaken rows matching both filters, and the standard
    /// ordering.
    /// </summary>
    private void AddFromWhereOrderBy(SqlExpression filterExpression, SqlQuery query, string sqAlias, SqlExpression jobType, int batchSize = 1)
    {
        // from
        query.From = new SqlFrom {Table = new SqlTable {Schema = Host.DbInfo.Schema, Name = "JobQueue", Alias = sqAlias}};
        query.From.AddHints("READPAST", "ROWLOCK", "UPDLOCK");

        // top
        query.Topn = new SqlTopn {Count = batchSize};

        // select
        query.Select.SelectItems.Add(
            new SqlSelectItemColumn()
            {
                Column = new SqlColumn {TableAlias = sqAlias, Name = "Id"}
            }
        );

        // where
        var condition1 = new SqlColumn {TableAlias = sqAlias, Name = "Taken"};
        var condition2 = new SqlBinaryOperator
        {
            Left = condition1,
            Operator = SqlBinaryOperatorType.Equal,
            Right = new SqlConstant {Value = false, DataType = DataType.Boolean}
        };
        // The three conditions are ANDed, which is why both passed filters enclose their own OR
        // parts in parentheses.
        query.Where.AddExpression(condition2, SqlBinaryOperatorType.And);
        query.Where.AddExpression(filterExpression, SqlBinaryOperatorType.And);
        query.Where.AddExpression(jobType, SqlBinaryOperatorType.And);

        // order by
        AddOrderBy(query, sqAlias);
    }

    /// <summary>
    /// Priority comes first and CreateDtTm breaks ties within a priority; ServerName is the last
    /// key.
    /// </summary>
    private static void AddOrderBy(SqlQuery query, string sqAlias = null)
    {
        query.OrderBy = new SqlOrderBy();
        // ReSharper disable once StringLiteralTypo
        query.OrderBy.AddColumn("Priority", sqAlias);
        query.OrderBy.AddColumn("CreateDtTm", sqAlias, false);
        // use ServerName to prioritize own jobs over other server's,
        // so that other servers can start running them easily if this server gets busy
        query.OrderBy.AddColumn("ServerName", sqAlias);
    }

    /// <summary>
    /// Builds the common UPDATE that sets Taken to true on the JobQueue table named by the meta
    /// model, limited to batchSize rows. Callers add their own WHERE conditions.
    /// </summary>
    private static SqlUpdate BuildTakenUpdate(bool withOutput = true, int batchSize = 1)
    {
        var job = CPMetaModel.Instance.MetaObjects["JobQueue"];
        var update = new SqlUpdate
        {
            Topn = new SqlTopn { Count = batchSize },
            Table = new SqlTable
            {
                Schema = job.TableSchema,
                Name = job.TableName
            },
        };
        SqlUpdate updatedTakenJobQueueItemSql = update;
        
        // The OUTPUT of INSERTED columns returns the claimed rows' new values from the same
        // statement, so the caller needs no second read.
        if (withOutput)
        {
            updatedTakenJobQueueItemSql.Output = new SqlOutput
            {
                SelectItems = LoadSqlBuilder.GetOutputColumns(job, "INSERTED")
            };
        }
        // The hints on the UPDATE match those on the candidate subqueries, so the claiming
        // statement also skips rows that other transactions have locked.
        updatedTakenJobQueueItemSql.AddHints("READPAST", "ROWLOCK", "UPDLOCK");
        updatedTakenJobQueueItemSql.ColumnValues.Add(new SqlColumnValue
        {
            Column = new SqlColumn {TableAlias = "JobQueue", Name = "Taken"},
            Value = new SqlConstant {Value = true, DataType = DataType.Boolean}
        });

        return updatedTakenJobQueueItemSql;
    }
}
