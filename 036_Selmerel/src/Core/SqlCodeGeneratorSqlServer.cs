/*
 * Translates the SQL object model into T-SQL text for SQL Server by overriding the generic visitor
 * methods of SqlCodeGenerator. Each override appends to the shared Builder, and the nested node's
 * CallAccept calls back into this visitor. IndentLevel is shared state: most blocks raise it
 * before their body and lower it afterwards, so BEGIN/END helpers must be used in pairs. Several
 * DDL statements wrap their work in existence checks against sys tables so the script can run when
 * objects are absent. Temp tables get a '#' prefix, string literals get N, and identifiers are
 * escaped with square brackets.
 */
using System;
using System.Linq;
using Selmerel.Core.FullTextSearch;

namespace Selmerel.Core;

public class SqlCodeGeneratorSqlServer : SqlCodeGenerator
{
    public SqlCodeGeneratorSqlServer(SqlBase query,
        IDbProvider provider,
        DatabaseInfo dbInfo) : base(query, provider, dbInfo)
    {
        // Swaps in the SQL Server syntax modifier, built from the same DatabaseInfo that the base
        // generator receives.
        SyntaxModifier = new SyntaxModifierSqlServer(dbInfo);
    }

    /// <summary>
    /// Surrounds the SqlWhile statement with BEGIN and END.
    /// The first statement will start with BEGIN in a new line and
    /// the last statement will end with END in a new line.
    /// </summary>
    protected override void SurroundWithPrefixAndSuffix(SqlWhile sqlWhile)
    {
        SurroundWithBegin();

        // An empty Statements list still produces a BEGIN line followed by an END line.
        foreach (var statement in sqlWhile.Statements)
        {
            Builder.Append(NewLine);

            statement.CallAccept(this);
        }

        SurroundWithEnd();
    }

    public override void Merge(SqlMerge merge)
    {
        base.Merge(merge);
        Builder.Append(";"); // Adding a semicolon after merge statements to make sure there is no issue with multiple concurrent threads
    }

    public override void Table(SqlTableForCte table)
    {
        // Because this is a base call with a SqlTable argument, it goes straight to
        // SqlCodeGenerator's table rendering, so the schema default and '#' prefix in the override
        // below are not applied to CTE tables.
        base.Table(table as SqlTable);
    }

    public override void Table(SqlTable table)
    {
        // Only ordinary tables with a blank schema get the database's default schema; staging and
        // temp tables keep whatever schema they have.
        if (!table.IsStaging && !table.IsTemp && string.IsNullOrWhiteSpace(table.Schema))
        {
            table.Schema = DbInfo.TableSchema;
        }

        // The prefix is added once, so a name that already starts with '#' is left as is. For
        // example, a temp table "Orders" is written as "#Orders".
        if (table.IsTemp && !table.IsStaging && !table.Name.StartsWith('#'))
        {
            table.Name = "#" + table.Name;
        }

        base.Table(table);
    }

    public override void CreateTable(SqlCreateTemporaryTable create)
    {
        // A temporary table is always created under a '#' name, even when it is not already
        // prefixed, so it lands in tempdb.
        if (!create.Name.StartsWith('#'))
        {
            create.Name = "#" + create.Name;
        }

        if (create.DropIfExists)
        {
            // The drop is built from the already prefixed name, and the OBJECT_ID check looks in
            // tempdb, where the temp object lives.
            Builder.Append($"IF OBJECT_ID('tempdb..{create.Name}', 'U') IS NOT NULL ");
            Builder.Append(NewLine);
            IndentLevel++;
            Builder.Append("DROP TABLE ");
            Builder.Append(Provider.BuildTableName(create.Name));
            Builder.Append(NewLine);
        }

        base.CreateTable(create);
    }

    public override void Merge(SqlMergeWithSourceTable merge)
    {
        base.Merge(merge);
        Builder.Append(";"); // Adding a semicolon after merge statements to make sure there is no issue with multiple concurrent threads
    }

    protected override void BuildUpdateTable(SqlUpdate update)
    {
        Builder.Append("UPDATE ");

        // The copy carries only Database, Schema and Name, so any other settings on the original
        // table object are not rendered after UPDATE.
        if (update.Table is SqlTable t)
        {
            new SqlTable
            {
                Database = t.Database,
                Schema = t.Schema,
                Name = t.Name
            }.CallAccept(this);
        }
        else
            update.Table?.CallAccept(this);
    }

