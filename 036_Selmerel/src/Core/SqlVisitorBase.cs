using Selmerel.Core.FullTextSearch;

namespace Selmerel.Core;

/// <summary>
/// Base class for implementing SQL expression visitors that can traverse SQL structures
/// and perform operations on them. This class should be inherited to create custom visitors
/// that can process various SQL constructs in different ways.
/// </summary>
/// <remarks>
/// This class implements the Visitor pattern for traversing and processing SQL expressions.
/// Each method corresponds to a specific SQL construct and should be overridden to implement
/// custom behavior for that construct.
/// </remarks>
public abstract class SqlVisitorBase
{
    /// <summary>
    /// Calls the Accept method on the provided SQL element to enable the visitor pattern
    /// by delegating back to this visitor instance.
    /// </summary>
    /// <param name="sql">The SQL element to accept this visitor.</param>
    protected void CallAccept(SqlBase sql)
    {
        // All dispatch goes through the node, which calls back into the matching typed method
        // below.
        sql.CallAccept(this);
    }

    /// <summary>
    /// Visits a complete SQL query element.
    /// </summary>
    /// <param name="query">The SQL query to visit.</param>
    public virtual void Query(SqlQuery query)
    {
    }

    /// <summary>
    /// Visits a base SQL query element.
    /// </summary>
    /// <param name="qbase">The SQL query base to visit.</param>
    public virtual void QueryBase(SqlQueryBase qbase)
    {
    }

    /// <summary>
    /// Visits a SELECT clause in a SQL statement.
    /// </summary>
    /// <param name="select">The SELECT clause to visit.</param>
    public virtual void Select(SqlSelect select)
    {
    }

    /// <summary>
    /// Visits query hints to control SQL Server execution behavior (e.g. OPTION(RECOMPILE)).
    /// </summary>
    /// <param name="sqlQueryHints">The query hints to visit.</param>
    public virtual void QueryHints(SqlQueryHints sqlQueryHints)
    {
    }

    /// <summary>
    /// Visits OFFSET-FETCH clause for pagination.
    /// </summary>
    /// <param name="offstFetch">The OFFSET-FETCH clause to visit.</param>
    public virtual void OffsetFetch(SqlOffsetFetch offstFetch)
    {
    }

    /// <summary>
    /// Visits a FROM clause in a SQL statement.
    /// </summary>
    /// <param name="from">The FROM clause to visit.</param>
    public virtual void From(SqlFrom from)
    {
    }

    /// <summary>
    /// Visits a WHERE clause for filtering conditions.
    /// </summary>
    /// <param name="where">The WHERE clause to visit.</param>
    public virtual void Where(SqlWhere where)
    {
    }

    /// <summary>
    /// Visits a GROUP BY clause for aggregation.
    /// </summary>
    /// <param name="groupBy">The GROUP BY clause to visit.</param>
    public virtual void GroupBy(SqlGroupBy groupBy)
    {
    }

    /// <summary>
    /// Visits an ORDER BY clause for sorting.
    /// </summary>
    /// <param name="orderBy">The ORDER BY clause to visit.</param>
    public virtual void OrderBy(SqlOrderBy orderBy)
    {
    }

    /// <summary>
    /// Visits JOIN clauses collection.
    /// </summary>
    /// <param name="joins">The JOIN clauses collection to visit.</param>
    public virtual void Joins(SqlJoins joins)
    {
    }

    /// <summary>
    /// Visits a select item expression.
    /// </summary>
    /// <param name="selectItemExpression">The select item expression to visit.</param>
    public virtual void SelectItemExpression(SqlSelectItemExpression selectItemExpression)
    {
    }

    /// <summary>
    /// Visits a select item column.
    /// </summary>
    /// <param name="selectItemColumn">The select item column to visit.</param>
    public virtual void SelectItemColumn(SqlSelectItemColumn selectItemColumn)
    {
    }

