/*
 * Generates PostgreSQL SQL text by overriding the node handlers of SqlCodeGenerator. Each override
 * appends to the shared Builder and sends child nodes back through CallAccept(this), so statement
 * text is written in the order of a depth-first walk over the query tree. Some handlers rewrite
 * the tree before writing it. An update with an output table becomes a WITH block plus an INSERT,
 * every WITH block is copied with Recursive set, and a merge becomes an UPDATE ... FROM followed
 * by an INSERT ... SELECT ... WHERE NOT EXISTS. Index and foreign-key DDL write extra statements
 * around the main one, such as DROP CONSTRAINT IF EXISTS, CLUSTER and ALTER TABLE ... USING INDEX.
 */
using System.Globalization;
using System.Text;
using Selmerel.Core.FullTextSearch;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    /// PostgreSQL generator. Its one piece of instance state is _isUpdateModifiedWithCte, which
    /// decides whether Update rewrites its node or writes it directly.
    /// </summary>
    public class SqlCodeGeneratorPostgreSql : SqlCodeGenerator
    {
        /// <summary>
        /// Sets SyntaxModifier to the PostgreSQL modifier, so syntax changes made by the base class
        /// follow PostgreSQL rules from the first node visited.
        /// </summary>
        public SqlCodeGeneratorPostgreSql(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo)
        {
            SyntaxModifier = new SqlSyntaxModifierPostgreSql(dbInfo);
        }

        /// <summary>
        /// Writes the output items as a RETURNING clause, then lets QueryBase write the rest of the
        /// output node. selectColumnIndex is reset to zero before the items are visited, so the
        /// select item handlers start their count fresh.
        /// </summary>
        public override void Output(SqlOutput output)
        {
            IndentLevel++;
            Builder.Append("\nRETURNING ");
            selectColumnIndex = 0;
            IndentLevel--;
            output.SelectItems?.ForEach(item => item.CallAccept(this));

            QueryBase(output);
        }

        /// <summary>
        /// Writes nextval('name'). The sequence name node is visited between the quotes, so the
        /// sequence name is passed to nextval as a string literal.
        /// </summary>
        public override void SequenceNextValue(SqlSequenceNextValue sequenceNextValue)
        {
            Builder.Append(" nextval('");
            sequenceNextValue.Name?.CallAccept(this);
            Builder.Append("') ");
        }

        /// <summary>
        /// Handles three data types itself and sends everything else, including every null value,
        /// to the base class. Booleans become True or False, and dates are wrapped in TO_TIMESTAMP
        /// with a microsecond format. A vector is written as a quoted bracket list that uses the
        /// invariant culture and at most six decimals, so {1.5f, 0.1234567f} becomes
        /// '[1.5,0.123457]'.
        /// </summary>
        public override void Constant(SqlConstant constant)
        {
            if (constant.Value != null && constant.DataType == DataType.Boolean)
            {
                Builder.Append(ValueConverter.ConvertBoolean(constant.Value) ? "True" : "False" );
                return;
            }

            if (constant.Value != null && constant.DataType == DataType.Date)
            {
                var dateString = Provider.GetDateTimeString(Convert.ToDateTime(constant.Value));
                dateString = $"TO_TIMESTAMP ({dateString},'YYYY-MM-DD hh24:mi:ss.us')";
                Builder.Append(dateString);
                return;
            }

            if (constant.Value != null && constant.DataType == DataType.Vector)
            {
                // The value is cast directly to float[], so a Vector constant must hold a float
                // array or the cast throws.
                var floatArray = (float[])constant.Value;

                var vectorString =
                    $"[{string.Join(",", floatArray.Select(f => f.ToString("0.######", CultureInfo.InvariantCulture)))}]";

                Builder.Append($"'{vectorString}'");
                return;
            }

            base.Constant(constant);
        }

        /// <summary>
        /// Returns CLUSTER as the clustered keyword.
        /// </summary>
        protected override string GetClusteredKeyword()
        {
            return "CLUSTER";
        }

        /// <summary>
        /// Wraps a non-blank alias in double quotes, so t becomes "t". A null or whitespace alias
        /// gives an empty string, and nothing is written.
        /// </summary>
        protected override string GetAlias(string alias)
        {
            return !string.IsNullOrWhiteSpace(alias) ? $"\"{alias}\"" : string.Empty;
        }

        /// <summary>
        /// Primary-key and unique-constraint indexes are removed with DropConstraint, because
        /// PostgreSQL does not let DROP INDEX remove an index that backs a constraint. Any other
        /// index is dropped by its quoted name, with the quoted schema in front when the table has
        /// one.
        /// </summary>
        public override void DropIndex(SqlDropIndex index)
        {
            if (index.IsPkIndex || index.IsUniqueConstraint)
            {
                DropConstraint(index.IndexName.Name, index.TableName);
                return;
            }

            Builder.Append(" DROP INDEX IF EXISTS ");
            Builder.Append(!string.IsNullOrEmpty(index.TableName?.Schema)
                ? $@"""{index.TableName?.Schema}""." + $@"""{index.IndexName}"""
                : $@"""{index.IndexName}""");
            Builder.Append(";");
            Builder.Append(NewLine);
        }

        /// <summary>
        /// Writes a temporary table. If the table has column definitions, it gets a parenthesised
        /// column list. If not, it is created AS the result of its query.
        /// </summary>
        public override void CreateTable(SqlCreateTemporaryTable create)
        {
            Builder.Append(GetCreateKeyword(create));
            Builder.Append("TEMPORARY TABLE ");
            Builder.Append(Provider.BuildTableName(create.Schema, create.Name));

            if (create.Columns.Count > 0)
            {
                AppendNewLine();
                Builder.Append('(');
                CreateColumns(create);
                Builder.Append(')');
            }
            else
            {
                Builder.Append(" AS ");
                create.Query?.CallAccept(this);
            }

            AppendNewLine();
        }

        /// <summary>
        /// With DropIfExists set, a matching SqlDropIndex is visited first. IsPrimaryKeyConstraint
        /// is copied into IsPkIndex there, so primary-key indexes take the DROP CONSTRAINT path.
        /// The statement order is then CREATE, the attributes, INDEX name ON table, the column
        /// list, and finally the extras. The extras close the statement and may add more
        /// statements.
        /// </summary>
        public override void CreateIndex(SqlCreateIndex index)
        {
            if (index.DropIfExists)
            {
                var drop = new SqlDropIndex
                {
                    IndexName = index.IndexName,
                    TableName = index.TableName,
                    IsUniqueConstraint = index.IsUniqueConstraint,
                    IsPrimaryConstraint = index.IsPrimaryConstraint,
                    IsPkIndex = index.IsPrimaryKeyConstraint,
                };

                DropIndex(drop);
            }

            Builder.Append(GetCreateKeyword(index));

            AppendIndexAttributes(index);

            Builder.Append("INDEX ");

            index.IndexName?.CallAccept(this);
            Builder.Append(NewLine);
            Builder.Append(" ON ");

            index.TableName?.CallAccept(this);
            Builder.Append(NewLine);

            AppendIndexColumns(index);
            Builder.Append(NewLine);

            AppendCreateIndexExtras(index);
        }

        /// <summary>
        /// Left empty so no clustered keyword goes inside CREATE INDEX. Clustering is written as a
        /// separate CLUSTER statement in AppendCreateIndexExtras.
        /// </summary>
        protected override void AppendClusteredKeyword(SqlCreateIndex index)
        {
            
        }

        /// <summary>
        /// Writes the key column list and then an optional INCLUDE list. With no key columns it
        /// returns at once, so the INCLUDE columns are skipped too. DESC is never written for
        /// unique-constraint indexes. For example, columns a and b with b descending, plus include
        /// column c, give (a, b DESC ) followed by INCLUDE (c) on a new line, with each name built
        /// by the provider.
        /// </summary>
        protected override void AppendIndexColumns(SqlCreateIndexBase index)
        {
            if (index.Columns.Count < 1)
            {
                return;
            }

            Builder.Append("(");

            for (var i = 0; i < index.Columns.Count; i++)
            {
                var column = index.Columns[i];
                if (i != 0)
                {
                    Builder.Append(", ");
                }

                Builder.Append(Provider.BuildColumnName(column.Name));

                if (column.IsDescending && !index.IsUniqueConstraint)
                {
                    Builder.Append(" DESC ");
                }
            }

            Builder.Append(")");

            // Only a full SqlCreateIndex carries IncludeColumns. The first included column opens
            // the INCLUDE list and later ones are separated by commas. The list is closed only if
            // it was opened.
            if (index is SqlCreateIndex index1)
            {
                for (var i = 0; i < index1.IncludeColumns.Count; i++)
                {
                    var included = index1.IncludeColumns[i];
                    if (i != 0)
                    {
                        Builder.Append(",");
                    }
                    else
                    {
                        Builder.Append(NewLine);
                        Builder.Append("INCLUDE (");
                    }

                    Builder.Append(OpenEscape());
                    Builder.Append(included);
                    Builder.Append(CloseEscape());
                }

                if (index1.IncludeColumns.Count > 0)
                {
                    Builder.Append(")");
                }
            }
        }

        /// <summary>
        /// For the timestamp and time types, the Length is placed between the base name and the
        /// time-zone words. For example, timestamp with time zone and Length 3 give TIMESTAMP (3)
        /// WITH TIME ZONE. The match ignores case. Every other type goes to the base class. A
        /// trailing space is always appended.
        /// </summary>
        public override void CreateColumnType(SqlCreateColumnType columnType)
        {
            // The length text is built before the switch and used by every case, so these types
            // always get a parenthesised length, even when Length is empty.
            var length = $" ({columnType.Length})";
            switch (columnType.TypeName.ToUpperInvariant())
            {
                case "TIMESTAMP":
                    Builder.Append($"TIMESTAMP{length}");
                    break;

                case "TIMESTAMP WITH TIME ZONE":
                    Builder.Append($"TIMESTAMP{length} WITH TIME ZONE");
                    break;

                case "TIMESTAMP WITHOUT TIME ZONE":
                    Builder.Append($"TIMESTAMP{length} WITHOUT TIME ZONE");
                    break;

                case "TIME":
                    Builder.Append($"TIME{length}");
                    break;
                
                case "TIME WITH TIME ZONE":
                    Builder.Append($"TIME{length} WITH TIME ZONE");
                    break;
                
                case "TIME WITHOUT TIME ZONE":
                    Builder.Append($"TIME{length} WITHOUT TIME ZONE");
                    break;

                default:
                    base.CreateColumnType(columnType);
                    break;
            }

            Builder.Append(" ");
        }

        /// <summary>
        /// Writes each index attribute followed by a space and skips CLUSTERED.
        /// </summary>
        protected override void AppendIndexAttributes(SqlCreateIndex index)
        {
            foreach (var attribute in index.Attributes)
            {
                if(attribute == "CLUSTERED") //We don't have this keyword. Instead, we apply the cluster with a separate CLUSTER statement
                    continue;
                Builder.Append(attribute + " ");
            }
        }

        /// <summary>
        /// Passes the base class a new item made from the same expression with false as the second
        /// argument and no alias. It then writes the original alias itself, as AS plus the
        /// provider-built column name.
        /// </summary>
        public override void SelectItemExpression(SqlSelectItemExpression expression)
        {
            base.SelectItemExpression(new SqlSelectItemExpression(expression.Expression,false));

            if (expression.Alias != null)
            {
                Builder.Append(" AS " + Provider.BuildColumnName(expression.Alias));
            }
        }
        
        /// <summary>
        /// Ends the CREATE INDEX with a semicolon. A clustered index then gets CLUSTER table USING
        /// "index". A primary-key or unique index is then attached to its table as a constraint
        /// with ADD ... USING INDEX, and PRIMARY KEY wins when both flags are set.
        /// </summary>
        protected override void AppendCreateIndexExtras(SqlCreateIndex index)
        {
            Builder.Append(";");
            Builder.Append(NewLine);
            if (index.IsClustered)
            {
                Builder.Append($"CLUSTER {Provider.BuildTableName(index.TableName.Schema, index.TableName.Name)} USING \"{index.IndexName.Name}\";");
                Builder.Append(NewLine);
            }

            if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
            {
                var constraintType = index.IsPrimaryKeyConstraint ? "PRIMARY KEY" : "UNIQUE";
                Builder.Append("ALTER TABLE ");
                index.TableName?.CallAccept(this);
                Builder.Append($" ADD {constraintType} USING INDEX \"{index.IndexName.Name}\"");
                Builder.Append(NewLine);
            }
        }

        /// <summary>
        /// Maps Similar to IS NOT DISTINCT FROM. That comparison treats two NULLs as equal, which
        /// plain = does not. All other operators use their standard text.
        /// </summary>
        protected override string GetBinaryOperatorTextWithSpaces(SqlBinaryOperator binaryOperator)
        {
            if (binaryOperator.Operator == SqlBinaryOperatorType.Similar)
            {
                return " IS NOT DISTINCT FROM ";
            }

            return binaryOperator.Operator.GetSqlTextWithSpaces();
        }

        /// <summary>
        /// Set when Update wraps an update in a WITH block. That block holds the same SqlUpdate, so
        /// visiting it calls Update again, and the flag sends that inner call to UpdateImp instead
        /// of wrapping it once more. Only Update assigns this private field, and only to true, so
        /// any later update on this instance is written directly.
        /// </summary>
        private bool _isUpdateModifiedWithCte = false;

        /// <summary>
        /// An update whose output names a target table is turned into WITH updated AS (UPDATE ...
        /// RETURNING items) INSERT INTO table (columns) SELECT items FROM updated. For example,
        /// output items Id and an expression aliased Total give an insert column list of Id, Total.
        /// </summary>
        public override void Update(SqlUpdate update)
        {
            if (update.Output?.Table is not null && !_isUpdateModifiedWithCte)
            {
                var withCte = new SqlWithCte();
                var updateCte = new CteExpression { Alias = "updated", Query = update };
                withCte.Expressions.Add(updateCte);

                var output = update.Output;
                var selectQuery = new SqlQuery("updated");
                selectQuery.Select.SelectItems.AddRange(output.SelectItems);

                // The insert column list comes from the output items: plain columns by name, and
                // expressions by alias. It must match the order of the select items added above,
                // so the items are taken in their original order.
                var outputColumns = output.SelectItems
                    .Where(item => item is SqlSelectItemColumn or SqlSelectItemExpression)
                    .Select(item => item is SqlSelectItemColumn selectColumn
                        ? new SqlColumnValue(selectColumn.Column.Name)
                        : new SqlColumnValue(((SqlSelectItemExpression)item).Alias)).ToList();

                // Only column and expression items become insert columns, while every output item
                // goes into the SELECT. The two lists line up only when the output holds no other
                // item kinds.
                var insert = new SqlInsert()
                {
                    Table = output.Table,
                    ColumnValues = outputColumns,
                    Query = selectQuery,
                };

                withCte.Statements.Add(insert);
                _isUpdateModifiedWithCte = true;

                //Call update with modified to use SqlWithCte accept instead
                withCte.CallAccept(this);
                return;
            }

            UpdateImp(update);
        }


        /// <summary>
        /// Writes the update clauses in a fixed order: table, then SET or the values form, FROM,
        /// joins, WHERE, ORDER BY, and last the output. The output comes out as the RETURNING
        /// clause, which is what the rewritten WITH block reads from.
        /// </summary>
        private void UpdateImp(SqlUpdate update)
        {

            BuildUpdateTable(update);
            Builder.Append(NewLine);

            if (update.ValuesQuery is not null)
            {
                BuildUpdateWithValuesQuery(update);
            }
            else
            {
                BuildStandardUpdate(update);
            }

            update.From?.CallAccept(this);
            update.Joins?.CallAccept(this);
            update.Where?.CallAccept(this);
            update.OrderBy?.CallAccept(this);
            update.Output?.CallAccept(this);
        }

        /// <summary>
        /// Topn, if present, is visited right after DELETE. The target table is followed by its
        /// alias, and then by the FROM, USING, joins, WHERE, LIMIT and RETURNING parts, each only
        /// when present.
        /// </summary>
        public override void Delete(SqlDelete delete)
        {
            Builder.Append("DELETE ");

            delete.Topn?.CallAccept(this);
            Builder.Append(NewLine);
            if (delete.From == null)
            {
                Builder.Append("FROM ");
            }

            delete.Table?.CallAccept(this);

            if (delete.Table != null && !string.IsNullOrWhiteSpace(delete.Alias))
            {
                // A non-blank alias is written after the target table. The FROM keyword above is
                // added only when no From node will write it.
                Builder.Append(" " + delete.Alias);
            }

            delete.From?.CallAccept(this);
            delete.Using?.CallAccept(this);
            delete.Joins?.CallAccept(this);
            delete.Where?.CallAccept(this);
            delete.Limit?.CallAccept(this);
            delete.Output?.CallAccept(this);
        }

        /// <summary>
        /// The action of the first column decides the action for every column in the node. With an
        /// empty column list, FirstOrDefault gives the enum's default value.
        /// </summary>
        public override void AlterTable(SqlAlterTable sqlAlterTable)
        {
            var action = sqlAlterTable.Columns.Select(s => s.AlterAction).FirstOrDefault();
            var table = sqlAlterTable.Table;
            var tableName = Provider.BuildTableName(table.Schema, table.Name);
            var alter = $"ALTER TABLE {tableName} ";
            bool appendComma = false;

            switch (action)
            {
                // Add writes one ALTER TABLE statement with ADD COLUMN clauses separated by a line
                // break and a comma.
                case AlterTableItemAction.Add:
                    Builder.Append($"{alter}");

                    foreach (var column in sqlAlterTable.Columns)
                    {

                        if (appendComma)
                        {
                            Builder.Append(NewLine);
                            Builder.Append(", ");
                        }

                        Builder.Append(" ADD COLUMN ");
                        CreateColumn(column.Create);
                        appendComma = true;
                    }

                    break;
                // Modify writes one ALTER TABLE statement per column, separated by semicolons. An
                // ordinary column gets TYPE, SET or DROP NOT NULL, and SET DEFAULT or DROP DEFAULT
                // clauses, with AppendAlterColumn adding the comma before each clause after the
                // first. An identity column is instead dropped and added again through
                // CreateColumn.
                case AlterTableItemAction.Modify:

                    foreach (var column in sqlAlterTable.Columns)
                    {
                        if (appendComma)
                        {
                            Builder.Append(";");
                            Builder.Append(NewLine);
                        }

                        Builder.Append($"{alter}");
                        if (!column.Create.IsIdentity)
                        {
                            AppendAlterColumn(column, false);
                            Builder.Append(" TYPE ");
                            column.Create.ColumnType?.CallAccept(this);

                            AppendAlterColumn(column, true);
                            Builder.Append(column.Create.IsNotNull ? " SET NOT NULL " : " DROP NOT NULL ");

                            if (!string.IsNullOrEmpty(column.Create.DBDefaultValue))
                            {
                                AppendAlterColumn(column, true);
                                Builder.Append(" SET");
                                SetDefault(column.Create);
                            }
                            else
                            {
                                AppendAlterColumn(column, true);
                                Builder.Append(" DROP DEFAULT ");
                            }
                        }
                        else
                        {
                            Builder.Append($" DROP COLUMN \"{column.Create.Name}\"");
                            Builder.Append(", ADD COLUMN ");
                            CreateColumn(column.Create);
                        }

                        appendComma = true;
                    }

                    break;
                case AlterTableItemAction.Drop:
                    // If any column has a default constraint name, each non-empty constraint name
                    // is dropped with its own DROP CONSTRAINT.
                    if (sqlAlterTable.Columns.Any(o =>
                            !string.IsNullOrEmpty(o.Create.DefaultConstraintName)))
                    {
                        Builder.Append($"{alter} DROP CONSTRAINT ");
                        Builder.Append(string.Join(", DROP CONSTRAINT ",
                            sqlAlterTable.Columns.Where(o => !string.IsNullOrEmpty(o.Create.DefaultConstraintName))
                                .Select(o => $"\"{o.Create.DefaultConstraintName}\"")));
                        Builder.Append(";");
                        Builder.Append(NewLine);
                    }

                    // All listed columns are dropped in one ALTER TABLE with comma-separated DROP
                    // COLUMN clauses, after any default constraints have been dropped.
                    Builder.Append($"{alter}  DROP COLUMN ");
                    Builder.Append(string.Join(", DROP COLUMN ",
                        sqlAlterTable.Columns.Select(o => $"\"{o.Create.Name}\"")));
                    break;
                // Rename writes one ALTER TABLE ... RENAME COLUMN per column, from PreviousName to
                // Name, each on its own line.
                case AlterTableItemAction.Rename:
                    foreach (var column in sqlAlterTable.Columns)
                    {
                        Builder.Append($"{alter} RENAME COLUMN {Provider.BuildColumnName(column.Create.PreviousName)} TO {Provider.BuildColumnName(column.Create.Name)}");
                        Builder.Append(NewLine);
                    }
                    break;
            }

            Builder.Append(NewLine);
        }

        /// <summary>
        /// Starts a new line and writes ALTER COLUMN with the provider-built column name. The
        /// appendComma argument puts a comma first, so the clauses for one column stay in a single
        /// statement.
        /// </summary>
        private void AppendAlterColumn(SqlAlterTableColumn column, bool appendComma)
        {
            var commaSymbol = appendComma ? "," : string.Empty;
            Builder.Append(NewLine);
            Builder.Append($"{commaSymbol} ALTER COLUMN ");
            Builder.Append(Provider.BuildColumnName(column.Create.Name));
        }

        /// <summary>
        /// Lower-cases the system column name before the provider builds it.
        /// </summary>
        public override void SystemColumn(SqlSystemColumn column)
        {
            Builder.Append(Provider.BuildColumnName(column.Name.ToLower()));
        }

        /// <summary>
        /// Builds the full four-part name first and then lower-cases the whole result, including
        /// the server, database and schema parts.
        /// </summary>
        public override void SystemTable(SqlSystemTable table)
        {
            Builder.Append(Provider.BuildTableName(table.Server, table.Database, table.Schema, table.Name).ToLower());
        }

        /// <summary>
        /// An identity column gets SERIAL, or BIGSERIAL when TypeName is exactly BIGINT, in place
        /// of its declared type. The comparison is case-sensitive. Non-identity columns visit their
        /// type node. Every column then gets NULL or NOT NULL.
        /// </summary>
        protected override void AddColumn(SqlCreateColumn column)
        {
            var columnType = string.Empty;
            if (column.IsIdentity)
            {
                columnType = column.ColumnType.TypeName == "BIGINT" ? "BIGSERIAL " : "SERIAL ";
            }

            Builder.Append(NewLine);
            Builder.Append($"{Provider.BuildColumnName(column.Name)} {columnType}");

            if (!column.IsIdentity)
            {
                column.ColumnType?.CallAccept(this);
            }

            Builder.Append(column.IsNotNull ? " NOT NULL " : " NULL ");
        }

        /// <summary>
        /// Left empty, because identity is already expressed by the SERIAL or BIGSERIAL type
        /// written in AddColumn.
        /// </summary>
        protected override void AddIdentity(SqlCreateColumn column)
        {
        }

        /// <summary>
        /// Writes a default only for non-identity columns that have a database default value, since
        /// serial types supply their own default.
        /// </summary>
        protected override void AddDefault(SqlCreateColumn column)
        {
            if (!string.IsNullOrEmpty(column.DBDefaultValue) && !column.IsIdentity)
            {
                SetDefault(column);
            }
        }

        /// <summary>
        /// A CTE reference is written by name alone, without a schema, followed by its alias and
        /// any table hints.
        /// </summary>
        public override void Table(SqlTableForCte table)
        {
            Builder.Append(Provider.BuildTableName(table.Name));
            AppendAlias(table);
            ApplyTableHints(table);
        }

        /// <summary>
        /// Copies the expressions and statements into a new node with Recursive set, so the node
        /// passed in is left unchanged. PostgreSQL accepts WITH RECURSIVE even when no expression
        /// refers to itself.
        /// </summary>
        public override void WithCte(SqlWithCte sqlWithCte)
        {
            var sqlWithCte1 = new SqlWithCte() { Recursive = true };

            sqlWithCte1.Expressions.AddRange(sqlWithCte.Expressions);
            sqlWithCte1.Statements.AddRange(sqlWithCte.Statements);

            base.WithCte(sqlWithCte1);
        }

        /// <summary>
        /// First drops any constraint called fk.Name, then adds the constraint under
        /// fk.ConstraintName. Foreign and referenced columns are written from the same Columns list
        /// in the same order, so the two lists always pair up one to one.
        /// </summary>
        public override void CreateForeignKey(SqlCreateForeignKey fk)
        {
            DropConstraint(fk.Name, fk.Table);
            Builder.Append("ALTER TABLE ");
            fk.Table?.CallAccept(this);
            Builder.Append(" ADD CONSTRAINT ");
            Builder.Append(Provider.BuildTableName(fk.ConstraintName));
            Builder.Append(" FOREIGN KEY (");

            for (var i = 0; i < fk.Columns.Count; i++)
            {
                SqlForeignKeyColumn fkColumn = fk.Columns[i];

                if (i != 0)
                {
                    Builder.Append(", ");
                }

                Builder.Append(Provider.BuildColumnName(fkColumn.ForeignColumn));
            }

            Builder.Append(")");
            Builder.Append(NewLine);
            Builder.Append("REFERENCES ");
            fk.References?.CallAccept(this);
            Builder.Append("(");

            for (var i = 0; i < fk.Columns.Count; i++)
            {
                SqlForeignKeyColumn fkColumn = fk.Columns[i];

                if (i != 0)
                {
                    Builder.Append(", ");
                }

                Builder.Append(Provider.BuildColumnName(fkColumn.PrimaryColumn));
            }

            Builder.Append(")");
            Builder.Append(NewLine);
        }

        /// <summary>
        /// Writes a complete ALTER TABLE ... DROP CONSTRAINT IF EXISTS statement ending with a
        /// semicolon. A missing constraint therefore causes no error. A null table leaves the table
        /// part empty.
        /// </summary>
        protected virtual void DropConstraint(string name, SqlObject table)
        {
            Builder.Append("ALTER TABLE ");
            table?.CallAccept(this);
            Builder.Append(" DROP CONSTRAINT IF EXISTS ");
            Builder.Append($"{Provider.BuildTableName(name)};");
            Builder.Append(NewLine);
        }

        /// <summary>
        /// Unlike DropConstraint, the constraint name here is visited as a node, and no semicolon
        /// is appended.
        /// </summary>
        public override void DropForeignKey(SqlDropForeignKey fk)
        {
            Builder.Append("ALTER TABLE ");
            fk.Table?.CallAccept(this);
            Builder.Append(" DROP CONSTRAINT IF EXISTS ");
            fk.Name?.CallAccept(this);
            Builder.Append(NewLine);
        }

        /// <summary>
        /// Adds the primary-key constraint inside the CREATE TABLE column list, which is why it
        /// starts with a comma. The name is PK_schema_table, with a tmp_ prefix removed
        /// case-insensitively. For example, schema sales and table TMP_Orders give PK_sales_Orders,
        /// while a table named exactly tmp_ keeps its name. Key columns are listed in declaration
        /// order.
        /// </summary>
        protected override void GeneratePrimaryKeyIndex(SqlCreateTable create)
        {
            var primaryKeyColumns = create.Columns.Where(o => o.IsPrimaryKey).ToList();

            if (primaryKeyColumns.Any())
            {
                var index = 0;
                var tableName = create.Name.StartsWith("tmp_", JaldaLinContext.Comparers.CaseInsensitiveStringComparison) && create.Name.Length > 4 ? create.Name.Substring(4, create.Name.Length - 4) : create.Name;
                Builder.Append(", ");
                Builder.Append(NewLine);
                Builder.Append($"CONSTRAINT {OpenEscape()}PK_{create.Schema}_{tableName}{CloseEscape()} PRIMARY KEY (");
                foreach (var primaryKeyColumn in primaryKeyColumns)
                {
                    if (index != 0)
                    {
                        Builder.Append(", ");
                    }

                    Builder.Append(Provider.BuildColumnName(primaryKeyColumn.Name));
                    index++;
                }

                Builder.Append(")");
            }
        }

        /// <summary>
        /// IF EXISTS lets the drop succeed even when the table is absent.
        /// </summary>
        public override void DropTable(SqlDropTable table)
        {
            Builder.Append(" DROP TABLE IF EXISTS ");
            table.Name?.CallAccept(this);
            Builder.Append(NewLine);
        }

        /// <summary>
        /// Without a query, values are written unless this is a merge insert, whose values come
        /// from elsewhere. With a query, the query follows the column list. ON CONFLICT comes after
        /// the values or query, and RETURNING comes last.
        /// </summary>
        public override void Insert(SqlInsert insert)
        {
            AppendInsertInto(insert);

            if (insert.Query == null)
            {
                if (!insert.IsMergeInsert)
                {
                    AddInsertValues(insert);
                }
            }
            else
            {
                AppendNewLine();
                insert.Query.CallAccept(this);
            }

            if (insert.OnConflict != null)
            {
                OnConflict(insert.OnConflict);
            }

            insert.Output?.CallAccept(this);
        }

        /// <summary>
        /// Writes INSERT INTO, adding TEMP when IsTemp is set, and then the column list. A column
        /// is left out only when its Value is null and the insert is neither a merge insert nor
        /// query-based. A line break follows the comma before the 6th, 11th and every later fifth
        /// column. The parentheses depend on the unfiltered count, so they appear whenever
        /// ColumnValues is not empty.
        /// </summary>
        private void AppendInsertInto(SqlInsert insert)
        {
            Builder.Append("INSERT ");

            if (insert.Table != null)
            {
                Builder.Append("INTO ");
                if (insert.IsTemp)
                {
                    Builder.Append("TEMP ");
                }

                insert.Table.CallAccept(this);
            }

            AppendNewLine();

            if (insert.ColumnValues.Count > 0)
            {
                Builder.Append("(");
                IndentLevel++;
            }

            AppendNewLine();
            var index = 0;
            foreach (SqlColumnValue columnValue in
                     insert.ColumnValues.Where(nv => nv.Value is not null || insert.IsMergeInsert || insert.Query is not null)
                    )
            {
                if (index != 0)
                {
                    Builder.Append(",");
                    if (index % 5 == 0)
                    {
                        AppendNewLine();
                    }
                }

                index++;

                Builder.Append(GetColumnName(columnValue.Column));
            }

            AppendNewLine();
            if (insert.ColumnValues.Count > 0)
            {
                IndentLevel--;
                Builder.Append(")");
            }
        }

        /// <summary>
        /// Turns a merge into two statements. An UPDATE ... FROM source writes matching rows, but
        /// only when an update action with columns exists, and it ends with a semicolon. An INSERT
        /// ... SELECT then adds source rows that have no match in the target. Only the first update
        /// and first insert among all when-matched actions are used, and a merge without an insert
        /// throws CPException.
        /// </summary>
        public override void Merge(SqlMergeWithSourceTable merge)
        {
            var target = merge.WhenMatchedActions.SelectMany(whenMatched => whenMatched.ActionDml).ToList();
            var update = target.FirstOrDefault(action => action is SqlUpdate) as SqlUpdate;
            var insert = target.FirstOrDefault(action => action is SqlInsert) as SqlInsert;

            if (insert == null)
            {
                throw new CPException("Merge statement must have insert action");
            }

            var conditionsList = new List<string>();
            // Only keys whose left and right sides are both plain columns become conditions. The
            // left side is read from target and the right from source, and the conditions are
            // joined with AND. For example, keys Id and Code give target.Id = source.Id AND
            // target.Code = source.Code, with names built by the provider.
            foreach (var key in merge.MergeKeys)
            {
                if (key?.Left != null && key?.Right != null)
                {
                    var leftSqlText = new StringBuilder();
                    var rightSqlText = new StringBuilder();

                    if (key.Left is SqlColumn leftColumn)
                    {
                        leftSqlText.Append("target.");
                        leftSqlText.Append(Provider.BuildColumnName(leftColumn.Name));
                    }

                    if (key.Right is SqlColumn rightColumn)
                    {
                        rightSqlText.Append("source.");
                        rightSqlText.Append(Provider.BuildColumnName(rightColumn.Name));
                    }

                    if (leftSqlText.Length > 0 && rightSqlText.Length > 0)
                    {
                        conditionsList.Add($"{leftSqlText} = {rightSqlText}");
                    }
                }
            }

            var conditions = string.Join(" AND ", conditionsList);

            if (update != null && update.ColumnValues.Count > 0)
            {
                Builder.Append("UPDATE ");
                merge.TargetTable?.CallAccept(this);
                Builder.Append(" AS target");
                Builder.Append(NewLine);
                Builder.Append("SET ");
                var index = 0;
                // Each updated column is assigned from the source column of the same name. The
                // column's own Value is not used here.
                foreach (var item in update.ColumnValues)
                {
                    if (index != 0)
                    {
                        Builder.Append(", ");
                    }

                    item.Column?.CallAccept(this);
                    Builder.Append(" = source.");
                    if (item.Column is SqlColumn c)
                        Builder.Append(Provider.BuildColumnName(c.Name));
                    index++;
                }

                Builder.Append(NewLine);
                Builder.Append("FROM ");
                merge.SourceTable?.CallAccept(this);
                Builder.Append(" AS source");
                Builder.Append(NewLine);
                Builder.Append("WHERE ");
                Builder.Append(conditions);
                Builder.Append(";");
                Builder.Append(NewLine);
            }

            // Points the insert action at the merge target, so the node passed in is changed.
            insert.Table = merge.TargetTable;
            Builder.Append("INSERT INTO ");
            merge.TargetTable?.CallAccept(this);
            Builder.Append(" (");

            // The column list and the SELECT list both walk the columns with a non-null Value in
            // the same order, so each selected value lands in its matching column. Source columns
            // get a source. prefix, and any other value is visited as an expression.
            var index1 = 0;
            foreach (var columnValue in insert.ColumnValues.Where(nv => nv.Value != null))
            {
                if (index1 != 0)
                {
                    Builder.Append(", ");
                }

                columnValue.Column?.CallAccept(this);
                index1++;
            }

            Builder.Append(")");
            Builder.Append(NewLine);
            Builder.Append("SELECT ");

            index1 = 0;
            foreach (var columnValue in insert.ColumnValues.Where(nv => nv.Value != null))
            {
                if (index1 != 0)
                {
                    Builder.Append(", ");
                }

                if (columnValue.Value is SqlColumn sourceColumn)
                {
                    Builder.Append("source.");
                    Builder.Append(Provider.BuildColumnName(sourceColumn.Name));
                }
                else
                {
                    columnValue.Value?.CallAccept(this);
                }

                index1++;
            }

            Builder.Append(NewLine);
            Builder.Append("FROM ");
            merge.SourceTable?.CallAccept(this);
            Builder.Append(" AS source");
            Builder.Append(NewLine);
            Builder.Append("WHERE NOT EXISTS (");
            Builder.Append(NewLine);
            Builder.Append("    SELECT 1 FROM ");
            merge.TargetTable?.CallAccept(this);
            Builder.Append(" AS target");
            Builder.Append(NewLine);
            Builder.Append("    WHERE ");
            Builder.Append(conditions);
            Builder.Append(NewLine);
            Builder.Append(")");
        }

        /// <summary>
        /// Builds a full-text match of the indexed column against to_tsquery, and writes nothing
        /// when there is no indexed column.
        /// </summary>
        public override void Search(SqlFullTextSearch search)
        {
            var targetColumn = search.IndexedSqlColumn;
            if (targetColumn == null) return;

            var columnName = Provider.BuildColumnName(targetColumn.TableAlias, targetColumn.Name);

            bool isFirst = true;
            // Tokens are OR-ed prefix matches, each written as a quoted lexeme. For example, "ab*
            // cd" becomes to_tsquery('''ab'':* | ''cd'':*'). Empty or blank tokens from repeated
            // spaces are skipped.
            var searchTokens = search.SearchString
                                     .Split(' ')
                                     .Where(token => !String.IsNullOrEmpty(token.Trim()));

            Builder.Append($"{columnName} @@ ");
            Builder.Append($" to_tsquery('");
            foreach (var token in searchTokens)
            {
                if (!isFirst)
                    Builder.Append(" | ");

                // remove the * since it will fail to parse if there are multiple occurrences
                var modifiedToken = ("'" + token.Replace("*", string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'").Replace("'", "''");
                Builder.Append($"{modifiedToken}:*"); // must be appended after the string for partial word match
                isFirst = false;
            }

            Builder.Append("')");
        }

        /// <summary>
        /// Both not-found kinds become NOT MATCHED, and every other kind becomes MATCHED.
        /// </summary>
        protected override string GetMatchedClause(SqlWhenMatched whenMatched)
        {
            return
                whenMatched.FoundType switch
                {
                    FoundType.NotFoundInTarget or FoundType.NotFoundInSource => "NOT MATCHED",
                    _ => "MATCHED"
                };
        }
        
        /// <summary>
        /// Writes ON CONFLICT with the conflict columns. DoNothing adds DO NOTHING. DoUpdate sets
        /// each listed column to EXCLUDED.column, which is the value from the row that failed to
        /// insert. Any other action writes only the conflict target.
        /// </summary>
        public override void OnConflict(SqlOnConflict onConflict)
        {
            Builder.Append(NewLine);
            Builder.Append("ON CONFLICT (");
            
            for (var i = 0; i < onConflict.ConflictColumns.Count; i++)
            {
                if (i > 0)
                {
                    Builder.Append(", ");
                }
                Builder.Append(Provider.BuildColumnName(onConflict.ConflictColumns[i]));
            }
            Builder.Append(")");
            
            if (onConflict.Action == SqlConflictAction.DoNothing)
            {
                Builder.Append(" DO NOTHING");
            }
            else if (onConflict.Action == SqlConflictAction.DoUpdate)
            {
                Builder.Append(" DO UPDATE SET ");
                // Each update entry's column node is visited twice, once on each side of the
                // assignment. The entry's own value is not used.
                for (int i = 0; i < onConflict.UpdateValues.Count; i++)
                {
                    if (i > 0)
                    {
                        Builder.Append(", ");
                    }
                    var nv = onConflict.UpdateValues[i];
                    nv.Column.CallAccept(this);
                    Builder.Append(" = EXCLUDED.");
                    nv.Column.CallAccept(this);
                }
            }
        }
    }
}
