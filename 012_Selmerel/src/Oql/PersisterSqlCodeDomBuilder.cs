/*
 * Builds SQL statement trees for persistable types by reflecting over their public read-write
 * properties and the table, column and filter attributes on them. GetColumns fixes the column
 * order for everything: the parameterized builders add command parameters in that order, and
 * SetParameterValues later fills insert and update commands by position, so both sides must see
 * the same type, isInsert flag and AddUpdateDtTmToWhereClause value. Object-based builders embed
 * constant values instead, and the filter builders turn filter-object properties into WHERE
 * conditions. GenerateSqlText renders any tree with the generator of the database info fixed at
 * construction, whose provider also decides key generation, sequences and date functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    /// <summary>
    /// use reflection to dynamically build DOM code for persister classes
    /// </summary>
    public class PersisterSqlCodeDomBuilder
    {
        /// <summary>
        /// Database info fixed at construction; it supplies the default table schema, the sequence
        /// schema, the provider and the SQL text generator for every statement this builder
        /// renders.
        /// </summary>
        private readonly DatabaseInfo DbInfo;
        /// <summary>
        /// Provider taken from DbInfo; it decides whether the database generates keys, which
        /// current-UTC date function is emitted, how parameters are created and how their values
        /// are set by index.
        /// </summary>
        private readonly IDbProvider Provider;
        /// <summary>
        /// The type the builder was made for. Most methods take their own type argument, but
        /// GetSequenceName, IsUseEnumValue and the parameterless GetXmlDataField read this one
        /// instead.
        /// </summary>
        private readonly Type Type;
        /// <summary>
        /// First read-write, non-ignored property of Type flagged SystemGenerated, or null when the
        /// type has none; computed once in the constructor.
        /// </summary>
        internal readonly PropertyInfo SystemGeneratedColumn;

        /// <summary>
        /// Gets or sets a value indicating whether to add UpdateDtTm to Where clause
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [add update Dt tm to where clause]; otherwise, <c>false</c>.
        /// </value>
        public bool AddUpdateDtTmToWhereClause { get; set; } = true;
        
        /// <summary>
        /// initializes a new instance of the <see cref="PersisterSqlCodeDomBuilder" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="dbInfo">The db info.</param>
        public PersisterSqlCodeDomBuilder(Type type, DatabaseInfo dbInfo = null)
        {
            Type = type;
            // As DbPersister2 does, a persister made without database info takes the host's.
            DbInfo = dbInfo ?? JaldaLinContext.ServerDbInfo ?? JaldaLinContext.Host?.DbInfo;
            // Provider and everything derived from it stay fixed for the builder's lifetime, so
            // statements for a different database need a different builder.
            Provider = DbInfo.GetProvider();
            // A type without a SystemGenerated property leaves this null, which the
            // keep-system-generated insert overload checks before use.
            SystemGeneratedColumn = GetSystemGeneratedField(Type);
        }

        /// <summary>
        /// Builds the insert code DOM.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>SqlInsert.</returns>
        public SqlInsert BuildInsertCodeDom(object obj)
        {
            // A null schema falls through to DbInfo.TableSchema inside GetTable.
            return BuildInsertCodeDom(obj, null);
        }

        /// <summary>
        /// Builds the insert code DOM.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="schema">Schema of the table; null keeps the schema of the database info.</param>
        /// <returns>SqlInsert.</returns>
        public SqlInsert BuildInsertCodeDom(object obj, string schema)
        {
            // The table comes from the object's runtime type, not from the builder's Type, so one
            // builder can produce statements for other persistable types.
            var insert = new SqlInsert {Table = GetTable(obj.GetType(), schema: schema)};

            // Values are embedded as constants read from the object; with isInsert true,
            // create-date and last-update columns take the provider's current-UTC function and a
            // system-generated column is either left out or filled from its sequence.
            BuildDmlColumns(obj, insert.ColumnValues, true);
            return insert;
        }

        public IDbCommand BuildUpdateCommandWithParams(Type type)
        {
            // Parameters are added to the command while the tree is built and the text is
            // generated afterwards, so placeholders and the parameter collection follow the same
            // column order; the command comes back without values, for SetParameterValues(command,
            // obj, false) to fill.
            var command = Provider.CreateCommand();
            var update = BuildUpdateCommandWithParams(type, command);
            var text = GenerateSqlText(update);
            command.CommandText = text;
            return command;
        }

        public IDbCommand BuildDeleteCommandWithParams(Type type)
        {
            var command = Provider.CreateCommand();
            // The WHERE clause holds only the primary-key parameters followed, when
            // AddUpdateDtTmToWhereClause is on, by the last-update parameter;
            // SetWhereClauseParameters starting at index 0 fills exactly these.
            var deleteStatement = new SqlDelete
            {
                Table = GetTable(type),
            };
            BuildPrimaryKeyConditionWithParams(type, deleteStatement.Where, command);
            // When true, the statement matches no row once the stored last-update value differs
            // from the one the object carries; SetWhereClauseParameters reads the same flag, so it
            // must not change between building and filling the command.
            if (AddUpdateDtTmToWhereClause)
                BuildLastUpatedCheckWithParams(type, deleteStatement.Where, command);

            command.CommandText = GenerateSqlText(deleteStatement);
            return command;
        }

        public SqlUpdate BuildUpdateCommandWithParams(Type type, IDbCommand command)
        {
            var update = new SqlUpdate()
            {
                Table = GetTable(type)
            };

            // SET order: every column except insert-only and system-generated ones; the
            // last-update column becomes the current-UTC function rather than a parameter, while
            // the create-date column keeps a parameter on update.
            BuildDmlColumnsWithParams(type, update.ColumnValues, false, command);
            // The XML data column follows the regular columns, matching SetXmlDataParameter, which
            // runs after the column values in SetParameterValues.
            AddXmlDataColumnSet(type, update.ColumnValues, command);

            // Key conditions come after the SET parameters; a primary key that is not insert-only
            // or system-generated therefore has one parameter in the SET list and another here.
            BuildPrimaryKeyConditionWithParams(type, update.Where, command);
            if (AddUpdateDtTmToWhereClause)
                BuildLastUpatedCheckWithParams(type, update.Where, command);
            return update;
        }

        /// <summary>
        /// Adds the column named by the table attribute's XmlDataField, holding the whole object
        /// serialized as XML; a type without that setting gets nothing added.
        /// </summary>
        private void AddXmlDataColumnSet(Type type, IList<SqlColumnValue> cv, IDbCommand command)
        {
            var xmlDataField = GetXmlDataField(type);
            if (string.IsNullOrWhiteSpace(xmlDataField))
                return;

            var param = Provider.CreateParameter(xmlDataField, CoreDbType.Xml);
            // Created with the XML core type, then its DbType is overwritten with String before it
            // joins the command.
            param.DbType = DbType.String;
            // With a null command only the column value is added, leaving the tree without a
            // matching command parameter.
            command?.Parameters.Add(param);
            cv.Add(new SqlColumnValue(xmlDataField, new SqlCommandParameter(xmlDataField)));
        }

        /// <summary>
        /// Without a command only the tree is built. Insert order: all columns except
        /// system-generated ones (which become a sequence call when the provider lacks generated
        /// keys), with create-date and last-update columns as the UTC function, then the XML data
        /// column.
        /// </summary>
        public SqlInsert BuildInsertWithParams(Type type, IDbCommand command = null)
        {
            var insert = new SqlInsert { Table = GetTable(type)};

            BuildDmlColumnsWithParams(type, insert.ColumnValues, true, command);
            AddXmlDataColumnSet(type, insert.ColumnValues, command);

            return insert;
        }

        public IDbCommand BuildInsertCommandWithParams(Type type)
        {
            var command = Provider.CreateCommand();
            // Same parameter order as SetParameterValues(command, obj, true) expects: regular
            // columns, then the XML data value, and no WHERE parameters.
            var insert = BuildInsertWithParams(type, command);
            var text = GenerateSqlText(insert);
            command.CommandText = text;
            return command;
        }

        /// <summary>
        /// As <see cref="BuildInsertCommandWithParams(Type)"/>; with keepSystemGenerated the
        /// system-generated column takes its value from one more parameter, the last of the
        /// command, instead of from the database.
        /// </summary>
        public IDbCommand BuildInsertCommandWithParams(Type type, bool keepSystemGenerated)
        {
            var command = Provider.CreateCommand();
            var insert = BuildInsertWithParams(type, command);
            if (keepSystemGenerated && SystemGeneratedColumn != null)
            {
                // Example: a system-generated Id column loses its sequence entry and gains a
                // parameter appended as the last column and the last command parameter, after the
                // XML data one, so its index is one past the last value
                // SetParameterValues(command, obj, true) sets.
                var column = GetColumn(SystemGeneratedColumn);
                // Providers without generated keys have a sequence value for this column already.
                insert.ColumnValues.RemoveAll(item => item.Column?.Name == column.Name);
                var parameter = new SqlCommandParameter(SystemGeneratedColumn);
                AddParameterToCommand(command, parameter);
                insert.ColumnValues.Add(new SqlColumnValue {Column = column, Value = parameter});
            }
            command.CommandText = GenerateSqlText(insert);
            return command;
        }

        public string GenerateSqlText(SqlBase query)
        {
            // Each call asks the database info for a generator bound to this tree, so the SQL
            // dialect always follows DbInfo.
            return DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
        }

        /// <summary>
        /// Builds the update code DOM with key.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>SqlUpdate.</returns>
        public SqlUpdate BuildUpdateCodeDomWithKey(object obj)
        {
            var update = BuildUpdateCodeDom(obj);

            // One equality per primary-key property, each compared with a constant taken from the
            // object, so the update touches only the row the object came from.
            BuildKeyWhere(update.Where, obj);

            return update;
        }

        /// <summary>
        /// Builds the update code DOM with key for the table in the given schema; a null schema
        /// keeps the schema of the database info.
        /// </summary>
        public SqlUpdate BuildUpdateCodeDomWithKeyAndSchema(object obj, string schema)
        {
            var update = BuildUpdateCodeDomWithKey(obj);
            // The schema is applied after building, since BuildUpdateCodeDomWithKey builds against
            // the default schema.
            SetSchema(update.Table, schema);
            return update;
        }

        /// <summary>
        /// Builds the update code dom.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="hints">The hints.</param>
        /// <returns>SqlUpdate.</returns>
        public SqlUpdate BuildUpdateCodeDom(object obj, string[] hints = null)
        {
            var update = new SqlUpdate {Table = GetTable(obj.GetType())};
            if (hints != null)
            {
                // The hints are attached to the update statement as given.
                update.AddHints(hints);
            }

            // Unlike the parameterized update, every column is written here, including insert-only
            // and primary-key ones; the last-update column gets the UTC function and the
            // create-date column keeps the object's own value.
            BuildDmlColumns(obj, update.ColumnValues, false);
            return update;
        }

        /// <summary>
        /// Builds the update code DOM for the table in the given schema; a null schema keeps the
        /// schema of the database info. The caller sets the WHERE clause.
        /// </summary>
        public SqlUpdate BuildUpdateCodeDom(object obj, string[] hints, string schema)
        {
            var update = BuildUpdateCodeDom(obj, hints);
            SetSchema(update.Table, schema);
            return update;
        }

        /// <summary>
        /// create delete code DOM for object of certain type searching by key value
        /// Where condition is based from the object's key value.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>SqlDelete.</returns>
        public SqlDelete BuildDeleteCodeDom(object obj)
        {
            var type = obj.GetType();
            // Builds the bare delete for the runtime type, then narrows it to the object's key
            // values.
            var delete = BuildDeleteCodeDom(type);

            BuildKeyWhere(delete.Where, obj);

            return delete;
        }

        /// <summary>
        /// Builds the delete code DOM by the object's key for the table in the given schema; a
        /// null schema keeps the schema of the database info.
        /// </summary>
        public SqlDelete BuildDeleteCodeDomWithSchema(object obj, string schema)
        {
            var delete = BuildDeleteCodeDom(obj);
            SetSchema(delete.Table, schema);
            return delete;
        }

        /// <summary>
        /// create delete code DOM for object of certain type searching by name
        /// Where condition is based on name.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <returns>SqlDelete.</returns>
        public SqlDelete BuildDeleteCodeDomWithName(Type type, string name)
        {
            var delete = BuildDeleteCodeDom(type);

            // First throws InvalidOperationException when the type has no read-write property
            // literally named Name; the match is on the property name, while the condition uses
            // its mapped column name.
            var info = GetColumns(type).First(item => item.Name == "Name");
            AddWhereCondition(delete.Where, info, new SqlConstant(name, DataType.String));

            return delete;
        }

        /// <summary>
        /// Builds the delete code dom.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>SqlDelete.</returns>
        public SqlDelete BuildDeleteCodeDom(Type type)
        {
            // No WHERE clause is added; callers add their own conditions to delete.Where.
            var delete = new SqlDelete {Table = GetTable(type)};
            return delete;
        }

        public SqlDelete BuildDeleteCodeDom(Type type, string where)
        {
            var delete = new SqlDelete { Table = GetTable(type) };
            // The text goes into the WHERE clause as a raw snippet, unchanged.
            delete.Where.AddSnippet(where);
            return delete;
        }
        /// <summary>
        /// Builds the upsert code DOM.
        /// </summary>,
        /// <param name="obj">The obj.</param>
        /// <returns>SqlBase.</returns>
        public SqlBase BuildUpsertCodeDom(object obj)
        {
            return BuildUpsertCodeDom(obj, null);
        }

        /// <summary>
        /// As <see cref="BuildUpsertCodeDom(object)"/>, for the table in the given schema; a null
        /// schema keeps the schema of the database info.
        /// </summary>
        public SqlBase BuildUpsertCodeDom(object obj, string schema)
        {
            // Insert and keyed update are built from the same object and schema; only one of them
            // runs, chosen by the EXISTS test below.
            var insert = BuildInsertCodeDom(obj, schema);
            var update = BuildUpdateCodeDomWithKeyAndSchema(obj, schema);

            var exists = new SqlExists()
            {
               ExistsQuery = new SqlQuery
               {
                   Select =
                   {
                       SelectItems =
                       {
                           new SqlSelectItemExpression(new SqlConstant { Value = "x" })
                       }
                   },
                   From = new SqlFrom
                   {
                       Table = GetTable(obj.GetType(), schema: schema)
                   },
                   Where = new SqlWhere()
               }
            };

            // The EXISTS query uses the same key values as the update's WHERE clause, so the
            // branch taken matches the row the update would change. Shape: IF EXISTS (SELECT 'x'
            // FROM T WHERE key = value) update ELSE insert.
            BuildKeyWhere(exists.ExistsQuery.Where, obj);
            var sqlIf = new SqlIf
            {
                Condition = exists,
                Then = update,
                Else = insert
            };
            return sqlIf;
        }

        public SqlBase[] BuildUpdateAndInsert(object obj)
        {
            return new SqlBase[] {BuildUpdateCodeDom(obj), BuildInsertCodeDom(obj)};
        }

        /// <summary>
        /// Builds the update and output code DOM.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="where">The where.</param>
        /// <returns>SqlUpdate.</returns>
        public SqlUpdate BuildUpdateAndOutputCodeDom(object obj, SqlExpression where)
        {
            // READPAST skips rows locked by other sessions and UPDLOCK with ROWLOCK takes update
            // locks per row, so concurrent callers do not block on or claim the same rows.
            var update = BuildUpdateCodeDom(obj, new[] { "READPAST", "UPDLOCK", "ROWLOCK" });
            update.Output = new SqlOutput
            {
                SelectItems = GetOutputColumns(obj.GetType(), "INSERTED")
            };
            // The row selection comes entirely from the caller's expression; the update itself
            // carries no key condition.
            update.Where.AddExpression(where);
            return update;
        }

        /// <summary>
        /// Builds the insert and output code DOM.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>SqlInsert.</returns>
        public SqlInsert BuildInsertAndOutputCodeDom(object obj)
        {
            var insert = BuildInsertCodeDom(obj);
            // The output returns the inserted row, including values the database filled in such as
            // a generated key or the current-UTC dates.
            insert.Output = new SqlOutput
            {
                SelectItems = GetOutputColumns(obj.GetType(), "INSERTED")
            };
            return insert;
        }

        /// <summary>
        /// Builds the dequeue code DOM.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="whereClause">The where clause.</param>
        /// <param name="orderBys">The order bys.</param>
        /// <returns>SqlDelete.</returns>
        /// <remarks>This code dom is not designed to be used in iterators</remarks>
        public SqlDelete BuildDequeueCodeDom(Type type, SqlExpression whereClause = null, OrderBy[] orderBys = null)
        {
            var table = GetTable(type);
            // Shape: DELETE FROM T WITH (hints) OUTPUT DELETED.columns WHERE T.key IN (SELECT TOP
            // 1 T.key FROM T WITH (hints) WHERE filter ORDER BY order), removing and returning one
            // row per execution.
            var delete = new SqlDelete {Table = table};
            delete.AddHints(new[] { "ROWLOCK", "UPDLOCK", "READPAST" });
            delete.Output = new SqlOutput
            {
                SelectItems = GetOutputColumns(type, "DELETED")
            };
            var subquery = new SqlQuery();

            // A separate table instance lets the subquery carry its own hints without touching the
            // outer delete's table.
            var subQueryTable = GetTable(type);
            subquery.From = new SqlFrom { Table = subQueryTable };
            subQueryTable.Hints.AddRange(new[] { "READPAST", "UPDLOCK", "ROWLOCK" });
            // TOP 1 limits each dequeue to a single row; the ordering below decides which row
            // comes first.
            subquery.Topn = new SqlTopn {Count = 1};
            // Only the first primary-key column is used; it is null when the type has no primary
            // key.
            var keyColumnName = GetKeyColumnName(type);
            subquery.Select.SelectItems.Add(new SqlSelectItemColumn
            {
                Column = new SqlColumn
                {
                    TableAlias = table.Alias ?? table.Name,
                    Name = keyColumnName
                }
            });

            // add condition
            if (whereClause != null)
                subquery.Where.AddExpression(whereClause);

            // add ordering
            if (orderBys != null)
                AddOrderBy(table, subquery.OrderBy, orderBys);

            // add delete on top/key
            var columnExpression = new SqlColumn
            {
                TableAlias = table.Alias ?? table.Name,
                Name = keyColumnName
            };
            var condition = new SqlBinaryOperator
            {
                Left = columnExpression,
                Operator = SqlBinaryOperatorType.In,
                Right = new SqlSubquery {SubQuery = subquery}
            };
            // The key IN subquery is the only condition on the delete; the caller's filter and
            // ordering apply inside the subquery.
            delete.Where.AddExpression(condition);

            return delete;
        }

        public SqlBase[] BuildDequeueWithLoadAndDelete(Type type, SqlExpression whereClause = null, OrderBy[] orderBys = null)
        {
            var table = GetTable(type);
            // This one table instance, hints included, is shared by the SELECT and the DELETE
            // below, so both render the same hints.
            table.Hints.AddRange(new[] { "READPAST", "UPDLOCK", "ROWLOCK" });
            var select = new SqlQuery
            {
                ForUpdate = true,
                Topn = new SqlTopn { Count = 1},
                From = {Table = table},
                Select = {SelectItems = GetOutputColumns(type, table.Name)}
            };

            // add condition
            if (whereClause != null)
                select.Where.AddExpression(whereClause);

            // add ordering
            if (orderBys != null)
                AddOrderBy(table, select.OrderBy, orderBys);

            // The DELETE repeats the SELECT's filter and ordering so that it targets rows chosen
            // the same way.
            var delete = new SqlDelete { Table = table };

            if (whereClause != null)
                delete.Where.AddExpression(whereClause);

            if (orderBys != null)
            {
                // Creates an ORDER BY only when the delete has none yet, then fills it with the
                // same fields as the SELECT.
                delete.OrderBy = delete.OrderBy ?? new SqlOrderBy();
                AddOrderBy(table, delete.OrderBy, orderBys);
            }
            // The caller receives the statements in execution order: load first, then delete.
            return new SqlBase[] { select, delete };
        }

        private string GetKeyColumnName(Type type)
        {
            // First primary-key property by flag, mapped to its column name; null when no property
            // is flagged.
            return GetColumns(type).Where(info => IsPrimaryKey(info)).Select(info => GetColumn(info).Name).FirstOrDefault();
        }

        private SqlSelectItemList GetOutputColumns(Type type, string prefix)
        {
            // Every column of the type, prefixed; e.g. prefix INSERTED and a property Name with no
            // ColumnName give INSERTED.Name.
            var list = new SqlSelectItemList();
            var columns = GetColumns(type);
            foreach (var info in columns)
            {
                AddColumn(list, info, prefix);
            }

            return list;
        }

        /// <summary>
        /// deprecated: use the overload that takes a filter object
        /// this builds a SELECT code dom for type, with Where condition and order by clause
        /// based from params.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="tableHints">The table hints.</param>
        /// <returns>SqlQuery.</returns>
        public SqlQuery BuildQueryCodeDom(Type type, SqlExpression filter, OrderBy[] orderBy, string[] tableHints)
        {
            var query = BuildQueryCodeDom(type);

            // add filter
            if (filter != null)
                query.Where.AddExpression(filter);

            // add sort
            if (orderBy != null)
                AddOrderBy((SqlTable)query.From.Table, query.OrderBy, orderBy);

            // add hints
            if (tableHints != null)
                (query.From.Table as SqlTable)?.Hints.AddRange(tableHints);

            return query;
        }

        /// <summary>
        /// builds a SqlQuery Dom for the Select statement with a list of all the columns to retrieve
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="forList">if set to <c>true</c> [for list].</param>
        /// <returns>SqlQuery.</returns>
        public SqlQuery BuildQueryCodeDom(Type type, bool forList = false)
        {
            // With forList true, columns flagged SkipInQueries are left out of the select list;
            // the columns carry no table prefix.
            var query = new SqlQuery
            {
                // add the table
                From = new SqlFrom {Table = GetTable(type)}
            };
            var addItem = query.Select.SelectItems;

            // add select columns
            AddColumns(addItem, type, forList);

            return query;
        }

        /// <summary>
        /// As <see cref="BuildQueryCodeDom(Type, bool)"/>, for the table in the given schema; a
        /// null schema keeps the schema of the database info.
        /// </summary>
        public SqlQuery BuildQueryCodeDom(Type type, bool forList, string schema)
        {
            var query = BuildQueryCodeDom(type, forList);
            // The schema is replaced after the select is built; a null schema leaves
            // DbInfo.TableSchema in place.
            SetSchema(query.From.Table, schema);
            return query;
        }

        /// <summary>
        /// A select of the type's columns, less those whose column names are excluded, from the
        /// named table under the given alias; the columns are qualified by the alias.
        /// </summary>
        public SqlQuery BuildSelectQueryDomWithTable(Type type, bool forList, string tableName,
            IEnumerable<string> excludedColumns, string alias)
        {
            // The given table name overrides the attribute's table name; the alias is set so the
            // columns below can be qualified by it.
            var table = GetTable(type, tableName);
            table.Alias = alias;
            var query = new SqlQuery
            {
                From = new SqlFrom {Table = table}
            };

            // Exclusions are matched against mapped column names with default case-sensitive
            // string equality; excludedColumns must not be null, so pass an empty list to exclude
            // nothing.
            foreach (var info in GetColumns(type, forList).Where(info => !excludedColumns.Contains(GetColumn(info).Name)))
            {
                AddColumn(query.Select.SelectItems, info, alias);
            }

            return query;
        }

        public SqlQuery BuildQueryCodeDomWithParams(Type type, IDbCommand command = null, bool forList = false)
        {
            SqlQuery query = BuildQueryCodeDom(type, forList);
            // Adds one parameter condition per primary-key property, and matching command
            // parameters when a command is given.
            BuildPrimaryKeyConditionWithParams(type, query.Where, command);
            return query;
        }

        /// <summary>
        /// Builds the query CodeDOM.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        internal SqlQuery BuildQueryCodeDomSortedById(Type type)
        {
            var select = BuildQueryCodeDom(type);

            // Sorting uses the key's property name as the field name, ascending; a type without a
            // primary key gets an unsorted query.
            var primaryKeyProperty = GetPrimaryKey(type);
            if (primaryKeyProperty != null)
            {
                AddOrderBy(
                    (SqlTable)select.From.Table,
                    select.OrderBy,
                    new[] { new OrderBy {FieldName = primaryKeyProperty.Name, SortOrder = SortOrder.Ascending} });
            }
            return select;
        }

        /// <summary>
        /// builds DOM condition for the primary key. Uses to create a Where clause based on column for primary key
        /// </summary>
        /// <param name="dataObjType">Type of the data object.</param>
        /// <param name="where">The where.</param>
        /// <param name="command">The command.</param>
        public void BuildPrimaryKeyConditionWithParams(Type dataObjType, SqlWhere where, IDbCommand command)
        {
            // find primary key
            foreach (PropertyInfo info in GetColumns(dataObjType).Where(item => GetColumnAttribute(item).IsPrimaryKey))
                AddCondition(where, command, info);
        }

        private void AddCondition(SqlWhere where, IDbCommand command, PropertyInfo field,
            SqlBinaryOperatorType oper = SqlBinaryOperatorType.Equal)
        {
            // A null field adds nothing, so callers can pass optional properties such as the
            // last-update or IsActive column directly.
            if (field == null)
                return;

            // The parameter is built with the WH argument, unlike SET-list parameters, which are
            // built from the property alone.
            var param = new SqlCommandParameter(field, "WH");
            var condition = new SqlBinaryOperator
            {
                Left = GetColumn(field),
                Right = param,
                Operator = oper
            };
            where.AddExpression(condition);

            // With a null command only the tree is built; with one, the parameter's type and size
            // follow the column rules in AddParameterToCommand.
            if (command != null)
            {
                AddParameterToCommand(command, param);
            }
        }

        /// <summary>
        /// Query for the rows of the type changed at or after a time. The command gets one
        /// parameter for the last-update column and, when the type has an IsActive column, a second
        /// one for it; a type without a last-update column gets only the IsActive parameter.
        /// </summary>
        public SqlQuery BuildNewItemsQueryWithParams(Type type, IDbCommand command)
        {
            var query = BuildQueryCodeDom(type);
            AddCondition(query.Where, command, GetUpdateDtTm(type), SqlBinaryOperatorType.GreaterThanEqual);
            AddCondition(query.Where, command, GetIsActive(type));
            return query;
        }

        public PropertyInfo GetIsActive(Type type)
        {
            // Matched by property name only; no column attribute is needed or checked.
            return GetColumns(type).FirstOrDefault(info => info.Name == nameof(PersistableTableBase.IsActive));
        }

        public void BuildLastUpatedCheckWithParams(Type dataObjType, SqlWhere where, IDbCommand command)
        {
            // find last update date column
            var columnInfos = GetColumns(dataObjType);
            // The first property flagged as the last-update column, or null, in which case
            // AddCondition adds nothing.
            PropertyInfo info = columnInfos.FirstOrDefault(item => GetColumnAttribute(item).IsLastUpdateDtTm);

            AddCondition(where, command, info);
        }

        private void AddColumns(SqlSelectItemList sqlCodeDomSelectItemList, Type type, bool forList)
        {
            // ok, dump out my properties here...
            foreach (PropertyInfo info in GetColumns(type, forList))
            {
                // Select columns here carry no table prefix.
                AddColumn(sqlCodeDomSelectItemList, info);
            }
        }

        private void AddColumn(SqlSelectItemList selectItems, PropertyInfo info, string prefix = null)
        {
            var column = new SqlSelectItemColumn
            {
                Column = GetColumn(info, prefix)
            };
            selectItems.Add(column);
        }

        public SqlColumn GetColumn(PropertyInfo info, string prefix = null)
        {
            // GetColumnAttribute never returns null, so a property without the attribute maps to a
            // column of its own name.
            var attribute = GetColumnAttribute(info);
            
            var column = new SqlColumn
            {
                Name = attribute.ColumnName ?? info.Name,
                TableAlias = prefix
            };
            return column;
        }

        public SqlDelete BuildDeleteWithPrimryKeyValue(Type dataObjType, object pkValue)
        {
            // The key value goes into the SQL as a constant rather than a parameter.
            SqlBinaryOperator condition = BuildPrimaryKeyConditionCodeDom(dataObjType, pkValue);
            var delete = BuildDeleteCodeDom(dataObjType);
            delete.Where.AddExpression(condition);
            return delete;
        }

        public SqlQuery BuildQueryDomWithPrimaryKeyValue(Type dataObjType, object pkValue)
        {
            SqlBinaryOperator condition = BuildPrimaryKeyConditionCodeDom(dataObjType, pkValue);
            var query = BuildQueryCodeDom(dataObjType);
            query.Where.AddExpression(condition);
            return query;
        }

        public SqlQuery BuildQueryDomWithPrimaryKeyValue(Type dataObjType, object pkValue, string schema)
        {
            var query = BuildQueryDomWithPrimaryKeyValue(dataObjType, pkValue);
            SetSchema(query.From.Table, schema);
            return query;
        }

        public SqlQuery BuildQueryDomWithNameValue(Type dataObjType, string name, object value)
        {
            // The name is used as the column name exactly as given, with no attribute mapping, and
            // the value is always typed as a string constant whatever its CLR type.
            var condition = new SqlBinaryOperator
            {
                Left = new SqlColumn(name),
                Operator = SqlBinaryOperatorType.Equal,
                Right = new SqlConstant(value, DataType.String)
            };
            var query = BuildQueryCodeDom(dataObjType);
            query.Where.AddExpression(condition);
            return query;
        }

        public SqlBinaryOperator BuildPrimaryKeyConditionCodeDom(Type dataObjType, object pkValue)
        {
            // Only the first primary-key property is used; a type without one reaches GetColumn
            // with null and throws NullReferenceException.
            var info = GetPrimaryKey(dataObjType);
            // The constant's data type comes from the key property's declared type, not from the
            // runtime type of pkValue.
            return new SqlBinaryOperator
            {
                Left = GetColumn(info),
                Right = new SqlConstant { Value = pkValue, DataType = info.PropertyType.GetDataTypeForNetType() }
            };
        }

        private PropertyInfo GetPrimaryKey(Type type)
        {
            return GetColumns(type).FirstOrDefault(info => GetColumnAttribute(info).IsPrimaryKey);
        }

        public PropertyInfo GetUpdateDtTm(Type type)
        {
            return GetColumns(type).FirstOrDefault(info => GetColumnAttribute(info).IsLastUpdateDtTm);
        }

        public SqlQuery BuildQueryDomForCount(Type type)
        {
            var query = new SqlQuery
            {
                From = new SqlFrom {Table = GetTable(type)}
            };
            // The select list holds only Count(*), so the query returns a single row with the row
            // count.
            var countFunction = new SqlFunction("Count", new SqlSnippetExpression("*"));
            query.Select.AddColumn(countFunction);
            return query;
        }

        public SqlQuery BuildQueryDomForCount(Type type, IPersistableFilter filter)
        {
            // Applies the filter's attribute conditions and raw WhereClause, but neither the
            // search text nor the ordering that BuildQueryDomForFilter adds.
            var query = BuildQueryDomForCount(type);

            // add filter conditions for the fields in the filterObj
            foreach (var info in GetFilterColumns(filter.GetType()))
            {
                AddFilter(query, info, filter);
            }
            AddUserWhere(query, filter);
            return query;
        }

        /// <summary>
        /// Builds a code dom for the query using all the attributes from the filterObj.
        /// </summary>
        /// <param name="dataObjType">Type of the data object.</param>
        /// <param name="filterObj">The filter obj.</param>
        /// <returns>SqlQuery.</returns>
        public SqlQuery BuildQueryDomForFilter(Type dataObjType, IPersistableFilter filterObj)
        {
            // List mode: columns flagged SkipInQueries are left out of the select list.
            var query = BuildQueryCodeDom(dataObjType, true);
            // A null filter yields the unfiltered, unsorted list query.
            if (filterObj == null)
                return query;

            // add filter conditions for the fields in the filterObj
            foreach (var info in GetFilterColumns(filterObj.GetType()))
            {
                AddFilter(query, info, filterObj);
            }
            AddUserWhere(query, filterObj);

            // Search text applies only when the filter is a ServerEventFilter with non-blank
            // SearchText.
            GetWhereClause(query, filterObj);

            // OrderByList must not be null; an empty list adds no ORDER BY.
            AddOrderBy(query.From.Table as SqlTable, query.OrderBy, filterObj.OrderByList.ToArray());
            return query;
        }

        /// <summary>
        /// As <see cref="BuildQueryDomForFilter(Type, IPersistableFilter)"/>, for the table in the
        /// given schema; a null schema keeps the schema of the database info.
        /// </summary>
        public SqlQuery BuildQueryDomForFilter(Type dataObjType, IPersistableFilter filterObj, string schema)
        {
            var query = BuildQueryDomForFilter(dataObjType, filterObj);
            SetSchema(query.From.Table, schema);
            return query;
        }

        private void AddOrderBy(SqlTable table, SqlOrderBy order, OrderBy[] orderBys)
        {
            // An empty array adds nothing; a null array throws, so callers check for null first.
            if (orderBys.Length == 0)
                return;

            foreach (var orderBy in orderBys)
            {
                // Each field name is emitted as given and qualified by the alias or table name;
                // e.g. FieldName Priority on table Jobs with Descending gives Jobs.Priority
                // descending.
                order.AddColumn(orderBy.FieldName, table.Alias ?? table.Name, orderBy.SortOrder == SortOrder.Ascending);
            }
        }

        private void AddUserWhere(SqlQuery query, IPersistableFilter filterObj)
        {
            // A blank WhereClause adds nothing; otherwise the text goes in unchanged as a raw
            // snippet.
            if (string.IsNullOrWhiteSpace(filterObj.WhereClause))
                return;

            query.Where.AddSnippet(filterObj.WhereClause);
        }

        public void GetWhereClause(SqlQuery query, IPersistableFilter filterObj)
        {
            // Any other filter type, or a blank search text, leaves the query unchanged.
            var evFilter = filterObj as ServerEventFilter;

            if (string.IsNullOrWhiteSpace(evFilter?.SearchText))
                return;

            var where = query.Where;
            var whereClause = new StringBuilder();

            // The whole search text condition is built as one string and added as a single
            // snippet.
            SearchTextFilter(whereClause,evFilter.SearchText);

            where.AddExpression(new SqlSnippetExpression { Text = whereClause.ToString() });
        }

        public void SearchTextFilter(StringBuilder where, string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
                return;

            int searchMessageId;
            // A numeric search also matches the row id; e.g. "42" gives (Id = 42) OR (Component
            // like '%42%' OR Message like'%42%' ).
            if (int.TryParse(searchText, out searchMessageId))
            {
                where.Append($"(Id = {searchMessageId}) OR ");
            }

            // Single quotes are doubled so the text stays inside its SQL string literal; e.g.
            // O'Hara becomes O''Hara.
            var escapedText = searchText.Replace("'", "''");

            // PostgreSQL folds unquoted identifiers to lower case, so the column names are
            // double-quoted for that provider only.
            if (DbInfo.DataProvider == DataProviderType.PostgreSql)
            {
                where.Append("(\"Component\" like '%" + escapedText + "%' OR \"Message\" like'%" + escapedText + "%' )");
                return;
            }

            where.Append("(Component like '%" + escapedText + "%' OR Message like'%" + escapedText + "%' )");

        }

        private void AddFilter(SqlQuery query, PropertyInfo info, object filterObj)
        {
            // A null filter value means the filter is unused and adds no condition.
            var obj = info.GetValue(filterObj, null);
            if (obj == null)
                return;

            // Default values of non-enum value types also mean unused: an int left at 0, a bool at
            // false or a DateTime at MinValue adds no condition; enums pass through so their
            // default member still reaches the operator logic.
            if (info.PropertyType.IsValueType && !info.PropertyType.IsEnum && obj.Equals(Activator.CreateInstance(info.PropertyType)))
                return;

            // The operator comes from the filter attribute; DateRange and InList need their own
            // condition shapes and branch off here.
            SqlBinaryOperatorType binaryOperator = GetOperator(info);
            if (binaryOperator == SqlBinaryOperatorType.Between)
            {
                // A DateRange filter property must hold a DateRangeType value for this cast.
                AddDuringFilter(query, info, (DateRangeType) obj, filterObj);
                return;
            }

            if (binaryOperator == SqlBinaryOperatorType.In)
            {
                AddInList(query, info, obj);
                return;
            }

            // The filter value is converted like a column value; a value that converts to null
            // becomes SqlNull and is skipped rather than compared.
            SqlExpression expression = GetValue(info, filterObj);
            if (expression == null || expression is SqlNull)
                return;

            // The column is qualified by the filter type's table name, resolved through
            // GetFilterColumn.
            var column = GetFilterColumn(info);
            var sqlBinary = new SqlBinaryOperator
            {
                Left = column,
                Right = expression,
                Operator = binaryOperator
            };

            query.Where.AddExpression(sqlBinary);
        }

        private void AddDuringFilter(SqlQuery query, PropertyInfo info, DateRangeType rangeType, object filterObject)
        {
            // DateRangeType.All adds no condition.
            if (rangeType == DateRangeType.All)
                return;

            var csFilter = filterObject as ServerEventFilter;

            // Named ranges get their bounds from GetDateFromTo; CustomRange then replaces them
            // with the ServerEventFilter's FromDate and ToDate.
            var dateRange = rangeType.GetDateFromTo();
            if (rangeType == DateRangeType.CustomRange)
            {
                dateRange.From = (DateTime)csFilter?.FromDate;
                dateRange.To = (DateTime)csFilter?.ToDate;
            }

            // BETWEEN includes both bounds, so rows dated exactly at From or To match.
            var between = new SqlBetween
            {
                Expression = GetFilterColumn(info),
                From = new SqlConstant { Value = dateRange.From, DataType = DataType.Date},
                To = new SqlConstant { Value = dateRange.To, DataType = DataType.Date},
            };
            query.Where.AddExpression(between);
        }

        public SqlColumn GetFilterColumn(PropertyInfo info)
        {
            // The table comes from the property's reflected type, the filter class, which must
            // carry a PersistableTableAttribute or GetTable throws.
            var table = GetTable(info.ReflectedType);
            PersistableFilterColumnAttribute attribute = GetFilterColumnAttribute(info);

            // The filter attribute's ColumnName names the target column; without it the filter
            // property's own name is used.
            var column = new SqlColumn
            {
                Name = attribute.ColumnName ?? info.Name,
                TableAlias = table.Name
            };
            return column;
        }

        private void AddInList(SqlQuery query, PropertyInfo info, object obj)
        {
            SqlInList inList = null;
            var enumerable = obj as IEnumerable;

            // Any enumerable value becomes an IN list of its items; a [Flags] enum becomes an IN
            // list of its set members; any other value adds no condition.
            if (enumerable != null)
            {
                inList = GetInList(info, enumerable);
            }
            else if (obj.GetType().IsEnum &&
                     obj.GetType().GetCustomAttributes(typeof(FlagsAttribute), true).FirstOrDefault() != null)
            {
                inList = GetIntListForFlags(info, obj);
            }

            // An empty list adds nothing rather than an empty IN ( ).
            if (inList != null && inList.InItems.Count > 0)
            {
                query.Where.AddExpression(new SqlBinaryOperator
                {
                    Left = GetColumn(info),
                    Operator = SqlBinaryOperatorType.In,
                    Right = inList
                });
            }
        }

        /// <summary>
        /// this method fills sql in list with choices from list property .
        /// skips the null entries as well gets their resolved type
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="obj">The obj.</param>
        /// <returns>SqlInList.</returns>
        private SqlInList GetInList(PropertyInfo info, IEnumerable obj)
        {
            var inList = new SqlInList();

            // The element type of the property's collection type sets the list's data type, the
            // same on every iteration.
            Type type = NetMetaBuilder.GetCollectionType(info.PropertyType);
            foreach (var item in obj.Cast<object>().Where(item => item != null))
            {
                inList.DataType = type.GetDataTypeForNetType();
                // Each item is converted like a column value, so enums become names or numbers
                // according to IsUseEnumValue.
                SqlExpression processedValueExpression = GetProcessedValueExpression(info, item);
                inList.InItems.Add(processedValueExpression);
            }

            return inList;
        }

        /// <summary>
        /// this method fills sql in list with choices from enum flag values.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="input">The input.</param>
        /// <returns>SqlInList.</returns>
        private SqlInList GetIntListForFlags(PropertyInfo info, object input)
        {
            // Both casts unbox to int, so the enum's underlying type must be int; any other
            // underlying type throws InvalidCastException.
            var intValue = (int)input;

            var inList = new SqlInList();
            foreach (int item in Enum.GetValues(input.GetType()))
            {
                // Every member whose bits overlap the value is listed; e.g. with Read = 1, Write =
                // 2, All = 3 and value 1, both Read and All match (1 & 3 = 1), while a member
                // equal to 0 never matches.
                if ((intValue & item) != 0)
                {
                    // this is IN list that builds a string enum based on its flags
                    SqlExpression processedValueExpression = GetProcessedValueExpression(info, Enum.ToObject(input.GetType(), item));
                    inList.InItems.Add(processedValueExpression);
                }
            }

            return inList;
        }

        private SqlBinaryOperatorType GetOperator(PropertyInfo info)
        {
            SqlBinaryOperatorType binaryOperator;
            var attribute =
                (PersistableFilterColumnAttribute) info.GetCustomAttributes(typeof(PersistableFilterColumnAttribute), true).FirstOrDefault();
            // A property without the filter attribute compares with equality.
            if (attribute == null)
            {
                return SqlBinaryOperatorType.Equal;
            }

            // One-to-one mapping from filter operators to SQL operators; DateRange and InList
            // select the special BETWEEN and IN handling in AddFilter, and any unlisted operator
            // falls back to equality.
            switch (attribute.Operator)
            {
                case FilterOperator.Equal:
                    binaryOperator = SqlBinaryOperatorType.Equal;
                    break;
                case FilterOperator.GreaterThan:
                    binaryOperator = SqlBinaryOperatorType.GreaterThan;
                    break;
                case FilterOperator.GreaterThanEqual:
                    binaryOperator = SqlBinaryOperatorType.GreaterThanEqual;
                    break;
                case FilterOperator.LessThan:
                    binaryOperator = SqlBinaryOperatorType.LessThan;
                    break;
                case FilterOperator.LessThanEqual:
                    binaryOperator = SqlBinaryOperatorType.LessThanOrEqual;
                    break;
                case FilterOperator.DateRange:
                    binaryOperator = SqlBinaryOperatorType.Between;
                    break;
                case FilterOperator.InList:
                    binaryOperator = SqlBinaryOperatorType.In;
                    break;
                default:
                    binaryOperator = SqlBinaryOperatorType.Equal;
                    break;
            }
            return binaryOperator;
        }

        public IEnumerable<PropertyInfo> GetColumns(Type type, bool forList = false)
        {
            // Every persistable member is a public instance property; the builders and
            // SetParameterValues all enumerate this same sequence, so their positional parameter
            // indexes line up.
            PropertyInfo[] tPropertyInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var info in tPropertyInfos)
            {
                // Properties lacking either accessor are skipped: values must be both read for
                // saving and written when loading.
                if (info.SetMethod == null || info.GetMethod == null)
                {
                    continue;
                }

                // Explicitly ignored properties never become columns in any statement built here.
                if (
                    info.GetCustomAttributes(typeof(PersistableColumnIgnoreAttribute), true).FirstOrDefault() !=
                    null)
                {
                    continue;
                }

                // List mode additionally drops columns flagged SkipInQueries.
                if (forList && IsSkipInList(info))
                    continue;
                yield return info;
            }
        }
        private IEnumerable<PropertyInfo> GetFilterColumns(Type type)
        {
            // Any public instance property carrying the filter column attribute counts, whether or
            // not it has a setter.
            var tPropertyInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var info in tPropertyInfos)
            {
                var filterColumnAtt = GetFilterColumnAtt(info);
                if (filterColumnAtt == null)
                    continue;
                yield return info;
            }
        }

        private static PersistableFilterColumnAttribute GetFilterColumnAtt(PropertyInfo info)
        {
            return (PersistableFilterColumnAttribute) info.GetCustomAttributes(typeof(PersistableFilterColumnAttribute), true)
                .FirstOrDefault();
        }

        internal PropertyInfo GetSystemGeneratedField(Type type)
        {
            // Null when no column of the type is flagged SystemGenerated.
            return GetColumns(type).FirstOrDefault(IsSystemGenerated);
        }

        private static PersistableColumnAttribute GetColumnAttribute(PropertyInfo info)
        {
            // Falls back to the shared Null attribute, so callers can read flags without null
            // checks.
            return (PersistableColumnAttribute) info.GetCustomAttributes(typeof(PersistableColumnAttribute), true)
                       .FirstOrDefault() ??
                   PersistableColumnAttribute.Null;
        }

        private PersistableFilterColumnAttribute GetFilterColumnAttribute(PropertyInfo info)
        {
            // Same fallback as GetColumnAttribute, with the shared Null filter attribute.
            return (PersistableFilterColumnAttribute)info.GetCustomAttributes(typeof(PersistableFilterColumnAttribute), true)
                       .FirstOrDefault() ??
                   PersistableFilterColumnAttribute.Null;
        }

        private void BuildKeyWhere(SqlWhere where, object obj)
        {
            // One condition per primary-key property, in GetColumns order, for composite keys too.
            foreach (PropertyInfo info in from i in GetColumns(obj.GetType())
                                          let attribute = GetColumnAttribute(i)
                                          where attribute.IsPrimaryKey
                                          select i)
            {
                // Key values go through GetValue, so an enum key is written as its name or number
                // and a DateTime.MinValue key as SqlNull.
                AddWhereCondition(where, info, GetValue(info, obj));
            }
        }

        private void AddWhereCondition(SqlWhere where, PropertyInfo info, SqlExpression value)
        {
            var condition = new SqlBinaryOperator
            {
                Left = GetColumn(info),
                Operator = SqlBinaryOperatorType.Equal,
                Right = value
            };
            where.AddExpression(condition);
        }

        private void BuildDmlColumns(object obj, ICollection<SqlColumnValue> cvs, bool isInsert)
        {
            // Every column is included; the per-column rules live in AddColumn and GetValue.
            var columns = GetColumns(obj.GetType());
            foreach (var info in columns)
            {
                AddColumn(cvs, info, obj, isInsert);
            }
        }

        private void BuildDmlColumnsWithParams(Type type, IList<SqlColumnValue> cvs, bool isInsert, IDbCommand command)
        {
            // Updates drop insert-only columns here, mirroring ExcludeInInsertUpdateStatements on
            // the value side.
            foreach (var info in GetColumns(type).Where(item=> isInsert || !IsInsertOnly(item)))
            {
                AddDmlColumnWithParam(cvs, info, isInsert, command);
            }
        }

        private void AddColumn(ICollection<SqlColumnValue> cvs, PropertyInfo info, object obj, bool isInsert)
        {
            var column = GetColumn(info);

            // Ordinary columns take their value from the object, or a special value for date
            // columns.
            if (!IsSystemGenerated(info))
            {
                cvs.Add(new SqlColumnValue { Column = column, Value = GetValue(info, obj, isInsert)});
                return;
            }

            // When the database generates the key, the column is left out and the database fills
            // it.
            if (Provider.SupportsSystemGeneratedKeys)
                return;

            // add the sequence for IDENTITY simulation in Postgre
            AddSequenceColumn(cvs, info, isInsert, column);
        }

        internal string GetSequenceName()
        {
            // Reads the builder's own SystemGeneratedColumn, so the name follows the builder's
            // Type rather than the statement's type.
            var column = GetColumn(SystemGeneratedColumn);
            var sequenceAttribute = SystemGeneratedColumn.GetCustomAttributes(typeof(PersistableColumnAttribute)).FirstOrDefault() as PersistableColumnAttribute;
            // An explicit SequenceName on the column attribute wins.
            if(sequenceAttribute?.SequenceName != null)
                return sequenceAttribute.SequenceName;
            
            // Default name: a builder for type Invoice with system-generated column Number gives
            // Invoice_Number_Seq.
            return $"{Type.Name}_{column.Name}_Seq";
        }

        private void AddSequenceColumn(ICollection<SqlColumnValue> cvs, PropertyInfo info, bool isInsert, SqlColumn column)
        {
            // The sequence name is computed from the builder's Type even when the column belongs
            // to the statement's type.
            var seqName = GetSequenceName();
            // INSERT INTO T (NVAL,...) VALUES (NEXTVAL('T_NVAL_SEQ'),...)
            if (!isInsert || !IsSystemGenerated(info))
                return;

            // The sequence is qualified by DbInfo.Schema, not by the table schema used for tables.
            var sqlSequenceName = new SqlSequenceNextValue()
            {
                Name = new SqlObject() { Schema = DbInfo.Schema, Name = seqName }
            };
            cvs.Add(new SqlColumnValue { Column = column, Value = sqlSequenceName });
        }

        private void AddDmlColumnWithParam(ICollection<SqlColumnValue> cvs, PropertyInfo info, bool isInsert,
            IDbCommand command)
        {
            var column = GetColumn(info);
            if (IsSystemGenerated(info))
            {
                // System-generated columns never appear in an update's SET list.
                if (!isInsert)
                    return;

                // On providers with generated keys the column is left out entirely and gets no
                // parameter.
                if (!Provider.SupportsSystemGeneratedKeys) 
                    // add the sequence for IDENTITY simulation in Postgre
                    AddSequenceColumn(cvs, info, true, column);

                return;
            }

            // Date columns may come back as the UTC function snippet; only real parameters are
            // added to the command.
            SqlExpression sqlCodeDomExpressionBase = BuildParameter(info, isInsert);

            if (command != null && sqlCodeDomExpressionBase is SqlCommandParameter)
            {
                AddParameterToCommand(command, (SqlCommandParameter) sqlCodeDomExpressionBase);
            }

            // Since table name is included in main DML code dom, we don need it in the column in the insert
            column.TableAlias = null;
            // Each parameterized column keeps its place in the column list whether its value is a
            // parameter or a snippet.
            var value = new SqlColumnValue {Column = column, Value = sqlCodeDomExpressionBase};
            cvs.Add(value);
        }

        public void SetParameterValues(IDbCommand command, object obj, bool isInsert)
        {
            // This exclusion mirrors the builders: system-generated and last-update always,
            // create-date on insert and insert-only on update, so the remaining properties line up
            // with the command's first parameters.
            var columnInfo = GetColumns(obj.GetType()).Where(info=> !ExcludeInInsertUpdateStatements(info, isInsert));
            
            // get value for each property
            var values = columnInfo.Select(info=> GetProcessedValue(info, info.GetValue(obj)));

            // Example update with a system-generated primary key Id, Name, Created (create date),
            // Updated (last update) and an XML data field: Name is 0, Created 1, XML 2, Id 3 and
            // Updated 4.
            var index = 0;

            // set parameterized value
            foreach (var value in values)
            {
                // Values are set by index, not by name, so the order of the loop must match the
                // order parameters were added.
                Provider.SetParameterValue(command, index, value);
                index++;
            }

            // set xml data
            index = SetXmlDataParameter(command, index, obj);

            // set where clause parameters
            if (!isInsert)
                SetWhereClauseParameters(command, obj, index);
        }

        private bool ExcludeInInsertUpdateStatements(PropertyInfo info, bool isInsert)
        {
            var attribute = GetColumnAttribute(info);

            // System-generated values come from the database or a sequence, never from a
            // parameter.
            if (attribute.IsSystemGenerated)
                return true;

            // for updates, exclude insert-only columns
            if (!isInsert && attribute.IsInsertOnly)
                return true;

            // for inserts, exclude create date
            if (isInsert && attribute.IsCreateDtTm)
                return true;

            // exclude last update date
            if (attribute.IsLastUpdateDtTm)
                return true;

            return false;
        }

        public int SetXmlDataParameter(IDbCommand command, int index, object obj)
        {
            // Types without an XML data field consume no index.
            var xmlDataField = GetXmlDataField(obj.GetType());
            if (String.IsNullOrWhiteSpace(xmlDataField))
                return index;

            // The whole object is serialized into the one XML parameter.
            Provider.SetParameterValue(command, index, XmlConverter.GetXml(obj));
            return index + 1;
        }

        public int SetWhereClauseParameters(IDbCommand command, object obj, int startIndex = 0)
        {
            var index = startIndex;

            // setup where clause based on primary key
            var columns = GetColumns(obj.GetType());
            // Primary-key values fill the WH parameters, in the same order
            // BuildPrimaryKeyConditionWithParams added them.
            foreach (var info in columns.Where(info => GetColumnAttribute(info).IsPrimaryKey))
            {
                object value = GetProcessedValue(info, info.GetValue(obj));
                Provider.SetParameterValue(command, index, value);
                index++;
            }

            // Must match the flag's value when the command was built, or the index count differs.
            if (!AddUpdateDtTmToWhereClause)
                return index;

            PropertyInfo updateDtTm = columns.FirstOrDefault(item => GetColumnAttribute(item).IsLastUpdateDtTm);
            if (updateDtTm == null)
                return index;

            object val = GetProcessedValue(updateDtTm, updateDtTm.GetValue(obj));
            // A null last-update value is sent as DBNull.Value.
            Provider.SetParameterValue(command, index, val ?? DBNull.Value);
            index++;

            // Returns the next free index; e.g. starting at 3 with one key and a last-update
            // column returns 5.
            return index;
        }

        private void AddParameterToCommand(IDbCommand command, SqlCommandParameter sqlParam)
        {
            // add parameters to the command
            CoreDbType dbType;
            // Nullable property types are unwrapped first, so int? is typed like int.
            Type type = sqlParam.Property.PropertyType.GetUnderlyingNullableType();
            var colAttributes = GetColumnAttribute(sqlParam.Property);

            // Precedence: enum storage, then an explicit DbType, then the ToString flag, then the
            // CLR type; the XML flag and the SQL Server date rule then override the result.
            if (type.IsEnum)
            {
                // the storage type determines the datatype of the param used to store the value
                dbType = colAttributes.EnumStorage == EnumStorage.Name
                               ? CoreDbType.NVarChar
                               : CoreDbType.Int32;
            }
            else if (colAttributes.DbType != CoreDbType.Unsupported)
            {
                dbType = colAttributes.DbType;
            }
            else if (colAttributes.ColumnFlags.HasFlag(PersistableColumnFlags.ToString))
            {
                dbType = CoreDbType.NVarChar;
            }
            else
            {
                dbType = type.GetCoreDbType();
            }

            if (colAttributes.ColumnFlags.HasFlag(PersistableColumnFlags.Xml))
            {
                dbType = CoreDbType.Xml;
            }

            // Setting DbType as DateTimeOffset to capture precise milliseconds upto 6 digits.
            if (colAttributes.IsCreateDtTm || colAttributes.IsLastUpdateDtTm)
            {
                if (Provider.ProviderType == DataProviderType.SqlServer)
                {
                    dbType = CoreDbType.DateTimeWithZone;
                }
            }

            // A type with no mapping stops the build with an exception naming the type, property
            // and declaring class.
            if (dbType == CoreDbType.Unsupported)
            {
                throw new CPException(string.Format(Localizable.Messages.TypeP0ForPropertyP1InObjectP2IsNotSupported.Text, type.FullName, sqlParam.Property.Name, sqlParam.Property.DeclaringType));
            }

            var param = (IDbDataParameter) Provider.CreateParameter(sqlParam.Name, dbType);
            if (colAttributes.Length != 0)
            {
                // A zero length leaves the provider's default size.
                param.Size = colAttributes.Length;
            }
            if (colAttributes.Precision != 0)
            {
                // Precision is cast to byte, so only values 0 to 255 carry over unchanged.
                param.Precision = (byte) colAttributes.Precision;
            }
            command.Parameters.Add(param);
        }

        private SqlExpression BuildParameter(PropertyInfo info, bool isInsert)
        {
            var attribute = GetColumnAttribute(info);

            // Date columns get the UTC function instead of a parameter; everything else becomes a
            // parameter built from the property.
            SqlExpression attributeExpression = GetSpecialValue(Provider, attribute, isInsert);
            return attributeExpression ?? new SqlCommandParameter(info);
        }

        private SqlExpression GetValue(PropertyInfo info, object obj, bool isInsert = false)
        {
            var attribute = GetColumnAttribute(info);

            // Special values beat the property's own value, so on insert a create-date column
            // ignores whatever the object holds.
            SqlExpression specialValue = GetSpecialValue(Provider, attribute, isInsert);
            if (specialValue != null)
                return specialValue;

            // just get the regular value of the property
            SqlExpression processedValueExpression = GetProcessedValueExpression(info, info.GetValue(obj, null));

            if (processedValueExpression == null && isInsert)
                return new SqlNull();

            return processedValueExpression;
        }

        public object GetParameterValue(PropertyInfo info, object obj)
        {
            // Same conversion as the column values, for callers that set parameters themselves.
            return GetProcessedValue(info, info.GetValue(obj, null));
        }

        private static SqlExpression GetSpecialValue(IDbProvider provider, PersistableColumnAttribute attribute, bool isInsert)
        {
            // On insert a system-generated column gets NULL, leaving the database to fill it.
            if (attribute.IsSystemGenerated && isInsert)
            {
                // if so, just return db-defined value
                return new SqlNull();
            }

            // Create date: UTC function on insert only; on update the object's stored value is
            // written back.
            if (attribute.IsCreateDtTm)
            {
                if (isInsert)
                {
                    // return current date
                    return new SqlSnippetExpression {Text = provider.CurrentUtcDateFunction};
                }
            }
            else if (attribute.IsLastUpdateDtTm)
            {
                // return current date
                return new SqlSnippetExpression {Text = provider.CurrentUtcDateFunction};
            }

            return null;
        }

        private SqlExpression GetProcessedValueExpression(PropertyInfo info, object value)
        {
            // Values that convert to null become SqlNull, so the expression is never null.
            value = GetProcessedValue(info, value);

            if (value != null)
            {
                // The constant's data type follows the converted value, so an enum stored by name
                // becomes a string constant.
                return new SqlConstant {DataType = value.GetType().GetDataTypeForNetType(), Value = value};
            }

            return new SqlNull();
        }

        private object GetProcessedValue(PropertyInfo info, object value)
        {
            var attribute = (PersistableColumnAttribute) info.GetCustomAttributes(typeof(PersistableColumnAttribute), true).FirstOrDefault();
            // System-date columns always get the application's current UTC time, even when the
            // property holds null or another date.
            if (attribute != null && attribute.IsSystemDate)
            {
                return DateTime.UtcNow;
            }

            if (value == null)
            {
                return null;
            }

            if (DoNotSaveInitValueForValueTypes(info, value))
                return null; // never: a property type is never the open Nullable<>, so 0 and false are saved (NOT NULL columns need them)

            if (value is DateTime)
            {
                var dateTime = (DateTime) value;
                // DateTime.MinValue is stored as NULL rather than as the earliest date.
                if (dateTime == DateTime.MinValue)
                    return null;
            }

            // XML flag first: the value is serialized with the property's declared type; otherwise
            // enums and ToString columns are converted.
            if (IsXml(info))
            {
                // store as xml
                value = XmlConverter.ClassObjectToXml(value, info.PropertyType);
            }
            else if (value.GetType().IsEnum)
            {
                value = GetEnumValue(info, value);
            }
            else if (IsToString(info))
            {
                value = value.ToString();
            }

            // don't store init values of value types
            if (value == null || info.PropertyType.IsValueType && value == info.PropertyType.GetInitValue(true))
                return null;

            // The converted value may be a string, an int or the original object, depending on the
            // branches above.
            return value;
        }

        private static bool DoNotSaveInitValueForValueTypes(PropertyInfo info, object value)
        {
            // Only the open generic Nullable<> definition would match this type test.
            return info.PropertyType == typeof(Nullable<>) && !info.PropertyType.IsEnum
                   && value.Equals(Activator.CreateInstance(info.PropertyType))
                   && !IsSaveInitValue(info);
        }

        private object GetEnumValue(PropertyInfo info, object value)
        {
            // Flags enums stored by name become their ToString form, e.g. "Read, Write"; plain
            // enums use Enum.GetName, e.g. "Read".
            if (info.PropertyType.GetCustomAttributes(typeof(FlagsAttribute), false).Length != 0)
            {
                if (IsUseEnumValue(info))
                {
                    // Flags enums stored by value become their combined int, e.g. Read | Write
                    // with Read = 1 and Write = 2 gives 3.
                    return Convert.ToInt32(value);
                }
                
                return value.ToString();
            }
                
            if (IsUseEnumValue(info))
            {
                return Convert.ToInt32(value);
            }

            return Enum.GetName(value.GetType(), value);   
        }

        internal bool IsUseEnumValue(PropertyInfo info)
        {
            var filterAtt = GetFilterColumnAttribute(info);
            if (filterAtt == null)
                return false;

            // The property is looked up by name on the builder's own Type; e.g. a filter property
            // StatusFilter with ColumnName Status reads the column attribute of Type.Status.
            var colProperty = Type.GetProperty(filterAtt.ColumnName ?? info.Name);
            var colAtt = colProperty == null ? null : GetColumnAttribute(colProperty);
            
            // handle non-filter properties
            if (colAtt == null)
                return false;

            // Only an explicit EnumStorage.Value stores enums as numbers; anything else stores
            // names.
            return colAtt.EnumStorage == EnumStorage.Value;
        }

        private static bool IsSkipInList(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.SkipInQueries);
        }

        private static bool IsInsertOnly(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.InsertOnly);
        }

        private static bool IsSaveInitValue(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.SaveInitValuesForValueType);
        }

        /// <summary>
        /// The XML flag makes GetProcessedValue serialize the value and AddParameterToCommand use
        /// the XML db type.
        /// </summary>
        internal static bool IsXml(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.Xml);
        }

        internal static bool IsJson(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.Json);
        }

        internal static bool IsCompressedXml(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.CompressedXml);
        }

        internal static bool IsToString(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.ToString);
        }

        internal static bool IsSystemGenerated(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.SystemGenerated);
        }

        internal bool IsPrimaryKey(PropertyInfo info)
        {
            return GetColumnAttribute(info).ColumnFlags.HasFlag(PersistableColumnFlags.PrimaryKey);
        }

        private SqlTable GetTable(Type type, string tableName = null, string schema = null)
        {

            // The attribute is read without inheritance, so a derived type needs its own
            // PersistableTableAttribute.
            var tableAttribute = type.GetCustomAttributes(typeof(PersistableTableAttribute), false).FirstOrDefault() as PersistableTableAttribute;
            if (tableAttribute == null)
                throw new CPException(string.Format(Localizable.Messages.ObjectP0DoesNotDefineAPersistableTableAttribute.Text, type.FullName));

            // Name precedence: explicit table name, then the attribute's TableName, then the
            // type's name; schema falls back to DbInfo.TableSchema.
            var table = new SqlTable
            {
                Name = tableName ?? tableAttribute.TableName ?? type.Name,
                Schema = schema ?? DbInfo.TableSchema
            };
            // A new instance per call, so callers can change its alias or hints without affecting
            // other statements.
            return table;
        }

        private static void SetSchema(SqlBase table, string schema)
        {
            // A null schema, or a non-table source, leaves the table unchanged.
            if (schema != null && table is SqlTable sqlTable)
                sqlTable.Schema = schema;
        }

        /// <summary>
        /// The XML data field of the type this builder was made for.
        /// </summary>
        public string GetXmlDataField() => GetXmlDataField(Type);

        private string GetXmlDataField(Type type)
        {
            // Reads attributes without inheritance, like GetTable; null when the type has no table
            // attribute or no XmlDataField.
            var attributes = type.GetCustomAttributes(false);
            var tableAttribute = attributes.OfType<PersistableTableAttribute>().FirstOrDefault();
            return tableAttribute?.XmlDataField;
        }

        public TableInfo GetTableInfo(Type type, string tableName = null)
        {
            return GetTableInfo(type, DbInfo, tableName);
        }

        public static TableInfo GetTableInfo(Type type, DatabaseInfo dbInfo, string tableName = null)
        {
            // Same lookup and name precedence as GetTable, but as a TableInfo and always with the
            // database info's table schema.
            var tableAttribute = type.GetCustomAttributes(typeof(PersistableTableAttribute), false).FirstOrDefault() as PersistableTableAttribute;
            if (tableAttribute == null)
                throw new CPException(string.Format(Localizable.Messages.ObjectP0DoesNotDefineAPersistableTableAttribute.Text, type.FullName));

            return new TableInfo
            {
                Name = tableName ?? tableAttribute.TableName ?? type.Name,
                Schema = dbInfo.TableSchema
            };
        }

        public Selmerel.Core.Table BuildTable(Type type, string tableName, string schema = null)
        {
            var tableInfo = GetTableInfo(type, tableName);
            // An explicit schema replaces the database info's table schema.
            if (schema != null)
                tableInfo.Schema = schema;
            var table = new Selmerel.Core.Table
            {
                Name = tableInfo.Name,
                Schema = tableInfo.Schema
            };

            // Every persistable column becomes a table column, including system-generated ones.
            foreach (var propInfo in GetColumns(type))
            {
                table.Columns.Add(BuildColumn(propInfo));
            }
            return table;
        }

        private TableColumn BuildColumn(PropertyInfo propInfo)
        {
            PersistableColumnAttribute columnAttribute = GetColumnAttribute(propInfo);
            Type type = propInfo.PropertyType;
            // An explicit DbType on the column attribute wins; otherwise the property's CLR type
            // decides.
            CoreDbType dbtype = columnAttribute.DbType == CoreDbType.Unsupported
                                    ? type.GetCoreDbType()
                                    : columnAttribute.DbType;
            // The provider's type processor maps the core type to this database's own type name.
            string typeName = DbInfo.GetProvider().DbTypeProcessor.GetDbDataType(dbtype, DbInfo).Name;
            var column = new TableColumn
            {
                Name = columnAttribute.ColumnName ?? propInfo.Name,
                IsSystemGenerated = columnAttribute.IsSystemGenerated,
                AllowsNull = !columnAttribute.IsNotNull,
                DataType = type.GetDataTypeForNetType(),
                CoreDbType = dbtype,
                DbDataTypeName = typeName,
                Length = columnAttribute.Length,
                DecimalLength = columnAttribute.Precision,
                IsPrimaryKey = columnAttribute.IsPrimaryKey,
            };
            return column;
        }

        public SqlCreateTable BuildCreateTable(Type type, string tableName = null, Func<PropertyInfo, bool> filter = null)
        {
            TableInfo tableInfo = GetTableInfo(type, tableName);
            var createTable = new SqlCreateTable
            {
                Name = tableInfo.Name
            };
            foreach (var column in GetColumns(type))
            {
                // The filter keeps the columns for which it returns true; without a filter every
                // column is created.
                if (filter != null && !filter(column))
                    continue;
                createTable.Columns.Add(BuildCreateColumn(column));
            }

            return createTable;
        }

        public SqlBase BuildDropTable(Type type, string tableName = null)
        {
            TableInfo tableInfo = GetTableInfo(type, tableName);
            // The drop statement is the provider's own script, carried as raw SQL text.
            return new SqlSnippet
            {
                Text = Provider.GetDropTableScript(tableInfo)
            };
        }

        private SqlCreateColumn BuildCreateColumn(PropertyInfo column)
        {
            var columnAttribute = GetColumnAttribute(column);

            // A system-generated column becomes an identity column in the create statement.
            return new SqlCreateColumn
            {
                Name = columnAttribute.ColumnName ?? column.Name,
                IsIdentity = columnAttribute.IsSystemGenerated,
                IsNotNull = columnAttribute.IsNotNull,
                ColumnType = BuildColumnType(column, columnAttribute)
            };
        }

        private SqlCreateColumnType BuildColumnType(PropertyInfo column, PersistableColumnAttribute attribute)
        {
            // The type name is the core db type's enum member name, e.g. NVarChar, taken from the
            // attribute or derived from the CLR type.
            return new SqlCreateColumnType
            {
                TypeName = attribute.DbType == CoreDbType.Unsupported ? column.PropertyType.GetCoreDbType().ToString() : attribute.DbType.ToString(),
                Length = attribute.Length,
                Precision = attribute.Precision
            };
        }

        internal SqlQuery BuildModifiedSinceCodeDom(Type type, object primaryKey, DateTime updateDtTm)
        {
            var query = BuildExistsCodeDom(type, primaryKey);
            var updateDtTmProp = GetUpdateDtTm(type);
            // The type must have a last-update column; the query returns a row only if that row
            // changed after updateDtTm.
            query.Where.AddExpression(new SqlBinaryOperator
            {
                Left = GetColumn(updateDtTmProp),
                Operator = SqlBinaryOperatorType.GreaterThan,
                Right = new SqlConstant()
                {
                    DataType = DataType.Date,
                    Value = updateDtTm
                }
            });
            return query;
        }

        internal SqlQuery BuildExistsCodeDom(Type type, object primaryKey)
        {
            // The key condition compares with a constant, not a parameter.
            var where = BuildPrimaryKeyConditionCodeDom(type, primaryKey);
            var typeTable = GetTableInfo(type);
            var query = new SqlQuery()
            {
                Select = new SqlSelect()
                {
                    SelectItems =
                    {
                        new SqlSelectItemExpression(new SqlConstant
                        {
                            DataType = DataType.String,
                            Value = "x"
                        })
                    }
                },
                From = new SqlFrom()
                {
                    Table = new SqlTable()
                    {
                        Name = typeTable.Name,
                        Schema = typeTable.Schema
                    }
                }
            };
            // Shape: SELECT 'x' FROM T WHERE key = value; a row comes back only if the key exists.
            query.Where.AddExpression(where);
            return query;
        }
    }
}