    /// <summary>
    /// Visits a SQL column reference.
    /// </summary>
    /// <param name="column">The SQL column to visit.</param>
    public virtual void Column(SqlColumn column)
    {
    }

    /// <summary>
    /// Visits a SQL system column reference.
    /// </summary>
    /// <param name="column">The SQL system column to visit.</param>
    public virtual void SystemColumn(SqlSystemColumn column)
    {
        // By default a system column is visited as an ordinary column; override this method to
        // treat it differently.
        Column(column);
    }

    /// <summary>
    /// Columns for OPENJSON also fall back to the ordinary column handler unless this method is
    /// overridden.
    /// </summary>
    public virtual void ColumnForOpenJson(SqlColumnForOpenJson column)
    {
        Column(column);
    }
    
    /// <summary>
    /// Visits a binary operator expression (e.g., =, >, &lt;, etc.).
    /// </summary>
    /// <param name="binaryOperator">The binary operator to visit.</param>
    public virtual void BinaryOperator(SqlBinaryOperator binaryOperator)
    {
    }

    /// <summary>
    /// Visits a unary operator expression (e.g., NOT, +, -, etc.).
    /// </summary>
    /// <param name="unaryOperator">The unary operator to visit.</param>
    public virtual void UnaryOperator(SqlUnaryOperator unaryOperator)
    {
    }

    /// <summary>
    /// Visits a subquery expression.
    /// </summary>
    /// <param name="subquery">The subquery to visit.</param>
    public virtual void Subquery(SqlSubquery subquery)
    {
    }

    /// <summary>
    /// Visits an OUTPUT clause used in INSERT, UPDATE, DELETE statements.
    /// </summary>
    /// <param name="output">The OUTPUT clause to visit.</param>
    public virtual void Output(SqlOutput output)
    {
    }

    /// <summary>
    /// Visits an IN list expressions.
    /// </summary>
    /// <param name="inList">The IN list to visit.</param>
    public virtual void InList(SqlInList inList)
    {
    }

    /// <summary>
    /// Visits a constant value expression.
    /// </summary>
    /// <param name="constant">The constant value to visit.</param>
    public virtual void Constant(SqlConstant constant)
    {
    }

    /// <summary>
    /// Visits an statement with alias (derived table).
    /// </summary>
    /// <param name="sqlStatementWithAlias">The statement to visit.</param>
    public virtual void StatementWithAlias(SqlDerivedTable sqlStatementWithAlias)
    {
    }

    /// <summary>
    /// Visits a function call expression.
    /// </summary>
    /// <param name="function">The function call to visit.</param>
    public virtual void Function(SqlFunction function)
    {
    }

    /// <summary>
    /// Visits an INTO clause for storing query results.
    /// </summary>
    /// <param name="sqlInto">The INTO clause to visit.</param>
    public virtual void Into(SqlInto sqlInto)
    {
    }

    /// <summary>
    /// Visits a NULL literal value.
    /// </summary>
    /// <param name="Null">The NULL value to visit.</param>
    public virtual void Null(SqlNull Null)
    {
    }

    /// <summary>
    /// Visits an EXISTS subquery expression.
    /// </summary>
    /// <param name="exists">The EXISTS clause to visit.</param>
    public virtual void Exists(SqlExists exists)
    {
    }

    /// <summary>
    /// Visits a parenthesized expression.
    /// </summary>
    /// <param name="parantheses">The parenthesized expression to visit.</param>
    public virtual void Parantheses(SqlParantheses parantheses)
    {
    }

    public virtual void SqlCollate(SqlCollate sqlCollate)
    {
    }

    /// <summary>
    /// Visits a BETWEEN expression.
    /// </summary>
    /// <param name="between">The BETWEEN expression to visit.</param>
    public virtual void Between(SqlBetween between)
    {
    }

    /// <summary>
    /// Visits a simple JOIN clause.
    /// </summary>
    /// <param name="join">The JOIN clause to visit.</param>
    public virtual void Join(SqlJoinSimple join)
    {
    }