    public override void Constant(SqlConstant constant)
    {
        // Append N for unicode
        var n = string.Empty;

        // Only literal constants get the N prefix, so 'abc' is written as N'abc' and read as a
        // Unicode string; other constants are written by the base unchanged.
        if (constant.IsLiteral)
            n = "N";

        Builder.Append(n);
        base.Constant(constant);
    }

    protected override void ThenStatement(SqlIfStatement sqlIfStatement)
    {
        // The THEN body is wrapped in BEGIN/END so that a branch with several statements stays one
        // block.
        SurroundWithBeginAndEnd(sqlIfStatement);
    }

    protected override void ElseStatement(SqlIfStatement sqlIfStatement)
    {
        // The ELSE body is wrapped the same way as THEN, with the ELSE keyword and body written by
        // the base call between the two helpers.
        SurroundWithBegin();

        base.ElseStatement(sqlIfStatement);

        SurroundWithEnd();
    }

    private void SurroundWithBeginAndEnd(SqlIfStatement sqlIfStatement)
    {
        SurroundWithBegin();

        // Only the THEN branch uses this helper; the ELSE override writes its own body.
        base.ThenStatement(sqlIfStatement);

        SurroundWithEnd();
    }

    private void SurroundWithBegin()
    {
        Builder.Append(NewLine);
        Builder.Append("BEGIN");
        Builder.Append(NewLine);
        // Raising the indent here must be matched by the decrement in SurroundWithEnd, or every
        // later line would be indented one level too deep.
        IndentLevel++;
    }

    private void SurroundWithEnd()
    {
        IndentLevel--;

        Builder.Append(NewLine);
        Builder.Append("END");
        Builder.Append(NewLine);
    }

    protected override string GetBinaryOperatorTextWithSpaces(SqlBinaryOperator binaryOperator)
    {
        // SQL Server gets the <> form for not-equal; all other operators use the base text.
        if (binaryOperator.Operator == SqlBinaryOperatorType.NotEqual)
            return " <> ";

        return base.GetBinaryOperatorTextWithSpaces(binaryOperator);
    }

    protected override void GeneratePrimaryKeyIndex(SqlCreateTable create)
    {
        // A table with no primary key columns gets no constraint clause at all.
        var primaryKeys = create.Columns.Where(o => o.IsPrimaryKey).ToList();
        if (primaryKeys.Count == 0) return;

        var count = 0;

        // A case-insensitive "tmp_" prefix is cut off the name used in the default constraint
        // name. For example, "tmp_Orders" in schema "dbo" gives PK_dbo_Orders; a name of exactly
        // "tmp_" is not longer than 4 and is kept whole.
        var isTemp = create.Name.StartsWith("tmp_", JaldaLinContext.Comparers.CaseInsensitiveStringComparison);
        var skipIndex = 4;
        var tableLength = create.Name.Length;
        var tableName = isTemp && tableLength > skipIndex ? create.Name.Substring(skipIndex, create.Name.Length - skipIndex) : create.Name;

        Builder.Append(", ");
        Builder.Append(NewLine);
        var indexName = create.PrimaryIndex?.IndexName != null ?
            create.PrimaryIndex.IndexName.Name :
            "PK_" + create.Schema + "_" + tableName;

        // Without a PrimaryIndex the keyword is empty, which leaves the choice between CLUSTERED
        // and NONCLUSTERED to the server.
        var clustered = create.PrimaryIndex == null ?
            string.Empty :
            create.PrimaryIndex.IsClustered ? "CLUSTERED" : "NONCLUSTERED";

        // The constraint is appended after the column list with a leading comma, so it must run
        // after all columns have been written.
        Builder.Append($"CONSTRAINT {OpenEscape()}{indexName}{CloseEscape()} PRIMARY KEY {clustered} (");

        foreach (var key in primaryKeys)
        {
            if (count != 0)
                Builder.Append(", ");

            Builder.Append(Provider.BuildColumnName(key.Name));
            count++;
        }

        Builder.Append(')');
    }

    protected override string OpenEscape() => "[";

    protected override string CloseEscape() => "]";

    protected override string GetNonClusteredKeyword()
    {
        return "NONCLUSTERED";
    }

