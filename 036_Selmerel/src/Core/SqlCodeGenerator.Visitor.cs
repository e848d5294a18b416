/*
 * Turns a SQL syntax tree into SQL text. Each override takes one node, appends its text to the
 * shared Builder, and visits its children through CallAccept or Accept, so a statement comes out
 * depth-first and left to right. Layout comes from IndentLevel and AppendNewLine, which nested
 * parts raise and lower in pairs. Comma placement in select and OUTPUT lists depends on the
 * selectColumnIndex counter, which Select and Output reset. Identifier quoting, literal formatting
 * and whole scripts come from Provider, and protected virtual hooks let dialect subclasses change
 * single pieces. A few visits change the tree they walk: boolean operands and UPDATE's FROM.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Selmerel.Localization;

namespace Selmerel.Core
{
    public abstract partial class SqlCodeGenerator
    {
        /// <summary>
        /// Emits the clauses shared by queries and OUTPUT in a fixed order; HAVING is written before
        /// ORDER BY here, so the emitted order follows the standard clause
        /// order.
        /// </summary>
        public override void QueryBase(SqlQueryBase qbase)
        {
            // Each clause is optional: a null member is skipped by the null-conditional call, so a
            // query with none of them adds nothing here. Query calls this only after FROM and the
            // hierarchical and apply parts, so joins follow those directly.
            qbase.Joins?.CallAccept(this);
            qbase.Where?.CallAccept(this);
            qbase.GroupBy?.CallAccept(this);
            qbase.Having?.CallAccept(this);
            qbase.OrderBy?.CallAccept(this);
            qbase.OffsetFetch?.CallAccept(this);
            qbase.Limit?.CallAccept(this);
            // Union and Intersect come last, so the combined query follows the whole first query,
            // including its ORDER BY and paging clauses.
            qbase.Union?.CallAccept(this);
            qbase.Intersect?.CallAccept(this);
        }

        /// <summary>
        /// Writes the keyword, DISTINCT, TOP, the select list, INTO, FROM, START WITH, CONNECT BY,
        /// the apply parts, the shared clauses through QueryBase, and then row locking, in that
        /// order. For example, Distinct on and Topn 5 give "SELECT DISTINCT TOP (5) " followed by
        /// the columns.
        /// </summary>
        public override void Query(SqlQuery query)
        {
            AppendNewLine();
            Builder.Append("SELECT ");
            // Distinct is visited here and not inside Select, so DISTINCT sits right after SELECT
            // and before TOP.
            query.Select?.Distinct?.CallAccept(this);
            query.Topn?.CallAccept(this);
            query.Select?.CallAccept(this);
            query.Into?.CallAccept(this);
            query.From?.CallAccept(this);
            query.StartWith?.Accept(this);
            query.ConnectBy?.Accept(this);
            if (query.Apply != null)
                ArrayExtensionMethods.ForEach<SqlApply>(query.Apply, CallAccept);
            QueryBase(query);
            if (query.ForUpdate)
            {
                // The literal "\n" starts a line with no indentation and does not reset the
                // line-length tracking that AddPunctuation reads.
                Builder.Append("\nFOR UPDATE ");

                if (query.SkippedLocked)
                    Builder.Append("SKIP LOCKED ");
            }
        }

        public override void Select(SqlSelect select)
        {
            // The reset makes the first item write no leading comma. AddPunctuation raises the
            // counter once per item.
            selectColumnIndex = 0;
            select.SelectItems.ForEach(CallAccept);
        }

        public override void OffsetFetch(SqlOffsetFetch offsetFetch)
        {
            // A Fetch of 0 is treated as no fetch, and only the OFFSET part is written. For
            // example, Offset 10 with Fetch 20 gives "OFFSET 10 ROWS FETCH NEXT 20 ROWS ONLY".
            AppendNewLine();
            Builder.Append($"OFFSET {offsetFetch.Offset} ROWS ");
            if (offsetFetch.Fetch != 0)
                Builder.Append($"FETCH NEXT {offsetFetch.Fetch} ROWS ONLY");
        }
        public override void Distinct(SqlDistinct sqlDistinct)
        {
            // If not distinct, nothing is written. Distinct with no columns writes "DISTINCT ".
            // With columns a and b it writes "DISTINCT ON (a, b) ".
            if (!sqlDistinct.IsDistinct)
                return;
            Builder.Append("DISTINCT ");
            if (sqlDistinct.Columns.Count == 0)
                return;
            Builder.Append("ON (");
            for (int i = 0; i < sqlDistinct.Columns.Count; i++)
            {
                if (i != 0)
                    Builder.Append(", ");
                sqlDistinct.Columns[i].CallAccept(this);
            }
            Builder.Append(") ");
        }

        public override void Into(SqlInto sqlInto)
        {
            // INTO goes on its own line one level deeper. The level drops back before the trailing
            // newline, so FROM starts at the outer indentation.
            IndentLevel++;
            AppendNewLine();
            Builder.Append("INTO ");
            sqlInto.Table?.CallAccept(this);
            IndentLevel--;
            AppendNewLine();
        }

        public override void SelectItemColumn(SqlSelectItemColumn selectColumn)
        {
            // Called before each item, so separators appear only between items and never after the
            // last one.
            AddPunctuation();
            selectColumn.Column.CallAccept(this);
            selectColumn.SqlCollate?.CallAccept(this);
            if (!string.IsNullOrEmpty(selectColumn.Alias))
                Builder.Append(' ' + Provider.BuildColumnName(selectColumn.Alias));
        }

        public override void Column(SqlColumn column)
        {
            // A null, empty or whitespace-only table alias gives the bare column name. Otherwise
            // the provider builds the qualified name from alias and name.
            Builder.Append(string.IsNullOrWhiteSpace(column.TableAlias) ? Provider.BuildColumnName(column.Name) :
                Provider.BuildColumnName(column.TableAlias, column.Name));
        }

        /// <summary>
        /// For every item after the first, writes a comma and then either a newline or a space. It
        /// breaks the line when the item index is a multiple of 3 or the current line is already 45
        /// or more characters long. For example, five short items give "a, b, c,\nd, e": item 3
        /// starts a new line. Line length is counted from the last AppendNewLine.
        /// </summary>
        private void AddPunctuation()
        {
            if (selectColumnIndex != 0)
            {
                Builder.Append(',');
                if (selectColumnIndex % 3 == 0 || LineLength >= 45)
                {
                    AppendNewLine();
                }
                else
                {
                    Builder.Append(' ');
                }
            }
            selectColumnIndex++;
        }

        public override void SelectItemExpression(SqlSelectItemExpression expression)
        {
            AddPunctuation();
            expression.Expression?.CallAccept(this);
            if (!string.IsNullOrEmpty(expression.Alias))
                Builder.Append(" AS " + Provider.BuildColumnName(expression.Alias));
        }

        public override void Null(SqlNull Null)
        {
            Builder.Append("NULL");
        }

        public override void From(SqlFrom from)
        {
            // A FROM with no main table writes nothing, not even its additional tables or sample.
            if (from.Table == null)
                return;
            AppendNewLine();
            Builder.Append("FROM ");
            from.Table?.CallAccept(this);
            // Additional tables are comma-joined after the main table, which gives an old-style
            // FROM list.
            AcceptAdditionalTables(from.AdditionalTables);
            Builder.Append(" ");
            from.Sample?.CallAccept(this);
        }

        public override void Sample(SqlSample sample)
        {
            // AppendLine writes the environment newline with no indentation and does not reset
            // line-length tracking, unlike AppendNewLine.
            Builder.AppendLine();
            Builder.Append("TABLESAMPLE (");
            Builder.Append($"{sample.SampleValue} ");

            // Any sample type other than Percent writes ROWS. For example, a value of 10 with
            // Percent gives "TABLESAMPLE (10 PERCENT)".
            Builder.Append(sample.SampleType == SampleSizeType.Percent ? "PERCENT)" : "ROWS)");
        }

        public override void MultiQuery(SqlMultiQuery sqlMultiQuery)
        {
            // Statements are separated by a bare semicolon. No semicolon follows the last one.
            for (int i = 0; i < sqlMultiQuery.Queries.Count; i++)
            {
                if (i != 0) Builder.Append(';');
                sqlMultiQuery.Queries[i].CallAccept(this);
            }
        }

        /// <summary>
        /// Each table is preceded by ", ", so the caller must already have written the first table.
        /// </summary>
        protected void AcceptAdditionalTables(IEnumerable<SqlBase> additionalTables)
        {
            foreach (var table in additionalTables)
            {
                Builder.Append(", ");
                CallAccept(table);
            }
        }

        public override void Table(SqlTable table)
        {
            // The provider combines server, database, schema and name into one qualified
            // identifier.
            Builder.Append(Provider.BuildTableName(table.Server, table.Database, table.Schema, table.Name));
            AppendAlias(table);
            ApplyTableHints(table);
        }

        /// <summary>
        /// The alias goes through BuildTableName, so it is quoted like a table identifier. No AS
        /// keyword is written. Subclasses may override this.
        /// </summary>
        public virtual void AppendAlias(SqlTable table)
        {
            if (!string.IsNullOrEmpty(table.Alias))
            {
                Builder.Append(" ");
                Builder.Append(Provider.BuildTableName(table.Alias));
            }
        }

        /// <summary>
        /// Does nothing in the base generator. Dialects override it to add table hints after the
        /// alias.
        /// </summary>
        protected virtual void ApplyTableHints(SqlTable table)
        {
        }

        public override void SqlObject(SqlObject obj)
        {
            Builder.Append(Provider.BuildTableName(obj.Server, obj.Database, obj.Schema, obj.Name));
        }

        public override void Joins(SqlJoins joins)
        {
            joins.Joins.ForEach(CallAccept);
        }

        public override void Join(SqlJoinSimple join)
        {
            var joinType = GetJoinType(join);

            AppendNewLine();
            Builder.Append(joinType);
            Builder.Append(" JOIN ");
            join.JoinTable?.Accept(this);
            // Keys are written only when there are some, so a simple join without keys gets no ON
            // clause.
            if (join.JoinKeys.Count > 0)
                JoinKeys(join.JoinKeys.ToArray());
        }

        /// <summary>
        /// Writes "ON (", then each key through BuildJoinKey, then ")". IndentLevel is raised while
        /// the keys are written, so the "AND" lines of later keys sit one level deeper than the ON
        /// line. Merge uses this too.
        /// </summary>
        protected void JoinKeys(SqlJoinKey[] joinKeys)
        {
            AppendNewLine();
            Builder.Append("ON ");
            Builder.Append("(");
            IndentLevel++;

            for (var i = 0; i < joinKeys.Length; i++)
            {
                var key = joinKeys[i];
                BuildJoinKey(key, i);
            }
            Builder.Append(")");
            IndentLevel--;
        }

        public override void JoinEx(SqlJoinEx joinEx)
        {
            var joinType = GetJoinType(joinEx);

            AppendNewLine();
            Builder.Append(joinType);
            Builder.Append(" JOIN ");
            joinEx.JoinQuery?.CallAccept(this);
            // Unlike Join, this always calls JoinKeys, even when the key list is empty.
            JoinKeys(joinEx.JoinKeys.ToArray());
        }

        /// <summary>
        /// The first key has no prefix. Each later key starts a new line with "AND ", so two keys
        /// give "left op right" and then "AND left op right" on the next line.
        /// </summary>
        protected virtual void BuildJoinKey(SqlJoinKey key, int index)
        {
            if (index != 0)
            {
                AppendNewLine();
                Builder.Append("AND ");
            }

            key.Left?.CallAccept(this);
            Builder.Append(key.JoinOperator.GetSqlTextWithSpaces());
            key.Right?.CallAccept(this);
        }

        /// <summary>
        /// Quotes the alias and the name separately and joins them with a dot. If includeTableAlias
        /// is false or the alias is empty, only the quoted name is returned. It returns the
        /// StringBuilder so callers can append it directly.
        /// </summary>
        protected StringBuilder GetColumnName(SqlColumn column, bool includeTableAlias = true)
        {
            StringBuilder nameBuilder = new StringBuilder();

            if (includeTableAlias && !string.IsNullOrEmpty(column.TableAlias))
            {
                nameBuilder.Append(Provider.BuildColumnName(column.TableAlias));
                nameBuilder.Append(".");
            }

            nameBuilder.Append(Provider.BuildColumnName(column.Name));
            return nameBuilder;
        }
        
        /// <summary>
        /// Maps the join kind to its keyword. Any value not listed falls back to INNER.
        /// </summary>
        private string GetJoinType(SqlJoinBase sqlCodeDomJoin)
        {
            string joinType;
            switch (sqlCodeDomJoin.JoinType)
            {
                case SqlJoinType.Inner:
                    joinType = "INNER";
                    break;
                case SqlJoinType.LeftOuter:
                    joinType = "LEFT OUTER";
                    break;
                case SqlJoinType.RightOuter:
                    joinType = "RIGHT OUTER";
                    break;
                case SqlJoinType.FullOuter:
                    joinType = "FULL OUTER";
                    break;
                default:
                    joinType = "INNER";
                    break;
            }

            return joinType;
        }

        public override void Where(SqlWhere where)
        {
            // A WHERE with no expression writes nothing.
            if (where.Expression == null) return;
            AppendNewLine();
            Builder.Append("WHERE ");
            where.Expression.CallAccept(this);
        }

        /// <summary>
        /// The subquery is wrapped in parentheses on their own lines, one level deeper. The final
        /// newline returns to the outer level, so the next token starts on a fresh line.
        /// </summary>
        public override void Exists(SqlExists exists)
        {
            if (exists.IsNot)
                Builder.Append("NOT ");
            Builder.Append("EXISTS");
            IndentLevel++;
            AppendNewLine();
            Builder.Append('(');
            exists.ExistsQuery?.CallAccept(this);
            AppendNewLine();
            Builder.Append(')');
            IndentLevel--;
            AppendNewLine();
        }

        /// <summary>
        /// For providers that treat booleans as integers, rewrites a bare column operand of AND or
        /// OR into "column = 1", changing the tree in place. For example, "flag AND active" becomes
        /// "flag = 1 AND active = 1". Only operands that are directly SqlColumn are changed. Once
        /// rewritten, they are no longer columns, so visiting the node again does not wrap them
        /// twice.
        /// </summary>
        private void AdjustForBooleanAsInteger(SqlBinaryOperator binary)
        {
            // When DbInfo is null, the expression yields a null bool, and null == false is false,
            // so the rewrite still runs.
            if (DbInfo?.GetProvider().TreatsBooleanAsInteger() == false)
                return;

            if (binary.Operator != SqlBinaryOperatorType.And && binary.Operator != SqlBinaryOperatorType.Or)
                return;

            if (binary.Left is SqlColumn left)
                binary.Left = new SqlBinaryOperator(left, new SqlConstant(1), SqlBinaryOperatorType.Equal);

            if (binary.Right is SqlColumn right)
                binary.Right = new SqlBinaryOperator(right, new SqlConstant(1), SqlBinaryOperatorType.Equal);
        }

        public override void BinaryOperator(SqlBinaryOperator binaryOperator)
        {
            AdjustForBooleanAsInteger(binaryOperator);

            // Parentheses are written only when the node asks for them. No operator precedence is
            // worked out here, so whoever builds the tree must set the flag where grouping
            // matters.
            if (binaryOperator.EncloseInParentheses)
                Builder.Append('(');

            binaryOperator.Left?.CallAccept(this);
            Builder.Append(GetBinaryOperatorTextWithSpaces(binaryOperator));
            binaryOperator.Right?.CallAccept(this);

            if (binaryOperator.EncloseInParentheses)
                Builder.Append(')');
        }

        /// <summary>
        /// Dialects can override this to change how an operator is spelled.
        /// </summary>
        protected virtual string GetBinaryOperatorTextWithSpaces(SqlBinaryOperator binaryOperator)
        {
            return binaryOperator.Operator.GetSqlTextWithSpaces();
        }

        /// <summary>
        /// A null value writes lowercase "null". Otherwise DataTypeToDbTypeStr is tried first, and
        /// types it does not handle fall back to ToString(). TimeSpan and Guid text is then wrapped
        /// in single quotes, so a Guid gives its ToString form in quotes.
        /// </summary>
        public override void Constant(SqlConstant constant)
        {
            var strValue = string.Empty;

            if (constant.Value != null)
                strValue = DataTypeToDbTypeStr(constant.DataType, constant.Value) ?? constant.Value.ToString();

            if (strValue != null && (constant.DataType == DataType.TimeSpan || constant.DataType == DataType.Guid))
                strValue = "'" + strValue + "'"; ;

            Builder.Append(constant.Value == null ? "null" : strValue);
        }

        /// <summary>
        /// Returns null for types it does not handle, which tells Constant to use ToString().
        /// Strings and dates use provider formatting. Booleans become 1 or 0 whatever the provider.
        /// </summary>
        private string DataTypeToDbTypeStr(DataType dataType, object value)
        {
            string result;
            switch (dataType)
            {
                case DataType.String:
                    result = Provider.GetDatabaseString(value.ToString(), DbInfo);
                    break;

                case DataType.Date:
                    result = Provider.GetDateTimeString(Convert.ToDateTime(value), DbInfo);
                    break;

                case DataType.Boolean:
                    result = ValueConverter.ConvertBoolean(value) ? "1" : "0";
                    break;

                case DataType.DateTimeWithOffset:
                    // The cast throws InvalidCastException unless the value is a boxed
                    // DateTimeOffset. Converting to UTC makes the zzz part always print "+00:00".
                    result = $"'{((DateTimeOffset)value).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture)}'";
                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }

        public override void SnippetExpression(SqlSnippetExpression snippet)
        {
            // Null text writes nothing.
            if (snippet.Text == null)
                return;
            var text = snippet.Text;
            if (IndentSpaces.Length > 0)
                text = text.Split('\n').Select(item => IndentSpaces + item).ToDelimitedString("\n");

            Builder.Append(snippet.Text);
        }

        /// <summary>
        /// Descending adds " DESC " with spaces on both sides. Ascending adds nothing, with no ASC
        /// keyword.
        /// </summary>
        public override void OrderByColumn(SqlOrderByColumn orderByColumn)
        {
            orderByColumn?.Column.CallAccept(this);
            if (orderByColumn != null && orderByColumn.IsDescending)
                Builder.Append(" DESC ");
        }

        /// <summary>
        /// Written only when there are structured columns or a custom column. CustomColumn is
        /// appended as raw text after the structured columns, with a comma only when both are
        /// present.
        /// </summary>
        public override void OrderBy(SqlOrderBy orderBy)
        {
            if (orderBy.Columns.Count == 0 && orderBy.CustomColumn == null) return;
            AppendNewLine();
            Builder.Append("ORDER BY ");
            OrderByColumns(orderBy);
            if (orderBy.CustomColumn != null)
            {
                if (orderBy.Columns.Count > 0)
                    Builder.Append(", ");
                Builder.Append(orderBy.CustomColumn);
            }
        }

        /// <summary>
        /// Used by both ORDER BY and PARTITION BY. It writes each column's visit comma-separated,
        /// so any DESC marker comes from OrderByColumn.
        /// </summary>
        private void OrderByColumns(SqlOrderBy orderBy)
        {
            for (var i = 0; i < orderBy.Columns.Count; i++)
            {
                if (i != 0)
                    Builder.Append(", ");
                orderBy.Columns[i].CallAccept(this);
            }
        }

        /// <summary>
        /// CustomColumn is not written here, so a partition uses only its structured columns.
        /// </summary>
        public override void PartitionBy(SqlPartitionBy orderBy)
        {
            if (orderBy.Columns.Count == 0)
                return;

            AppendNewLine();
            Builder.Append("PARTITION BY ");
            OrderByColumns(orderBy);
        }

        /// <summary>
        /// Always writes the parentheses, even when the expression is null, which gives "()".
        /// </summary>
        public override void Parantheses(SqlParantheses parantheses)
        {
            Builder.Append("(");
            parantheses.Expression?.CallAccept(this);
            Builder.Append(")");
        }

        /// <summary>
        /// Writes nothing when there are no columns. Otherwise the columns are comma-separated
        /// after "GROUP BY ".
        /// </summary>
        public override void GroupBy(SqlGroupBy groupBy)
        {
            if (groupBy.Columns.Count == 0)
                return;
            AppendNewLine();
            Builder.Append("GROUP BY ");
            for (var i = 0; i < groupBy.Columns.Count; i++)
            {
                if (i > 0)
                    Builder.Append(", ");
                groupBy.Columns[i].CallAccept(this);
            }
        }

        public override void Having(SqlHaving having)
        {
            if (having.Expression == null)
                return;
            AppendNewLine();
            Builder.Append("HAVING ");
            having.Expression.CallAccept(this);
        }

        /// <summary>
        /// The function name is written as is, without provider quoting. DISTINCT goes inside the
        /// parentheses before the first argument, so COUNT with distinct and column x gives
        /// "COUNT(DISTINCT x)".
        /// </summary>
        public override void Function(SqlFunction function)
        {
            Builder.Append(function.Name);
            Builder.Append("(");
            if (function.IsDistinct)
                Builder.Append("DISTINCT ");
            for (int i = 0; i < function.Parameters.Count; i++)
            {
                if (i > 0)
                    Builder.Append(", ");
                function.Parameters[i].CallAccept(this);
            }
            Builder.Append(")");
        }

        public override void Between(SqlBetween between)
        {
            between.Expression?.CallAccept(this);
            // " NOT " followed by " BETWEEN " leaves two spaces between the words. Only spacing is
            // affected.
            if (between.IsNot)
                Builder.Append(" NOT ");
            Builder.Append(" BETWEEN ");
            between.From?.CallAccept(this);
            Builder.Append(" AND ");
            between.To?.CallAccept(this);
        }

        /// <summary>
        /// Writes only the parenthesized list, for example "(1, 2, 3)". No IN keyword is written
        /// here.
        /// </summary>
        public override void InList(SqlInList inList)
        {
            Builder.Append("(");
            for (var i = 0; i < inList.InItems.Count; i++)
            {
                if (i > 0)
                    Builder.Append(", ");
                inList.InItems[i].CallAccept(this);
            }
            Builder.Append(")");
        }

        /// <summary>
        /// Uses the parenthesized form. Query calls it after DISTINCT, and Delete calls it after
        /// the alias.
        /// </summary>
        public override void TopN(SqlTopn topN)
        {
            Builder.Append($"TOP ({topN.Count}) ");
        }

        /// <summary>
        /// Written on its own line. QueryBase places it after OFFSET/FETCH.
        /// </summary>
        public override void Limit(SqlLimit limit)
        {
            AppendNewLine();
            Builder.Append($"LIMIT {limit.Count}");
        }

        /// <summary>
        /// Writes UPDATE and the target, then SET (tuple form when ValuesQuery is set), then
        /// OUTPUT, FROM, joins, WHERE and ORDER BY.
        /// </summary>
        public override void Update(SqlUpdate update)
        {
            BuildUpdateTable(update);
            AppendNewLine();
            if (update.ValuesQuery != null)
            {
                BuildUpdateWithValuesQuery(update);
            }
            else
            {
                BuildStandardUpdate(update);
            }

            // If the target table has hints and no FROM was given, a FROM holding the same table
            // is stored on the node, so the hints appear again in FROM. This changes update.From,
            // so a later visit of the same node sees it as already set.
            if (update.From == null && update.Table is SqlTable table && table.Hints.Count > 0)
            {
                update.From = new SqlFrom { Table = table };
            }

            update.Output?.CallAccept(this);
            update.From?.CallAccept(this);
            update.Joins?.CallAccept(this);
            update.Where?.CallAccept(this);
            update.OrderBy?.CallAccept(this);
        }

        /// <summary>
        /// Writes the tuple form "SET (a, b) = (query)". Every column is listed, including those
        /// with a null value. A column that has a value also gets " = value" inside the list.
        /// Because i++ % 3 tests the value before the increment, a line break comes before items 0,
        /// 3, 6 and so on, each after its comma.
        /// </summary>
        protected void BuildUpdateWithValuesQuery(SqlUpdate update)
        {
            Builder.Append("SET (");
            int i = 0;
            foreach (SqlColumnValue nameValue in update.ColumnValues)
            {
                if (i != 0) Builder.Append(",");
                if (i++ % 3 == 0) AppendNewLine();
                Builder.Append(GetColumnName(nameValue.Column, false));
                if (nameValue.Value != null)
                {
                    Builder.Append(" = ");
                    nameValue.Value?.CallAccept(this);
                }
            }

            Builder.Append(") = (");
            AppendNewLine();

            update.ValuesQuery.CallAccept(this);
            AppendNewLine();
            Builder.Append(")");
            AppendNewLine();
        }

        /// <summary>
        /// Columns with a null Value are skipped entirely. Commas have no space after them, and a
        /// break comes before every third written item. For example, five plain columns give "SET a
        /// = 1,b = 2,c = 3,\nd = 4,e = 5".
        /// </summary>
        protected void BuildStandardUpdate(SqlUpdate update)
        {
            Builder.Append("SET ");
            int i = 0;
            foreach (SqlColumnValue nameValue in update.ColumnValues.Where((nameValue => nameValue.Value != null)))
            {

                if (i != 0) Builder.Append(",");
                if (i != 0 && i % 3 == 0) AppendNewLine();
                i++;
                Builder.Append(GetColumnName(nameValue.Column, IncludeTableAliasInUpdateColumns));
                Builder.Append(" = ");
                nameValue.Value.CallAccept(this);
            }
        }

        /// <summary>
        /// The alias goes through the virtual GetAlias and is padded with spaces. Additional tables
        /// are comma-appended after it.
        /// </summary>
        protected virtual void BuildUpdateTable(SqlUpdate update)
        {
            Builder.Append("UPDATE ");
            update.Table?.CallAccept(this);
            if (!string.IsNullOrWhiteSpace(update.Alias))
                Builder.Append($" {GetAlias(update.Alias)} ");
            AcceptAdditionalTables(update.AdditionalTables);
        }

        public override void Parameter(SqlCommandParameter parameter)
        {
            // The provider prefix is joined to the name without quoting.
            Builder.Append(Provider.ParameterPrefix + parameter.Name);
        }

        /// <summary>
        /// The alias is written right after DELETE for the "DELETE alias FROM" form. When From is
        /// null, the target is written as "FROM table". Otherwise Table is not written here, and
        /// the From node supplies the table list. OUTPUT is written before FROM.
        /// </summary>
        public override void Delete(SqlDelete delete)
        {
            Builder.Append("DELETE  ");
            if (!string.IsNullOrWhiteSpace(delete.Alias))
                Builder.Append(delete.Alias + " ");
            delete.Topn?.CallAccept(this);

            if (delete.From == null)
            {
                Builder.Append("FROM ");

                delete.Table?.CallAccept(this);
            }
            delete.Output?.CallAccept(this);
            delete.From?.CallAccept(this);
            delete.Using?.CallAccept(this);
            delete.Joins?.CallAccept(this);
            delete.Where?.CallAccept(this);
            delete.Limit?.CallAccept(this);
        }

        /// <summary>
        /// Writes "INSERT [IGNORE] INTO [TEMP] table", the parenthesized column list, an optional
        /// OUTPUT, and then either a VALUES list or a query.
        /// </summary>
        public override void Insert(SqlInsert insert)
        {
            Builder.Append("INSERT ");
            if (insert.Ignore)
                Builder.Append("IGNORE ");

            if (insert.Table != null)
            {
                Builder.AppendFormat("INTO ");

                if (insert.IsTemp)
                    Builder.Append("TEMP ");

                insert.Table.CallAccept(this);
            }
            AppendNewLine();

            if (insert.ColumnValues.Count > 0)
            {
                Builder.Append("(");
                IndentLevel++;
            }

            AppendNewLine();
            int i = 0;
            // A column is listed if it has a value, if this is a merge insert, or if a query
            // supplies the values. AddInsertValues keeps only valued columns, so in the plain
            // VALUES case the columns and values line up one to one.
            foreach (SqlColumnValue nameValue in insert.ColumnValues.Where((nameValue =>
                nameValue.Value != null || insert.IsMergeInsert || insert.Query != null)))
            {
                if (i != 0)
                {
                    Builder.Append(",");
                    // After the comma, a line break comes before columns 5, 10 and so on.
                    if (i % 5 == 0)
                        AppendNewLine();
                }

                i++;
                Builder.Append(GetColumnName(nameValue.Column, includeTableAlias: false));
            }

            AppendNewLine();
            if (insert.ColumnValues.Count > 0)
            {
                IndentLevel--;
                Builder.Append(")");
            }
            insert.Output?.CallAccept(this);
            // Without a query, values come from AddInsertValues and the method returns. With a
            // query, the query follows on a new line instead.
            if (insert.Query == null)
            {
                AddInsertValues(insert);
                return;
            }
            AppendNewLine();
            insert.Query.CallAccept(this);
        }

        /// <summary>
        /// Uses the same non-null filter and the same five-per-line breaking as the column list in
        /// Insert, so each value sits in the same position as its column.
        /// </summary>
        protected void AddInsertValues(SqlInsert insert)
        {
            AppendNewLine();
            Builder.Append("VALUES ");
            AppendNewLine();
            Builder.Append("(");
            IndentLevel++;
            AppendNewLine();
            int i = 0;
            foreach (var nameValue in insert.ColumnValues.Where((nameValue => nameValue.Value != null)))
            {
                if (i != 0)
                {
                    Builder.Append(",");

                    if (i % 5 == 0)
                        AppendNewLine();
                }

                i++;
                nameValue.Value.CallAccept(this);
            }

            IndentLevel--;
            AppendNewLine();
            Builder.Append(")");
            AppendNewLine();
        }

        /// <summary>
        /// OUTPUT Clause must come before FROM, JOINS, WHERE, GROUP BY, HAVING, ORDER BY
        /// within the DML statement
        /// </summary>
        public override void Output(SqlOutput output)
        {
            IndentLevel++;
            Builder.Append("\nOUTPUT ");
            // Resetting the counter gives the output items their own comma logic, starting with no
            // leading comma.
            selectColumnIndex = 0;
            IndentLevel--;

            // Output items use the same AddPunctuation separators as select items. A null list
            // writes no items.
            output.SelectItems?.ForEach(CallAccept);
            var table = output.Table;
            if (table != null)
            {
                Builder.Append(" INTO ");
                table.CallAccept(this);
            }

            // The OUTPUT node also goes through QueryBase, so any joins, WHERE or ORDER BY it
            // holds come after its INTO target.
            QueryBase(output);
        }

        /// <summary>
        /// The parentheses sit on their own lines at the outer level. The inner statement is one
        /// level deeper.
        /// </summary>
        public override void Subquery(SqlSubquery subquery)
        {
            AppendNewLine();
            Builder.Append("(");
            IndentLevel++;
            subquery.SubQuery.CallAccept(this);
            IndentLevel--;
            AppendNewLine();
            Builder.Append(")");
        }

        /// <summary>
        /// Writes "IF condition", then the Then and Else branches, each indented one level on a new
        /// line. Unlike SqlIfStatement, no END IF terminator is written.
        /// </summary>
        public override void SqlIf(SqlIf sqlIf)
        {
            Builder.Append("IF ");
            sqlIf.Condition?.CallAccept(this);
            if (sqlIf.Then != null)
            {
                IndentLevel++;
                AppendNewLine();
                sqlIf.Then.CallAccept(this);
                IndentLevel--;
            }
            if (sqlIf.Else != null)
            {
                AppendNewLine();
                Builder.Append("ELSE");
                IndentLevel++;

                AppendNewLine();
                sqlIf.Else.CallAccept(this);
                IndentLevel--;
            }
        }

        /// <summary>
        /// Closes with "END IF" and sends the branches through the virtual ThenStatement and
        /// ElseStatement, so dialects can wrap each branch.
        /// </summary>
        public override void SqlIfStatement(SqlIfStatement sqlIfStatement)
        {
            Builder.Append("IF ");
            sqlIfStatement.Condition?.CallAccept(this);
            if (sqlIfStatement.Then != null)
            {
                IndentLevel++;
                AppendNewLine();
                ThenStatement(sqlIfStatement);
                IndentLevel--;
            }

            if (sqlIfStatement.Else != null)
            {
                AppendNewLine();
                Builder.Append("ELSE");
                IndentLevel++;
                AppendNewLine();
                ElseStatement(sqlIfStatement);
                IndentLevel--;
            }

            AppendNewLine();
            Builder.Append("END IF");
        }

        protected virtual void ThenStatement(SqlIfStatement sqlIfStatement) => sqlIfStatement.Then.CallAccept(this);
        protected virtual void ElseStatement(SqlIfStatement sqlIfStatement) => sqlIfStatement.Else.CallAccept(this);

        /// <summary>
        /// Each WHEN goes on its own line one level deeper. ELSE follows the last WHEN's newline,
        /// and END returns to the outer level with a trailing space.
        /// </summary>
        public override void Case(SqlCase sqlCase)
        {
            Builder.Append("CASE ");
            IndentLevel++;
            AppendNewLine();
            foreach (var when in sqlCase.Whens)
            {
                when.CallAccept(this);
                AppendNewLine();
            }
            if (sqlCase.Else != null)
            {
                Builder.Append("ELSE ");
                sqlCase.Else.CallAccept(this);
            }

            IndentLevel--;
            AppendNewLine();
            Builder.Append("END ");
        }

        public override void When(SqlWhen sqlWhen)
        {
            Builder.Append("WHEN ");
            sqlWhen.Condition?.CallAccept(this);
            Builder.Append(" THEN ");
            // Then is visited without a null check, so it must be set. Condition may be null.
            sqlWhen.Then.CallAccept(this);
        }

        /// <summary>
        /// The two-dash and two-slash styles end with a newline, so SQL that follows is not treated
        /// as part of the line comment. Slash-star stays inline. Any other style throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override void Comment(SqlComment comment)
        {
            switch (comment.CommentStyle)
            {
                case SqlCommentStyle.TwoDashes:
                    Builder.Append(" -- ");
                    Builder.AppendLine(comment.Text);
                    break;
                case SqlCommentStyle.TwoSlashes:
                    Builder.Append("// ");
                    Builder.AppendLine(comment.Text);
                    break;
                case SqlCommentStyle.SlashStar:
                    Builder.Append(" /* ");
                    Builder.Append(comment.Text);
                    Builder.Append(" */ ");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void CreateView(SqlCreateView create)
        {
            // GetCreateKeyword lets dialects change the keyword, for example to add an or-replace
            // form. The view name is quoted like a table name.
            Builder.Append(GetCreateKeyword(create));
            Builder.Append("VIEW ");
            Builder.Append(Provider.BuildTableName(create.Name));
            AppendNewLine();
            Builder.Append("AS");
            AppendNewLine();
            create.Query?.Accept(this);
        }

        public override void DropView(SqlDropView drop)
        {
            Builder.Append("DROP VIEW ");
            drop.Name?.CallAccept(this);
        }

        public override void DropTable(SqlDropTable table)
        {
            // The whole drop statement comes from the provider, built from the table's TableInfo.
            Builder.Append(Provider.GetDropTableScript(table.Name.TableInfo));
            AppendNewLine();
        }

        public override void DropForeignKey(SqlDropForeignKey dropForeignKey)
        {
             // The constraint name also goes through BuildTableName, so it is quoted like a table
             // identifier.
             Builder.Append($"ALTER TABLE {Provider.BuildTableName(dropForeignKey.Table.TableInfo)} DROP CONSTRAINT {Provider.BuildTableName(dropForeignKey.Name.TableInfo)}");
            AppendNewLine();
        }

        protected virtual string GetCreateKeyword(SqlCreate create)
        {
            return "CREATE ";
        }

        /// <summary>
        /// Opens quoting for the primary-key constraint name and for INCLUDE column names. The
        /// default is a double quote, and CloseEscape closes it. Dialects override both.
        /// </summary>
        protected virtual string OpenEscape()
        {
            return "\"";
        }

        protected virtual string CloseEscape()
        {
            return "\"";
        }

        /// <summary>
        /// The clustered and nonclustered keywords are empty by default, so the base generator
        /// writes no clustering keyword.
        /// </summary>
        protected virtual string GetNonClusteredKeyword()
        {
            return string.Empty;
        }

        protected virtual string GetClusteredKeyword()
        {
            return string.Empty;
        }

        protected virtual string GetAlias(string alias)
        {
            return alias;
        }

        /// <summary>
        /// Writes "CREATE TABLE schema.name", then "(" on a new line, the columns, the optional
        /// primary-key constraint, and ")".
        /// </summary>
        public override void CreateTable(SqlCreateTable create)
        {
            Builder.Append(GetCreateKeyword(create));
            Builder.Append("TABLE ");

            Builder.Append(Provider.BuildTableName(create.Schema, create.Name));
            AppendNewLine();
            Builder.Append("(");
            CreateColumns(create);
            Builder.Append(")");
            AppendNewLine();
        }

        /// <summary>
        /// Each column goes on its own line one level deeper, with its comma before the newline.
        /// The primary-key constraint is added after the last column at the same level.
        /// </summary>
        protected virtual void CreateColumns(SqlCreateTable create)
        {
            IndentLevel++;
            for (int i = 0; i < create.Columns.Count; i++)
            {
                var column = create.Columns[i];
                if (i != 0)
                    Builder.Append(',');
                AppendNewLine();
                column.CallAccept(this);
            }

            GeneratePrimaryKeyIndex(create);

            IndentLevel--;
            AppendNewLine();
        }

        /// <summary>
        /// Writes nothing when no column is marked as primary key. Otherwise it names the
        /// constraint PK_{schema}_{name}, dropping a leading "tmp_" (any case) when the name is
        /// longer than four characters. For example, schema dbo and table tmp_Orders give
        /// PK_dbo_Orders inside OpenEscape and CloseEscape. Columns appear in declaration order.
        /// </summary>
        protected virtual void GeneratePrimaryKeyIndex(SqlCreateTable create)
        {
            var primaryKeyColumns = create.Columns.Where(o => o.IsPrimaryKey).ToList();

            if (primaryKeyColumns.Any())
            {
                int i = 0;
                var isTempTable = create.Name.StartsWith("tmp_", JaldaLinContext.Comparers.CaseInsensitiveStringComparison);
                int length = create.Name.Length;
                var finalName = isTempTable && length > 4 ? create.Name.Substring(4, create.Name.Length - 4) : create.Name;

                Builder.Append(", ");
                AppendNewLine();
                // The schema is inserted raw, so an empty schema gives "PK__" followed by the
                // name.
                Builder.Append($"CONSTRAINT {OpenEscape()}PK_{create.Schema}_{finalName}{CloseEscape()} PRIMARY KEY (");

                foreach (var col in primaryKeyColumns)
                {
                    if (i != 0)
                        Builder.Append(", ");

                    Builder.Append(Provider.BuildColumnName(col.Name));
                    i++;
                }

                Builder.Append(")");
            }
        }

        /// <summary>
        /// Writes the column in three hooked steps: name, type and nullability, then IDENTITY, then
        /// the default. Each step can be overridden separately.
        /// </summary>
        public override void CreateColumn(SqlCreateColumn column)
        {
            AddColumn(column);
            AddIdentity(column);
            AddDefault(column);
        }

        protected virtual void AddColumn(SqlCreateColumn column)
        {
            Builder.Append(Provider.BuildColumnName(column.Name));
            Builder.Append(" ");
            column.ColumnType?.CallAccept(this);
            // The type visit ends with a space, so the result reads "name TYPE NOT NULL ".
            Builder.Append(column.IsNotNull ? "NOT NULL " : "NULL ");
        }

        protected virtual void AddDefault(SqlCreateColumn column)
        {
            if (!string.IsNullOrEmpty(column.DBDefaultValue))
                SetDefault(column);
        }

        /// <summary>
        /// Without a column type nothing is written, because the provider needs the data type to
        /// format the default.
        /// </summary>
        protected void SetDefault(SqlCreateColumn column)
        {
            var columnType = column.ColumnType;
            if (columnType != null)
                Builder.Append(Provider.GetDefaultScript(column.DBDefaultValue, columnType.DataType));
        }

        protected virtual void AddIdentity(SqlCreateColumn column)
        {
            if (column.IsIdentity)
                Builder.Append("IDENTITY ");
        }

        public override void DropIndex(SqlDropIndex index)
        {
            // The schema and name go through BuildTableName, and the provider's command terminator
            // follows on its own line.
            Builder.Append($"DROP INDEX {Provider.BuildTableName(index.IndexName.Schema, index.IndexName.Name)}");
            AppendNewLine();
            Builder.Append(Provider.CommandTerminator);
            AppendNewLine();
        }

        /// <summary>
        /// A primary-key or unique index becomes ALTER TABLE ... ADD CONSTRAINT. Any other index
        /// becomes "CREATE [attributes] INDEX name ON table (columns)", with an optional INCLUDE
        /// list. The extras hook runs after either path.
        /// </summary>
        public override void CreateIndex(SqlCreateIndex index)
        {
            if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
            {
                CreateConstraint(index);
            }
            else
            {
                Builder.Append(GetCreateKeyword(index));
                AppendIndexAttributes(index);
                Builder.Append("INDEX ");
                index.IndexName?.CallAccept(this);
                AppendNewLine();
                Builder.Append(" ON ");
                index.TableName?.CallAccept(this);
                AppendNewLine();
                AppendIndexColumns(index);
                // DbInfo is used without a null check on this path, so a generator without a
                // DatabaseInfo cannot create plain indexes.
                if (DbInfo.GetProvider().SupportsIndexIncludeColumns)
                {
                    for (int i = 0; i < index.IncludeColumns.Count; i++)
                    {
                        var item = index.IncludeColumns[i];
                        // The first include column opens "INCLUDE (" on a new line, and later ones
                        // are comma-separated. Names are wrapped with OpenEscape and CloseEscape,
                        // not provider quoting.
                        if (i != 0)
                            Builder.Append(",");
                        else
                        {
                            AppendNewLine();
                            Builder.Append("INCLUDE (");
                        }
                        Builder.Append(OpenEscape());
                        Builder.Append(item);
                        Builder.Append(CloseEscape());
                    }
                
                    if (index.IncludeColumns.Count > 0)
                        Builder.Append(")");
                }
            }

            AppendNewLine();
            AppendCreateIndexExtras(index);
        }

        /// <summary>
        /// Writes "ALTER TABLE table ADD CONSTRAINT name PRIMARY KEY|UNIQUE", then the clustering
        /// keyword and the column list.
        /// </summary>
        protected virtual void CreateConstraint(SqlCreateIndex index)
        {
            Builder.Append("ALTER TABLE ");

            Builder.Append(Provider.BuildTableName(index.TableName.Schema, index.TableName.Name));
            Builder.Append(" ADD CONSTRAINT ");

            index.IndexName?.CallAccept(this);

            if (index.IsPrimaryKeyConstraint)
                Builder.Append(" PRIMARY KEY ");
            else if (index.IsUniqueConstraint)
                Builder.Append(" UNIQUE ");

            AppendClusteredKeyword(index);

            AppendIndexColumns(index);
        }

        protected virtual void AppendCreateIndexExtras(SqlCreateIndex index)
        {
            // default is to do nothing
        }

        protected virtual void AppendIndexAttributes(SqlCreateIndex index)
        {
            // Blank or whitespace-only attributes are skipped. Each kept attribute is followed by
            // a space.
            foreach (var attribute in index.Attributes.Where(item => !string.IsNullOrWhiteSpace(item)))
                Builder.Append(attribute + " ");
        }

        protected virtual void AppendClusteredKeyword(SqlCreateIndex index)
        {
            // The clustered keyword is padded with spaces on both sides. The nonclustered keyword
            // is written bare.
            Builder.Append(index.IsClustered ? " " + GetClusteredKeyword() + " " : GetNonClusteredKeyword());
        }

        protected virtual void AppendIndexColumns(SqlCreateIndexBase index)
        {
            // An index with no columns gets no parentheses at all.
            if (index.Columns.Count < 1)
                return;

            Builder.Append("(");

            for (var i = 0; i < index.Columns.Count; i++)
            {
                var column = index.Columns[i];
                if (i != 0)
                    Builder.Append(", ");
                Builder.Append(Provider.BuildColumnName(column.Name));

                if (column.IsDescending)
                    Builder.Append(" DESC ");

            }

            Builder.Append(")");
        }

        /// <summary>
        /// A length is added only when the type allows or requires one, the length is positive, and
        /// the name neither contains "(*)" nor ends with "(MAX)". Precision can follow after a
        /// comma only inside that branch. For example, DECIMAL with length 18 and precision 2 gives
        /// "DECIMAL(18,2) ", while a name ending in (MAX) gets no length.
        /// </summary>
        public override void CreateColumnType(SqlCreateColumnType columnType)
        {
            Builder.Append(columnType.TypeName);
            if (columnType.AllowsLength || columnType.RequiresLength)
            {
                if (columnType.Length > 0 && !columnType.TypeName.Contains("(*)") &&
                    !columnType.TypeName.EndsWith("(MAX)", JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                {
                    Builder.Append("(");
                    Builder.Append(columnType.Length);
                    if (columnType.AllowsPrecision && columnType.Precision != 0)
                    {
                        Builder.Append(",");
                        Builder.Append(columnType.Precision);
                    }
                    Builder.Append(")");
                }
            }
            Builder.Append(" ");
        }

        /// <summary>
        /// Writes "MERGE INTO target", then "USING source [AS alias]", then the ON keys one level
        /// deeper, then each WHEN clause in list order.
        /// </summary>
        public override void Merge(SqlMerge merge)
        {
            Builder.Append("MERGE INTO ");
            merge.TargetTable?.CallAccept(this);
            AppendNewLine();
            if (merge.SourceTable != null)
            {
                Builder.Append("USING ");
                merge.SourceTable.CallAccept(this);
                // The as cast gives null for any other merge type, and MergeForConstantSource then
                // writes nothing.
                MergeForConstantSource(merge as SqlMergeWithConstantSource);
                AppendNewLine();
            }
            IndentLevel++;
            JoinKeys(merge.MergeKeys.ToArray());
            IndentLevel--;
            AppendNewLine();
            foreach (SqlWhenMatched whenMatched in merge.WhenMatchedActions)
            {
                whenMatched.CallAccept(this);
            }
        }

        private void MergeForConstantSource(SqlMergeWithConstantSource merge)
        {
            if (merge != null && !string.IsNullOrWhiteSpace(merge.SourceTableAlias))
            {
                Builder.Append(" AS " + merge.SourceTableAlias);
            }
        }

        /// <summary>
        /// The operand is always parenthesized: Minus on x gives "-(x)" and Not gives " NOT (x)".
        /// An operator not listed writes only the parentheses.
        /// </summary>
        public override void UnaryOperator(SqlUnaryOperator unaryOperator)
        {
            switch (unaryOperator.Operator)
            {
                case SqlUnaryOperatorType.Not:
                    Builder.Append(" NOT ");
                    break;
                case SqlUnaryOperatorType.Plus:
                    Builder.Append('+');
                    break;
                case SqlUnaryOperatorType.Minus:
                    Builder.Append('-');
                    break;
            }

            Builder.Append("(");
            unaryOperator.Expression?.CallAccept(this);
            Builder.Append(")");
        }

        /// <summary>
        /// Writes "WHEN MATCHED", or a NOT MATCHED form, with an optional "AND condition" line.
        /// After THEN, each action statement is visited one level deeper.
        /// </summary>
        public override void WhenMatched(SqlWhenMatched whenMatched)
        {
            string matchedClause = GetMatchedClause(whenMatched);
            Builder.AppendFormat("WHEN {0}", matchedClause);
            if (whenMatched.Condition != null)
            {
                AppendNewLine();
                Builder.Append("AND ");
                whenMatched.Condition.Accept(this);
            }

            Builder.Append(" THEN");
            IndentLevel++;
            AppendNewLine();

            foreach (var dml in whenMatched.ActionDml)
                dml.CallAccept(this);

            IndentLevel--;

            AppendNewLine();
        }

        /// <summary>
        /// Any found type other than the two not-found values maps to plain MATCHED.
        /// </summary>
        protected virtual string GetMatchedClause(SqlWhenMatched whenMatched)
        {
            return whenMatched.FoundType switch
            {
                FoundType.NotFoundInTarget => "NOT MATCHED BY TARGET",
                FoundType.NotFoundInSource => "NOT MATCHED BY SOURCE",
                _ => "MATCHED",
            };
        }

        public override void Snippet(SqlSnippet snippet)
        {
            // Unlike SnippetExpression, the raw text is followed by a new line.
            Builder.Append(snippet.Text);
            AppendNewLine();
        }

        public override void Union(SqlUnion union)
        {
            // NewLine is passed as a format string, and lengthAtNewline is not reset here. The set
            // operation is always UNION ALL.
            Builder.AppendFormat(NewLine);
            Builder.Append("UNION ALL ");
            IndentLevel++;
            union.UnionQuery?.CallAccept(this);
            IndentLevel--;
        }

        public override void While(SqlWhile sqlWhile)
        {
            Builder.AppendFormat(NewLine);
            Builder.Append("WHILE ");
            sqlWhile.Condition?.CallAccept(this);
            // The base hook throws NotImplementedException with a localized message, so a dialect
            // that emits WHILE must override it.
            SurroundWithPrefixAndSuffix(sqlWhile);
        }

        protected virtual void SurroundWithPrefixAndSuffix(SqlWhile sqlWhile)
        {
            throw new NotImplementedException(string.Format(Localizable.Messages.MethodMustBeOverridedInP0.Text, GetType().Name));
        }

        public override void WithCte(SqlWithCte sqlWithCte)
        {
            Builder.AppendFormat(NewLine);
            Builder.Append("WITH ");
            if (sqlWithCte.Recursive)
            {
                Builder.Append("RECURSIVE ");
            }
            for (var i = 0; i < sqlWithCte.Expressions.Count; i++)
            {
                // CTEs are separated by a comma and a bare "\n" with no indentation. The
                // statements that use them follow after a new line.
                if (i != 0) Builder.Append(",\n");
                sqlWithCte.Expressions[i].CallAccept(this);
            }
            AppendNewLine();

            foreach (var statement in sqlWithCte.Statements)
            {
                statement.CallAccept(this);
            }
        }

        /// <summary>
        /// The alias and field names are written raw, without provider quoting, for example "cte
        /// (a, b) AS (" followed by the query.
        /// </summary>
        public override void CteExpression(CteExpression cte)
        {
            Builder.AppendFormat("{0} ", cte.Alias);
            if (cte.AliasFields.Count > 0)
            {
                Builder.Append("(");
                for (var i = 0; i < cte.AliasFields.Count; i++)
                {
                    if (i != 0)
                        Builder.Append(", ");
                    Builder.Append(cte.AliasFields[i]);
                }

                Builder.Append(")");
            }
            Builder.Append(" AS (");
            AppendNewLine();
            cte.Query?.CallAccept(this);
            AppendNewLine();
            Builder.Append(')');
        }

        public override void StatementWithAlias(SqlDerivedTable statement)
        {
            // There are two nested increments, so the inner statement is two levels deeper and the
            // closing line with its alias is one level deeper. The alias goes through GetAlias.
            IndentLevel++;
            Builder.Append('(');
            IndentLevel++;
            statement.Sql?.CallAccept(this);
            IndentLevel--;
            AppendNewLine();
            Builder.AppendFormat(") {0}", GetAlias(statement.Alias));
            IndentLevel--;
        }

        public override void CreateSequence(SqlCreateSequence sequence)
        {
            Builder.Append(GetCreateKeyword(sequence));
            Builder.Append("SEQUENCE ");
            sequence.Name?.CallAccept(this);
            AppendNewLine();
            // Each option is optional. Options after START WITH begin with a bare "\n", and the
            // statement ends with AppendLine.
            if (sequence.StartWith.HasValue)
                Builder.Append($"START WITH {sequence.StartWith.Value}");
            if (sequence.IncrementBy.HasValue)
                Builder.Append($"\nINCREMENT BY {sequence.IncrementBy.Value}");
            if (sequence.MinValue.HasValue)
                Builder.Append($"\nMINVALUE {sequence.MinValue.Value}");
            if (sequence.MaxValue.HasValue)
                Builder.Append($"\nMAXVALUE {sequence.MaxValue.Value}");
            Builder.AppendLine();
        }

        public override void DropSequence(SqlDropSequence dropSequence)
        {
            Builder.Append("DROP SEQUENCE ");
            dropSequence.Name?.CallAccept(this);
            AppendNewLine();
        }

        public override void RenameTable(SqlRenameTable renameTable)
        {
            // The rename script comes from the provider obtained through DbInfo, not from the
            // Provider field, so DbInfo must be set here.
            var sql = DbInfo.GetProvider().GetRenameTableScript(CreateTableInfo(renameTable.Name), renameTable.NewName);
            Builder.AppendLine(sql);
        }

        private static TableInfo CreateTableInfo(SqlObject name)
        {
            return new TableInfo(name.Name, name.Schema, name.Database, name.Server);
        }

        public override void Using(SqlUsing using_)
        {
            Builder.Append("USING ");
            AppendNewLine();
            using_.Table?.CallAccept(this);
        }

        public override void Intersect(SqlIntersect intersect)
        {
            AppendNewLine();
            Builder.Append("INTERSECT ");
            IndentLevel++;
            intersect.IntersectQuery?.CallAccept(this);
            IndentLevel--;
        }

        public override void QueryHints(SqlQueryHints hints)
        {
            AppendNewLine();
            Builder.Append(hints.Text);
        }

        public override void Window(SqlWindow window)
        {
            // Maps the window type to a function name. Row number goes through an overridable
            // hook, and any other type throws NotImplementedException.
            var functionName = window.Type switch
            {
                WindowFunctionType.Count => "COUNT",
                WindowFunctionType.Lag => "LAG",
                WindowFunctionType.Lead => "LEAD",
                WindowFunctionType.Max => "MAX",
                WindowFunctionType.Rank => "RANK",
                WindowFunctionType.RowNumber => GetRowNumberKeyword(),
                _ => throw new NotImplementedException()
            };

            Builder.Append(functionName);
            Builder.Append('(');
            // The value and the optional offset become the arguments, for example "LAG(x, 1) ",
            // followed by an OVER clause whose PARTITION BY and ORDER BY lines are indented one
            // level.
            window.Value?.Accept(this);
            if (window.Offset != null)
            {
                Builder.Append(", ");
                window.Offset.Accept(this);
            }

            Builder.Append(") ");
            AppendNewLine();

            Builder.Append("OVER (");
            IndentLevel++;
            window.PartitionBy?.Accept(this);
            window.OrderBy?.Accept(this);
            IndentLevel--;
            AppendNewLine();
            Builder.Append(")");
        }

        protected virtual string GetRowNumberKeyword()
        {
            return "ROW_NUMBER";
        }

        public override void BeginTransaction(SqlBeginTransaction transaction)
        {
            // Each transaction statement starts on a new line, and its text comes entirely from
            // the provider.
            AppendNewLine();
            Builder.Append(Provider.GetBeginTransaction());
        }

        public override void SetTransactionIsolationLevel(SqlSetTransactionIsolationLevel isolationLevel)
        {
            AppendNewLine();
            Builder.Append(Provider.SetTransactionIsolationLevel(isolationLevel.IsolationLevel));
        }

        public override void CommitTransaction(SqlCommitTransaction commitTransaction)
        {
            AppendNewLine();
            Builder.Append(Provider.ScriptCommitTransaction());
        }

        public override void RollbackTransaction(SqlRollbackTransaction rollbackTransaction)
        {
            AppendNewLine();
            Builder.Append(Provider.ScriptRollbackTransaction());
        }
    }
}