    /// <summary>
    /// Visits a HAVING clause for filtering grouped results.
    /// </summary>
    /// <param name="having">The HAVING clause to visit.</param>
    public virtual void Having(SqlHaving having)
    {
    }

    /// <summary>
    /// Visits an ORDER BY column.
    /// </summary>
    /// <param name="orderByColumn">The ORDER BY column to visit.</param>
    public virtual void OrderByColumn(SqlOrderByColumn orderByColumn)
    {
    }

    /// <summary>
    /// Visits a snippet expression (raw SQL text).
    /// </summary>
    /// <param name="snippet">The snippet expression to visit.</param>
    public virtual void SnippetExpression(SqlSnippetExpression snippet)
    {
    }

    /// <summary>
    /// Visits an UPDATE statement.
    /// </summary>
    /// <param name="update">The UPDATE statement to visit.</param>
    public virtual void Update(SqlUpdate update)
    {
    }

    /// <summary>
    /// Visits an UPSERT (INSERT/UPDATE) statement.
    /// </summary>
    /// <param name="upsert">The UPSERT statement to visit.</param>
    public virtual void Upsert(SqlUpsert upsert)
    {
    }

    /// <summary>
    /// Visits a DELETE statement.
    /// </summary>
    /// <param name="delete">The DELETE statement to visit.</param>
    public virtual void Delete(SqlDelete delete)
    {
    }

    /// <summary>
    /// Visits a TOP N clause for limiting result sets.
    /// </summary>
    /// <param name="topN">The TOP N clause to visit.</param>
    public virtual void TopN(SqlTopn topN)
    {
    }

    /// <summary>
    /// Visits a SKIP N clause for pagination.
    /// </summary>
    /// <param name="topN">The SKIP N clause to visit.</param>
    public virtual void SkipN(SqlSkipN topN)
    {
    }

    /// <summary>
    /// Visits a table reference.
    /// </summary>
    /// <param name="table">The table reference to visit.</param>
    public virtual void Table(SqlTable table)
    {
    }

    /// <summary>
    /// Visits a table reference.
    /// </summary>
    /// <param name="table">The table reference to visit.</param>
    public virtual void SystemTable(SqlSystemTable table)
    {
        // A system table falls back to the plain table handler.
        Table(table);
    }

    /// <summary>
    /// Visits a table that is either a temporary table or in a CTE.
    /// </summary>
    /// <param name="table">The CTE table reference to visit.</param>
    public virtual void Table(SqlTableForCte table)
    {
    }

    /// <summary>
    /// Visits an IF conditional statement.
    /// </summary>
    /// <param name="sqlIf">The IF statement to visit.</param>
    public virtual void SqlIf(SqlIf sqlIf)
    {
    }

    /// <summary>
    /// Visits a TRUNCATE statement.
    /// </summary>
    /// <param name="truncate">The TRUNCATE statement to visit.</param>
    public virtual void Truncate(SqlTruncate truncate)
    {
    }

    /// <summary>
    /// Visits an INSERT statement.
    /// </summary>
    /// <param name="insert">The INSERT statement to visit.</param>
    public virtual void Insert(SqlInsert insert)
    {
    }

    /// <summary>
    /// Visits a parameter in an SQL command.
    /// </summary>
    /// <param name="parameter">The command parameter to visit.</param>
    public virtual void Parameter(SqlCommandParameter parameter)
    {
    }

    /// <summary>
    /// Visits a column value expression.
    /// </summary>
    /// <param name="cv">The column value to visit.</param>
    public virtual void ColumnValue(SqlColumnValue cv)
    {
    }

    /// <summary>
    /// Visits an index column specification.
    /// </summary>
    /// <param name="ic">The index column specification to visit.</param>
    public virtual void IndexColumn(SqlIndexColumn ic)
    {
    }