    protected override string GetClusteredKeyword()
    {
        return "CLUSTERED";
    }

    public override void OpenJson(SqlOpenJson openJson)
    {
        // Produces OPENJSON(expr) followed by a WITH (...) schema whose columns are separated by
        // commas on new lines, then an optional AS alias.
        Builder.Append("OPENJSON(");
        openJson.Expression?.CallAccept(this);
        Builder.Append(')');
        Builder.Append(NewLine);

        Builder.Append("WITH (");
        IndentLevel++;
        Builder.Append(NewLine);

        var count = 0;

        foreach (var column in openJson.Columns)
        {
            if (count != 0)
            {
                Builder.Append(',');
                Builder.Append(NewLine);
            }

            column.CallAccept(this);
            count++;
        }

        IndentLevel--;
        Builder.Append(NewLine);
        Builder.Append(')');

        // Without an alias, no line break follows the closing parenthesis.
        if (!string.IsNullOrEmpty(openJson.Alias))
        {
            Builder.Append($" AS {openJson.Alias}");
            Builder.Append(NewLine);
        }
    }

    public override void ColumnForOpenJson(SqlColumnForOpenJson column)
    {
        // Each column is written as [name] type, plus an optional JSON path, for example [Id] int
        // '$.id'.
        Builder.Append($"[{column.Name}]");
        Builder.Append(' ');
        Builder.Append(column.DataType.Name);

        if (!string.IsNullOrEmpty(column.Path))
        {
            Builder.Append(' ');
            Builder.Append(column.Path);
        }
    }

    public override void AlterTable(SqlAlterTable sqlAlterTable)
    {
        // The first column's AlterAction picks the branch for the whole statement; the actions of
        // later columns are not checked.
        var action = sqlAlterTable.Columns.Select(s => s.AlterAction).FirstOrDefault();
        var table = sqlAlterTable.Table;
        var tableName = Provider.BuildTableName(table.Schema, table.Name);

        var alterTable = "ALTER TABLE " + tableName + " ";

        var isNeedToAdd = false;

        switch (action)
        {
            // All added columns share a single ALTER TABLE ... ADD, separated by commas on new
            // lines.
            case AlterTableItemAction.Add:
                Builder.Append($"{alterTable} ADD ");
                foreach (var item in sqlAlterTable.Columns)
                {
                    if (isNeedToAdd)
                    {
                        Builder.Append(NewLine);
                        Builder.Append(", ");
                    }

                    CreateColumn(item.Create);
                    isNeedToAdd = true;
                }

                break;
            // Each modified column gets its own statement, and statements after the first are
            // separated by a semicolon and a new line.
            case AlterTableItemAction.Modify:
                foreach (var item in sqlAlterTable.Columns)
                {
                    if (isNeedToAdd)
                    {
                        Builder.Append(";");
                        Builder.Append(NewLine);
                    }

                    // A Tag of true asks for the column to be dropped and re-added instead of
                    // altered in place; its default constraint is dropped first, because SQL
                    // Server will not drop a column that still has one bound.
                    var dropped = item.Create.Tag;
                    if (dropped is bool && (bool)dropped)
                    {
                        DropDefaultConstraint(item, alterTable);
                        Builder.Append($"{alterTable} DROP COLUMN [{item.Create.Name}]");
                        Builder.Append(NewLine);
                        Builder.Append($"{alterTable} ADD ");
                        CreateColumn(item.Create);
                        Builder.Append(NewLine);
                    }
                    else
                    {
                        Builder.Append($"{alterTable} ALTER COLUMN ");
                        AddColumn(item.Create);

                        // The old default constraint is dropped and a new one is added. Without a
                        // given name, one is built, e.g. DF_dbo_Orders_Status for column Status of
                        // dbo.Orders.
                        if (!Provider.IgnoreDefault && !string.IsNullOrEmpty(item.Create.DBDefaultValue))
                        {
                            Builder.Append(NewLine);
                            DropDefaultConstraint(item, alterTable);
                            var constraintName = !string.IsNullOrEmpty(item.Create.DefaultConstraintName)
                                ? item.Create.DefaultConstraintName
                                : $"DF_{table.Schema}_{table.Name}_{item.Create.Name}";
                            Builder.Append($"{alterTable} ADD CONSTRAINT [{constraintName}]");
                            SetDefault(item.Create);
                            Builder.Append($" FOR [{item.Create.Name}]");
                        }
                        else if (!string.IsNullOrEmpty(item.Create.DefaultConstraintName))
                        {
                            // When no default value remains but a constraint name is known, the
                            // existing default constraint is only dropped.
                            Builder.Append(NewLine);
                            DropDefaultConstraint(item, alterTable);
                        }
                    }

                    isNeedToAdd = true;
                }

                break;
            case AlterTableItemAction.Drop:
                // Default constraints are dropped in one statement before the columns, since SQL
                // Server refuses to drop a column that still has a default bound.
                var hasConstraints = sqlAlterTable.Columns.Any(o =>
                    !string.IsNullOrEmpty(o.Create.DefaultConstraintName));

                if (hasConstraints)
                {
                    Builder.Append($"{alterTable} DROP CONSTRAINT ");
                    Builder.Append(string.Join(", ", sqlAlterTable.Columns
                        .Where(o => !string.IsNullOrEmpty(o.Create.DefaultConstraintName))
                        .Select(s => "[" + s.Create.DefaultConstraintName + "]")));
                    Builder.Append(NewLine);
                }

                Builder.Append($"{alterTable} DROP COLUMN ");
                Builder.Append(string.Join(", ", sqlAlterTable.Columns.Select(o => "[" + o.Create.Name + "]")));
                break;
            case AlterTableItemAction.Rename:
                // Each rename is a separate sp_rename call that uses the previous and new column
                // names.
                foreach (var item in sqlAlterTable.Columns)
                {
                    Builder.Append($"EXEC sp_rename '{tableName}.[{item.Create.PreviousName}]', [{item.Create.Name}], 'COLUMN';");
                    Builder.Append(NewLine);
                }

                break;
        }

        Builder.Append(NewLine);
    }

