/*
 * Builds the SQL text for reading trace rows of a job tree. When no session is given, a recursive
 * CTE ChildJobs collects every descendant of parentId from JobInfo, and ChildJobsAndTopParent adds
 * parentId itself. An Ids CTE then picks the matching JobTrace ids, filtered, limited and ordered.
 * The final query joins JobTrace to Ids. When a positive session id is given, a plain query
 * filtered by SessionId is built instead. Either statement is turned into text by DbInfo's SQL
 * code generator.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Server;

public class TraceReaderSqlServer : TraceReaderDb
{
	public TraceReaderSqlServer(DatabaseInfo dbInfo) : base(dbInfo)
	{
	}

	private const string STR_childJobs = "ChildJobs";
	private const string STR_ChildJobsAndTopParent = "ChildJobsAndTopParent";
	private const string STR_Ids = "Ids";

	/// <summary>
	/// Selects JobId from ChildJobs and unions the constant parentId, so the top job's own trace
	/// rows are included. With descendants 2 and 5 of job 1, the set is {2, 5, 1}.
	/// </summary>
	private static void AddChildJobsAndTopParent(long parentId, SqlWithCte cte)
	{
		var query = new SqlQuery
		{
			From =
			{
				Table = new SqlTableForCte(STR_childJobs)
			}
		};
		
		query.Select.AddColumn("JobId");
		
		var topParentQuery = new SqlQuery();
		topParentQuery.Select.SelectItems.Add(
			new SqlSelectItemExpression(new SqlConstant(parentId))
		);
		
		query.Union = new SqlUnion {
			UnionQuery = topParentQuery
		};

		var cteChildJobsAndTopParent = new CteExpression
		{
			Alias = STR_ChildJobsAndTopParent,
			Query = query
		};

		cte.Expressions.Add(cteChildJobsAndTopParent);
	}

	/// <summary>
	/// The anchor query takes the ids of direct children of parentId. The recursive part joins
	/// JobInfo to ChildJobs on JobInfo.ParentId = ChildJobs.JobId, so each pass adds the next
	/// generation. With 2 a child of 1 and 5 a child of 2, the anchor yields 2 and recursion yields
	/// 5.
	/// </summary>
	protected static SqlWithCte BuildChildJobsQuery(long parentId)
	{
		var sqlWithCte = new SqlWithCte();

		var query1 = new SqlQuery("JobInfo");

		query1.Select.AddColumn("Id");
		
		// NOLOCK lets SQL Server read without taking shared locks, so uncommitted rows may appear.
		query1.From.AddHints("NOLOCK");
		
		query1.Where.AddBinaryExpression(
			"ParentId",
			parentId,
			SqlBinaryOperatorType.Equal
		);

		var query2 = new SqlQuery("JobInfo");
		query2.Select.AddColumn("Id");
		
		query2.From.AddHints("NOLOCK");
		
		query2.From.AdditionalTables.Add(
			new SqlTableForCte(STR_childJobs)
		);

		query2.Where.AddBinaryExpression
		(
			new SqlColumn("ParentId", tableAlias: "JobInfo"),
			new SqlColumn("JobId", tableAlias: STR_childJobs),
			SqlBinaryOperatorType.Equal
		);

		query1.Union = new SqlUnion()
		{
			UnionQuery = query2
		};

		var cteChildJobs = new CteExpression()
		{
			Alias = STR_childJobs,
			Query = query1
		};

		// Names the CTE's single column JobId, which the recursive join and later CTEs refer to.
		cteChildJobs.AliasFields.Add("JobId");

		sqlWithCte.Expressions.Add(cteChildJobs);
		return sqlWithCte;
	}

	protected override string BuildQuery(long parentId, TraceItemFilter filter)
	{
		SqlBase statement;

		// A session id of zero or less selects the job-tree CTE. A positive id queries by session
		// and ignores parentId.
		if (filter.SessionId <= 0)
		{
			statement = BuildCte(parentId, filter);
		}
		else
		{
			statement = BuildSessionQuery(filter);
		}

		var sql = DbInfo.CreateSqlCodeGenerator(statement).GenerateSql();

		return sql;
	}

	private SqlQuery BuildSessionQuery(TraceItemFilter filter)
	{
		var query = BuildResultSelectAndFrom();

		query.Topn = new SqlTopn()
		{
			Count = filter.MaxItems + 1
		};

		query.Where = BuildWhere(filter, STR_Trace);

		query.Where.AddBinaryExpression("SessionId", filter.SessionId, SqlBinaryOperatorType.Equal);

		// Begin sorts by Id ascending; any other orientation sorts descending.
		query.OrderBy.AddColumn("Id", tableAlias: "JobTrace", desc: filter.Orientation != FilterOrientation.Begin);


		return query;
	}

	protected virtual SqlWithCte BuildCte(long parentId, TraceItemFilter filter)
	{
		var sqlWithCte = BuildChildJobsQuery(parentId);

		// CTEs are added in dependency order: ChildJobs, then ChildJobsAndTopParent, which reads
		// it, then Ids, which reads that.
		AddChildJobsAndTopParent(parentId, sqlWithCte);

		var resultQuery = BuildResultQuery(filter, DbInfo);

		// The result query goes into Statements, apart from the CTE list, and reads the Ids CTE
		// appended below.
		sqlWithCte.Statements.Add(resultQuery);

		var idsQuery = GetIdsQuery(filter);

		sqlWithCte.Expressions.Add(new CteExpression
		{
			Alias = STR_Ids,
			Query = idsQuery
		});

		return sqlWithCte;
	}

	protected static SqlQuery BuildResultQuery(TraceItemFilter filter, DatabaseInfo dbInfo)
	{
		var query = BuildResultSelectAndFrom();

		query.Select.SelectItems.Add(
			new SqlSelectItemExpression(new SqlSnippetExpression {Text = $"{STR_Ids}.*"})
		);
		
		var join = new SqlJoinEx
		{
			JoinQuery = new SqlTableForCte(STR_Ids)
		};
		
		join.JoinKeys.Add(
			new SqlJoinKey
			(
				new SqlColumn("Id", STR_Ids),
				new SqlColumn("Id", "JobTrace")
			)
		);

		query.AddJoin(join);

		if (!string.IsNullOrWhiteSpace(filter.SearchText))
		{
			// Single quotes are doubled so the text stays inside the string literal; it's becomes
			// it''s.
			query.Where.AddSnippet($"[Message] LIKE '%{filter.SearchText.Replace("'", "''")}%'", SqlBinaryOperatorType.AndString);

		}

		query.OrderBy.AddColumn("Id", tableAlias: "JobTrace", desc: filter.Orientation != FilterOrientation.Begin);
		
		return query;
	}

	protected static SqlQuery GetIdsQuery(TraceItemFilter filter)
	{
		var innerWhere = BuildIdWhere(filter, STR_Trace);

		var query = new SqlQuery();
		query.Select.SelectItems.Add(
			new SqlSelectItemExpression(new SqlSnippetExpression {Text = "*"})
		);

		// The limit and ordering are applied to ids before the join, so the result query returns
		// at most MaxItems + 1 rows.
		query.Topn = new SqlTopn
		{
			Count = filter.MaxItems + 1
		};

		query.OrderBy.Columns.Add(new SqlOrderByColumn
		(
			column: new SqlColumn("Id", STR_Trace),
			isDescending: filter.Orientation != FilterOrientation.Begin
		));

		query.From.Table = new SqlDerivedTable(BuildIdsSubquery(filter), STR_Trace);
		
		query.Where = innerWhere;

		return query;
	}

	protected static SqlQuery BuildIdsSubquery(TraceItemFilter filter)
	{
		var query = new SqlQuery("JobTrace");
		query.From.AddHints("NOLOCK");

		query.Select.AddColumn("Id");

		var join = new SqlJoinEx
		{
			JoinQuery = new SqlTableForCte(STR_ChildJobsAndTopParent)
		};

		join.JoinKeys.Add(new SqlJoinKey
		{
			Left = new SqlColumn("JobId", STR_ChildJobsAndTopParent),
			Right = new SqlColumn("JobId", tableAlias: "JobTrace")
		});

		query.AddJoin(join);

		// Severity None applies no filter. Otherwise rows whose numeric Severity is at most the
		// filter's value are kept.
		if (filter.Severity != TraceSeverity.None)
		{
			query.Where.AddBinaryExpression
			(
				new SqlColumn("Severity"),
				(int) filter.Severity,
				SqlBinaryOperatorType.LessThanOrEqual
			);
		}

		return query;
	}
}