    /// <summary>
    /// Visits a CREATE TABLE statement.
    /// </summary>
    /// <param name="create">The CREATE TABLE statement to visit.</param>
    public virtual void CreateTable(SqlCreateTable create)
    {
    }

    /// <summary>
    /// Visits a CREATE TEMPORARY TABLE statement.
    /// </summary>
    /// <param name="create">The CREATE TEMPORARY TABLE statement to visit.</param>
    public virtual void CreateTable(SqlCreateTemporaryTable create)
    {
        // A temporary table uses the regular CREATE TABLE handler by default; the explicit cast
        // selects that overload.
        CreateTable((SqlCreateTable)create);
    }

    /// <summary>
    /// Visits a column definition in a CREATE TABLE statement.
    /// </summary>
    /// <param name="column">The column definition to visit.</param>
    public virtual void CreateColumn(SqlCreateColumn column)
    {
    }

    /// <summary>
    /// Visits a column data type specification.
    /// </summary>
    /// <param name="columnType">The column type to visit.</param>
    public virtual void CreateColumnType(SqlCreateColumnType columnType)
    {
    }

    /// <summary>
    /// Visits a LIMIT clause for restricting row count.
    /// </summary>
    /// <param name="limit">The LIMIT clause to visit.</param>
    public virtual void Limit(SqlLimit limit)
    {
    }

    /// <summary>
    /// Visits a DROP INDEX statement.
    /// </summary>
    /// <param name="index">The DROP INDEX statement to visit.</param>
    public virtual void DropIndex(SqlDropIndex index)
    {
    }

    /// <summary>
    /// Visits a DROP TABLE statement.
    /// </summary>
    /// <param name="table">The DROP TABLE statement to visit.</param>
    public virtual void DropTable(SqlDropTable table)
    {
    }

    /// <summary>
    /// Visits an ALTER COLUMN statement.
    /// </summary>
    /// <param name="alterColumn">The ALTER COLUMN statement to visit.</param>
    public virtual void AlterColumn(SqlAlterTableColumn alterColumn)
    {
    }

    /// <summary>
    /// Visits an ALTER TABLE statement.
    /// </summary>
    /// <param name="table">The ALTER TABLE statement to visit.</param>
    public virtual void AlterTable(SqlAlterTable table)
    {
    }

    /// <summary>
    /// Visits a CREATE INDEX statement.
    /// </summary>
    /// <param name="index">The CREATE INDEX statement to visit.</param>
    public virtual void CreateIndex(SqlCreateIndex index)
    {
    }

    /// <summary>
    /// Visits a CREATE columnstore INDEX statement.
    /// </summary>
    /// <param name="index">The CREATE columnstore INDEX statement to visit.</param>
    public virtual void CreateIndex(SqlCreateColumnStoreIndex index)
    {
    }

    /// <summary>
    /// Visits a SQL object reference (table, index name, etc.).
    /// </summary>
    /// <param name="objectName">The SQL object reference to visit.</param>
    public virtual void SqlObject(SqlObject objectName)
    {
    }

    /// <summary>
    /// Visits a DROP FOREIGN KEY statement.
    /// </summary>
    /// <param name="dropForeignKey">The DROP FOREIGN KEY statement to visit.</param>
    public virtual void DropForeignKey(SqlDropForeignKey dropForeignKey)
    {
    }

    /// <summary>
    /// Visits a MERGE statement.
    /// </summary>
    /// <param name="merge">The MERGE statement to visit.</param>
    public virtual void Merge(SqlMerge merge)
    {
    }

    /// <summary>
    /// Visits a MERGE statement with source table.
    /// </summary>
    /// <param name="merge">The MERGE statement with source table to visit.</param>
    public virtual void Merge(SqlMergeWithSourceTable merge)
    {
        // The cast sends the visit to the base MERGE overload; without it the call would resolve
        // to this same overload and recurse without end.
        Merge((SqlMerge)merge);
    }