    protected override void ApplyTableHints(SqlTable table)
    {
        // Hints are written only when the table has some and the provider supports them, e.g. WITH
        // (NOLOCK, INDEX(IX_A)).
        if (table.Hints.Count > 0 && Provider.SupportsHints)
        {
            Builder.Append(NewLine);
            Builder.Append("WITH (");
            for (var i = 0; i < table.Hints.Count; i++)
            {
                if (i > 0)
                    Builder.Append(", ");
                Builder.Append(table.Hints[i]);
            }

            Builder.Append(") ");
        }
    }

    public override void Insert(SqlInsert insert)
    {
        // Wrap the query with an exists check
        if (insert.CheckIfExists)
        {
            // Only a SqlQuery source gets the guard: IF EXISTS(SELECT 1 FROM ...) before the
            // insert. Any other source is inserted without a check.
            if (insert.Query is SqlQuery sqlQuery)
            {
                Builder.Append("IF EXISTS(");
                IndentLevel++;
                IndentLevel++;
                IndentLevel++;
                Builder.Append("SELECT 1 ");
                sqlQuery.From.CallAccept(this);
                Builder.Append(")");
                Builder.Append(NewLine);

                IndentLevel++;
                // The insert runs as text inside EXEC('...'). This keeps it from being compiled
                // unless the check passes; single quotes the insert produces are doubled below.
                Builder.Append("\tEXEC('");
            }
        }

        // The start offset marks where the insert text begins, so that only its quotes are
        // doubled, not those of the guard written above.
        var insertStart = Builder.Length;
        base.Insert(insert);

        if (insert.CheckIfExists && insert.Query is SqlQuery)
        {
            // Doubling quotes keeps the insert valid inside EXEC('...'); for example, a literal
            // 'a' becomes ''a''. The four decrements undo the four increments made when the guard
            // was opened.
            Builder.Replace("'", "''", insertStart, Builder.Length - insertStart);
            Builder.Append("') ");
            Builder.Append(NewLine);

            IndentLevel--;
            IndentLevel--;
            IndentLevel--;
            IndentLevel--;
        }
    }