    /// <summary>
    /// Visits a WHEN MATCHED clause in a MERGE statement.
    /// </summary>
    /// <param name="whenMatched">The WHEN MATCHED clause to visit.</param>
    public virtual void WhenMatched(SqlWhenMatched whenMatched)
    {
    }

    /// <summary>
    /// Visits a SQL snippet (raw SQL text).
    /// </summary>
    /// <param name="snippet">The SQL snippet to visit.</param>
    public virtual void Snippet(SqlSnippet snippet)
    {
    }

    /// <summary>
    /// Visits a UNION statement.
    /// </summary>
    /// <param name="union">The UNION statement to visit.</param>
    public virtual void Union(SqlUnion union)
    {
    }

    /// <summary>
    /// Visits a WITH clause for Common Table Expressions (CTEs).
    /// </summary>
    /// <param name="sqlWithCte">The WITH clause to visit.</param>
    public virtual void WithCte(SqlWithCte sqlWithCte)
    {
    }

    /// <summary>
    /// Visits a WHILE loop statement.
    /// </summary>
    /// <param name="sqlWhile">The WHILE statement to visit.</param>
    public virtual void While(SqlWhile sqlWhile)
    {
    }

    /// <summary>
    /// Visits an extended JOIN clause.
    /// </summary>
    /// <param name="joinEx">The extended JOIN clause to visit.</param>
    public virtual void JoinEx(SqlJoinEx joinEx)
    {
    }

    /// <summary>
    /// Visits an OPENJSON function call.
    /// </summary>
    /// <param name="openJson">The OPENJSON call to visit.</param>
    public virtual void OpenJson(SqlOpenJson openJson)
    {
    }

    /// <summary>
    /// Visits a CREATE SEQUENCE statement.
    /// </summary>
    /// <param name="createSequence">The CREATE SEQUENCE statement to visit.</param>
    public virtual void CreateSequence(SqlCreateSequence createSequence)
    {
    }

    /// <summary>
    /// Visits a DROP SEQUENCE statement.
    /// </summary>
    /// <param name="dropSequence">The DROP SEQUENCE statement to visit.</param>
    public virtual void DropSequence(SqlDropSequence dropSequence)
    {
    }

    /// <summary>
    /// Visits a NEXT VALUE expression for sequences.
    /// </summary>
    /// <param name="sequenceNextValue">The NEXT VALUE expression to visit.</param>
    public virtual void SequenceNextValue(SqlSequenceNextValue sequenceNextValue)
    {
    }

    /// <summary>
    /// Visits an ON DUPLICATE KEY clause.
    /// </summary>
    /// <param name="sqlOnDuplicateKey">The ON DUPLICATE KEY clause to visit.</param>
    public virtual void OnDuplicateKey(SqlOnDuplicateKey sqlOnDuplicateKey)
    {
    }

    /// <summary>
    /// Visits an ON CONFLICT clause.
    /// </summary>
    /// <param name="sqlOnConflict">The ON CONFLICT clause to visit.</param>
    public virtual void OnConflict(SqlOnConflict sqlOnConflict)
    {
    }

    /// <summary>
    /// Visits a CREATE FOREIGN KEY constraint.
    /// </summary>
    /// <param name="sqlCreateForeignKey">The CREATE FOREIGN KEY constraint to visit.</param>
    public virtual void CreateForeignKey(SqlCreateForeignKey sqlCreateForeignKey)
    {
    }

    /// <summary>
    /// Visits a foreign key column.
    /// </summary>
    /// <param name="foreignKeyColumn">The foreign key column to visit.</param>
    public virtual void ForeignKeyColumn(SqlForeignKeyColumn foreignKeyColumn)
    {
    }

    /// <summary>
    /// Visits a RENAME TABLE statement.
    /// </summary>
    /// <param name="sqlRenameTable">The RENAME TABLE statement to visit.</param>
    public virtual void RenameTable(SqlRenameTable sqlRenameTable)
    {
    }