    public override void DropIndex(SqlDropIndex index)
    {
        // The flags are read from sys.indexes. If no row matches, @IsExist stays NULL and nothing
        // is dropped.
        Builder.Append("DECLARE @IsPrimary BIT, @IsUnique BIT, @IsExist BIT");
        Builder.Append(NewLine);
        Builder.Append(
            $"SELECT @IsExist = 1, @IsUnique = is_unique_constraint, @IsPrimary = is_primary_key FROM sys.indexes WHERE name = '{index.IndexName?.Name}' AND object_id = OBJECT_ID('{index.TableName.Schema}.{index.TableName.Name}')");
        Builder.Append(NewLine);
        Builder.Append("IF (@IsExist = 1)");
        Builder.Append(NewLine);
        Builder.Append("BEGIN");
        IndentLevel++;
        Builder.Append(NewLine);
        // Primary key and unique constraints must be removed with ALTER TABLE ... DROP CONSTRAINT;
        // a plain index uses the DROP INDEX table.index form in the ELSE block.
        Builder.Append("IF (@IsPrimary = 1 OR @IsUnique = 1)");
        Builder.Append(NewLine);
        Builder.Append("BEGIN");
        IndentLevel++;
        Builder.Append(NewLine);
        Builder.Append("ALTER TABLE ");
        Builder.Append(Provider.BuildTableName(index.TableName.Schema, index.TableName.Name));
        Builder.Append(" DROP CONSTRAINT ");
        index.IndexName?.CallAccept(this);
        IndentLevel--;
        Builder.Append(NewLine);
        Builder.Append("END");
        Builder.Append(NewLine);
        Builder.Append("ELSE");
        Builder.Append(NewLine);
        Builder.Append("BEGIN");
        IndentLevel++;
        Builder.Append(NewLine);
        Builder.Append(" DROP INDEX ");
        Builder.Append(Provider.BuildTableName(index.TableName.Schema, index.TableName.Name));
        Builder.Append(".");
        index.IndexName?.CallAccept(this);
        IndentLevel--;
        Builder.Append(NewLine);
        Builder.Append("END");
        Builder.Append(NewLine);
        IndentLevel--;
        Builder.Append(NewLine);
        Builder.Append("END");
        Builder.Append(NewLine);
    }
    
    public override void CreateIndex(SqlCreateColumnStoreIndex index)
    {
        // With DropIfExists, the same guarded DropIndex script runs before the create, so a rerun
        // replaces the index.
        if (index.DropIfExists)
        {
            DropIndex(new SqlDropIndex(){IndexName = index.IndexName, TableName = index.TableName, IsUniqueConstraint = index.IsUniqueConstraint});
        }

        Builder.Append(GetCreateKeyword(index));
        foreach (var attribute in index.Attributes)
        {
            Builder.Append(attribute + " ");
        }

        Builder.Append("INDEX ");
        index.IndexName?.CallAccept(this);
        Builder.Append(NewLine);
        Builder.Append(" ON ");
        index.TableName?.CallAccept(this);
        Builder.Append(NewLine);
        AppendIndexColumns(index);
        Builder.Append(NewLine);
    }
    public override void DropTable(SqlDropTable table)
    {
        // The table name is rendered twice: once inside the OBJECT_ID string for the existence
        // check, and once as the DROP target.
        Builder.Append("IF OBJECT_ID('");
        table.Name?.CallAccept(this);
        Builder.Append("', 'U') IS NOT NULL ");
        Builder.Append(NewLine);
        IndentLevel++;
        Builder.Append("DROP TABLE ");
        table.Name?.CallAccept(this);
        Builder.Append(NewLine);
    }

    protected void DropDefaultConstraint(SqlAlterTableColumn column, string alterTable)
    {
        // A column without a known default constraint name adds nothing.
        if (!string.IsNullOrEmpty(column.Create.DefaultConstraintName))
        {
            Builder.Append($"{alterTable} DROP CONSTRAINT [{column.Create.DefaultConstraintName}]");
            Builder.Append(NewLine);
        }
    }

    public override void SequenceNextValue(SqlSequenceNextValue sequenceNextValue)
    {
        Builder.Append("NEXT VALUE FOR ");
        sequenceNextValue.Name.CallAccept(this);
    }

    public override void CreateForeignKey(SqlCreateForeignKey fk)
    {
        // The guard checks only the first column's ForeignColumn on fk.Table, and it wraps the
        // whole ALTER in BEGIN ... END.
        if (fk.CheckIfColumnExist)
        {
            Builder.Append($"IF EXISTS(SELECT 1 FROM sys.columns WHERE Name = N'");
            Builder.Append(fk.Columns.FirstOrDefault()?.ForeignColumn);
            Builder.Append("' AND Object_ID = Object_ID(N'");
            Builder.Append(fk.Table.Schema);
            Builder.Append(".");
            Builder.Append(fk.Table.Name);
            Builder.Append($"'))");
            Builder.Append(NewLine);
            Builder.Append("BEGIN ");
            Builder.Append(NewLine);
        }
        
        Builder.Append("ALTER TABLE ");
        fk.Table?.CallAccept(this);
        Builder.Append(" ADD CONSTRAINT ");
        Builder.Append(Provider.BuildTableName(fk.ConstraintName));
        Builder.Append(" FOREIGN KEY (");

        // Foreign and primary columns are written in two passes that use the same index order, so
        // position i in FOREIGN KEY (...) pairs with position i in REFERENCES (...).
        for (var i = 0; i < fk.Columns.Count; i++)
        {
            var column = fk.Columns[i];

            if (i != 0)
                Builder.Append(", ");

            Builder.Append(Provider.BuildColumnName(column.ForeignColumn));
        }

        Builder.Append(")");
        Builder.Append(NewLine);
        Builder.Append("REFERENCES ");
        fk.References?.CallAccept(this);
        Builder.Append("(");

        for (var i = 0; i < fk.Columns.Count; i++)
        {
            var column = fk.Columns[i];

            if (i != 0)
                Builder.Append(", ");

            Builder.Append(Provider.BuildColumnName(column.PrimaryColumn));
        }

        Builder.Append(")");
        Builder.Append(NewLine);
        
        if (fk.CheckIfColumnExist)
        {
            Builder.Append("END ");
            Builder.Append(NewLine);
        }
    }

    public override void CreateIndex(SqlCreateIndex index)
    {
        // The drop is told whether the index is a primary or unique constraint, and then the
        // create script and the extras follow.
        if (index.DropIfExists)
        {
            DropIndex(new SqlDropIndex()
            {
                IndexName = index.IndexName,
                TableName = index.TableName,
                IsUniqueConstraint = index.IsUniqueConstraint,
                IsPrimaryConstraint = index.IsPrimaryConstraint,
                IsPkIndex = index.IsPrimaryKeyConstraint
            });
        }

        GetCreateIndexScript(index);
        Builder.Append(NewLine);
        AppendCreateIndexExtras(index);
    }

    protected virtual void GetCreateIndexScript(SqlCreateIndex index)
    {
        // Primary key and unique indexes are created as table constraints instead, and nothing
        // below runs for them.
        if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
        {
            CreateConstraint(index);

            return;
        }

        Builder.Append(GetCreateKeyword(index));

        AppendIndexAttributes(index);

        Builder.Append("INDEX ");
        index.IndexName?.CallAccept(this);
        Builder.Append(NewLine);
        Builder.Append(" ON ");
        Builder.Append(Provider.BuildTableName(index.TableName.Schema, index.TableName.Name));
        Builder.Append(NewLine);

        AppendIndexColumns(index);

        // INCLUDE columns are skipped for clustered indexes and for providers that do not support
        // them.
        if (Provider.SupportsIndexIncludeColumns && !index.IsClustered)
        {
            CreateIncludeColumnScript(index);
        }
    }

    protected void CreateIncludeColumnScript(SqlCreateIndex index)
    {
        // The first column opens "INCLUDE (" on a new line and the rest are comma separated; for
        // example, ["A","B"] gives INCLUDE ([A],[B]). An empty list writes nothing.
        for (var i = 0; i < index.IncludeColumns.Count; i++)
        {
            var column = index.IncludeColumns[i];

            if (i != 0)
                Builder.Append(",");
            else
            {
                Builder.Append(NewLine);
                Builder.Append("INCLUDE (");
            }

            Builder.Append(OpenEscape());
            Builder.Append(column);
            Builder.Append(CloseEscape());
        }

        if (index.IncludeColumns.Count > 0)
            Builder.Append(")");
    }