    /// <summary>
    /// Visits a USING clause.
    /// </summary>
    /// <param name="using">The USING clause to visit.</param>
    public virtual void Using(SqlUsing @using)
    {
    }

    /// <summary>
    /// Visits an INTERSECT statement.
    /// </summary>
    /// <param name="intersect">The INTERSECT statement to visit.</param>
    public virtual void Intersect(SqlIntersect intersect)
    {
    }

    /// <summary>
    /// Visits a DISTINCT clause.
    /// </summary>
    /// <param name="sqlDistinct">The DISTINCT clause to visit.</param>
    public virtual void Distinct(SqlDistinct sqlDistinct)
    {
    }

    /// <summary>
    /// Visits a Common Table Expression (CTE).
    /// </summary>
    /// <param name="cte">The CTE to visit.</param>
    public virtual void CteExpression(CteExpression cte)
    {
    }

    /// <summary>
    /// Visits a SQL comment.
    /// </summary>
    /// <param name="sqlComment">The comment to visit.</param>
    public virtual void Comment(SqlComment sqlComment)
    {
    }

    /// <summary>
    /// Visits a CREATE VIEW statement.
    /// </summary>
    /// <param name="sqlCreateView">The CREATE VIEW statement to visit.</param>
    public virtual void CreateView(SqlCreateView sqlCreateView)
    {
    }

    /// <summary>
    /// Visits a DROP VIEW statement.
    /// </summary>
    /// <param name="sqlDropView">The DROP VIEW statement to visit.</param>
    public virtual void DropView(SqlDropView sqlDropView)
    {
    }

    /// <summary>
    /// Visits a START WITH clause for hierarchical queries.
    /// </summary>
    /// <param name="sqlStartWith">The START WITH clause to visit.</param>
    public virtual void StartWith(SqlStartWith sqlStartWith)
    {
    }

    /// <summary>
    /// Visits a CONNECT BY clause for hierarchical queries.
    /// </summary>
    /// <param name="sqlConnectBy">The CONNECT BY clause to visit.</param>
    public virtual void ConnectBy(SqlConnectBy sqlConnectBy)
    {
    }

    /// <summary>
    /// Visits a CASE expression.
    /// </summary>
    /// <param name="sqlCase">The CASE expression to visit.</param>
    public virtual void Case(SqlCase sqlCase)
    {
    }

    /// <summary>
    /// Visits a WHEN clause in a CASE expression.
    /// </summary>
    /// <param name="sqlWhen">The WHEN clause to visit.</param>
    public virtual void When(SqlWhen sqlWhen)
    {
    }

    /// <summary>
    /// Visits a window function expression.
    /// </summary>
    /// <param name="window">The window function to visit.</param>
    public virtual void Window(SqlWindow window)
    {
    }

    /// <summary>
    /// Every method from here on is an empty default, so a visitor skips any construct whose method
    /// it does not override.
    /// </summary>
    public virtual void PartitionBy(SqlPartitionBy partitionBy)
    {
    }

    public virtual void BeginTransaction(SqlBeginTransaction beginTransaction)
    {
    }

    public virtual void SetTransactionIsolationLevel(SqlSetTransactionIsolationLevel isolationLevel)
    {
    }

    public virtual void CommitTransaction(SqlCommitTransaction commitTransaction)
    {
    }

    public virtual void RollbackTransaction(SqlRollbackTransaction rollbackTransaction)
    {
    }
    
    public virtual void SqlIfStatement(SqlIfStatement sqlIfStatement)
    {
    }

    public virtual void Search(SqlFullTextSearch search)
    {
        
    }
    
    public virtual void Apply(SqlApply sqlApply)
    {
        
    }
    
    public virtual void Sample(SqlSample sample)
    {
        
    }
    public virtual void MultiQuery(SqlMultiQuery sqlMultiQuery)
    {
        
    }
}