    public override void DropForeignKey(SqlDropForeignKey fk)
    {
        // The drop runs only if INFORMATION_SCHEMA shows a referential constraint with this name
        // on the given table and schema.
        Builder.Append("IF EXISTS(SELECT 1 FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS AS RC ");
        Builder.Append(
            "INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS KCU1 ON KCU1.CONSTRAINT_CATALOG = RC.CONSTRAINT_CATALOG AND KCU1.CONSTRAINT_SCHEMA = RC.CONSTRAINT_SCHEMA AND KCU1.CONSTRAINT_NAME = RC.CONSTRAINT_NAME ");
        Builder.Append("WHERE KCU1.CONSTRAINT_NAME = N'");
        Builder.Append(fk.Name!);
        Builder.Append("' AND KCU1.TABLE_NAME = N'");
        Builder.Append(fk.Table.Name);
        Builder.Append("' AND KCU1.TABLE_SCHEMA = N'");
        Builder.Append(fk.Table.Schema);
        Builder.Append("')");
        Builder.Append(NewLine);
        Builder.Append("BEGIN ");
        Builder.Append(NewLine);
        Builder.Append("ALTER TABLE ");
        fk.Table?.CallAccept(this);
        Builder.Append(" DROP CONSTRAINT ");
        fk.Name?.CallAccept(this);
        Builder.Append(NewLine);
        Builder.Append("END ");
        Builder.Append(NewLine);
    }

    public override void Query(SqlQuery query)
    {
        base.Query(query);
        // Query hints are appended after the whole base query, so they follow its last clause.
        query.QueryHints?.CallAccept(this);
    }

    public override void Apply(SqlApply sqlApply)
    {
        Builder.Append(NewLine);
        // Any apply type other than Cross or Outer falls back to CROSS APPLY.
        var op = sqlApply.ApplyType switch
        {
            SqlApplyType.Cross => "CROSS APPLY",
            SqlApplyType.Outer => "OUTER APPLY",
            _ => "CROSS APPLY"
        };

        Builder.Append(op);
        Builder.Append(NewLine);

        // Without an alias, the query is written bare, with no parentheses.
        if (string.IsNullOrWhiteSpace(sqlApply.Alias))
        {
            sqlApply.Query?.CallAccept(this);
            return;
        }

        Builder.Append('(');
        sqlApply.Query?.CallAccept(this);
        Builder.Append(')');
        Builder.Append(" AS ");
        Builder.Append(sqlApply.Alias);
    }

    protected override void BuildJoinKey(SqlJoinKey key, int index)
    {
        base.BuildJoinKey(key, index);
        // Only a column on the right side of a join key gets a collation, added after the base has
        // written the comparison.
        if (key.Right is SqlColumn sqlColumn)
        {
            AddCollate(sqlColumn);
        }
    }

    public override void SqlCollate(SqlCollate sqlCollate)
    {
        AddCollate(sqlCollate.SqlColumn);
    }

    private void AddCollate(SqlColumn column)
    {
        // Forcing DATABASE_DEFAULT on string columns lets them be compared with columns of another
        // collation, such as those of temp tables. A new line is written even for columns that are
        // not strings.
        if (column.DataType == DataType.String)
        {
            Builder.Append(" COLLATE DATABASE_DEFAULT ");
        }

        Builder.Append(NewLine);
    }

    public override void Search(SqlFullTextSearch search)
    {
        SqlColumn? column = search.IndexedSqlColumn;

        // Without an indexed column, the search writes no condition at all.
        if (column == null)
            return;

        string columnName = Provider.BuildColumnName(column.TableAlias, column.Name);
        bool firstItemAdded = true;

        // Each space-separated word becomes a prefix CONTAINS term joined by OR. For example, "red
        // car" gives CONTAINS(c, '"red*"') OR CONTAINS(c, '"car*"'). Empty words are skipped.
        foreach (string searchWord in search.SearchString.Split(" ", StringSplitOptions.RemoveEmptyEntries))
        {
            if (!firstItemAdded)
                Builder.Append(
                    $" {EnumProcessor.GetDescription(SqlBinaryOperatorType.Or).ToUpper()} ");
            // Single quotes are doubled for the SQL literal and double quotes for the full-text
            // phrase; for example, O'Neil gives CONTAINS(c, '"O''Neil*"').
            string searchStringTerm = $"CONTAINS({columnName}, '\"{searchWord.Replace("'", "''").Replace("\"", "\"\"")}*\"')";
            Builder.Append(searchStringTerm);
            firstItemAdded = false;
        }
    }
}
