/*
 * Builds and runs the list query for API client log rows, shaped by an ApiClientLogFilter.
 * GetApiLogs gets a SqlQuery from BuildApiLogsListQuery and passes it to RunQuery. That query
 * selects the ApiClientLogItemList columns from ApiLogs and then gains WHERE terms, a TOP count
 * and ORDER BY columns. Filter properties that carry PersistableFilterColumnAttribute are read by
 * reflection. Each becomes a comparison, an IN list or a date BETWEEN, decided by the attribute's
 * operator, and all are joined with AND. Free search text is added last as a raw SQL snippet in
 * the dialect ApiClientLogDbProvider picks for the database provider.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server
{
    public class ApiClientLogDbProvider
    {
        /// <summary>
        /// Only PostgreSql gets the PostgreSQL dialect, and every other provider gets the SQL
        /// Server form. Both append to the given builder instead of replacing what it already
        /// holds.
        /// </summary>
        public static void BuildSearchTextFilter(DataProviderType dbInfoDataProvider, StringBuilder where, string searchText)
        {
            if (dbInfoDataProvider == DataProviderType.PostgreSql)
            {
                var postGreSqlSearch = new PostGreSqlSearch();
                postGreSqlSearch.AddPostgreSql(where, searchText);
            }
            else
            {
                var sqlServerSearch = new SqlServerSearch();
                sqlServerSearch.AddSqlServerSql(where, searchText);
            }
        }
    }

    public class ApiClientLogPersister : DbPersisterWithParams<ApiClientLogItem>
    {
        public ApiClientLogPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
            _TableInfo = new SqlTable("ApiLogs", DbInfo.TableSchema, DbInfo.Database);
        }

        public ApiClientLogPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
        {
            _TableInfo = new SqlTable("ApiLogs", DbInfo.TableSchema, DbInfo.Database);
        }

        /// <summary>
        /// Its Name is used as the TableAlias of every filter column, which keeps WHERE terms
        /// consistent with the "ApiLogs" default alias set in SelectListQuery.
        /// </summary>
        readonly SqlTable _TableInfo;

        public IEnumerable<ApiClientLogItem> GetApiLogs(ApiClientLogFilter filter, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            // The filter must be non-null, because property values are read from it by reflection
            // and OrderByList is dereferenced directly.
            var query = BuildApiLogsListQuery(filter);
            return RunQuery(query, connection, transaction);
        }

        private SqlQuery BuildApiLogsListQuery(ApiClientLogFilter filter)
        {
            var query = SelectListQuery();

            // WHERE terms go in first, then the TOP count, then ORDER BY. Each step only adds to
            // its own part of the query, so the order matters only for readability.
            GetWhereClause(query, filter);
            SetTopNRecords(query, filter);
            AddOrderBy(query.From.Table as SqlTable, query.OrderBy, filter.OrderByList.ToArray());

            return query;
        }
        SqlQuery SelectListQuery()
        {
            SqlQuery query = new SqlQuery("ApiLogs");
            query.Select.DefaultTableAlias = "ApiLogs";

            // The selected columns are the property names of ApiClientLogItemList, so a property
            // added there becomes a selected column and must exist in the table.
            var propertyInfos = ApiClientLogItemList.GetPropertiesInfo();
            propertyInfos.ForEach(x => { query.Select.AddColumns(x.Name); });

            return query;
        }
        void SetTopNRecords(SqlQuery query, ApiClientLogFilter filter)
        {
            // A null filter or a MaxItems of 0 leaves the query without a TOP clause. Otherwise
            // TOP covers StartAt + MaxItems rows, so StartAt 20 and MaxItems 10 gives TOP 30. The
            // query itself skips nothing.
            var startAt = filter?.StartAt ?? 0;
            var maxItems = filter?.MaxItems ?? 0;
            if (maxItems != 0)
            {
                query.Topn = new SqlTopn
                {
                    Count = startAt + maxItems
                };
            }
        }
        void AddOrderBy(SqlTable table, SqlOrderBy order, OrderBy[] orderBys)
        {
            // An empty list leaves any existing ORDER BY untouched.
            if (orderBys.Length == 0)
            {
                return;
            }

            foreach (var orderBy in orderBys)
            {
                // Each sort column is qualified with the table's alias, falling back to its name.
                // Ascending is passed as true, and any other SortOrder sorts descending.
                order.AddColumn(orderBy.FieldName, table.Alias ?? table.Name, orderBy.SortOrder == SortOrder.Ascending);
            }
        }

        void GetWhereClause(SqlQuery query, ApiClientLogFilter apiClientLogFilter)
        {
            // Each attributed filter property adds at most one AND term. The search text is
            // handled separately because it has no attribute and needs dialect-specific SQL.
            var properties = GetProperties(typeof(ApiClientLogFilter));

            foreach (var info in properties)
            {
                AddFilter(query, info, apiClientLogFilter);
            }

            BuildSearchQuery(query, apiClientLogFilter);
        }
        IEnumerable<PropertyInfo> GetProperties(Type T)
        {
            // Only public instance properties declared on the filter type itself are considered,
            // so inherited properties are ignored even when they carry the attribute.
            return from p in T.GetProperties(
                    BindingFlags.Public
                    | BindingFlags.Instance
                    | BindingFlags.DeclaredOnly)
                   select p into proprty
                   where GetFilterColumnAtt(proprty) != null
                   select proprty;
        }
        static PersistableFilterColumnAttribute GetFilterColumnAtt(PropertyInfo info)
        {
            return (from PersistableFilterColumnAttribute sa in info.GetCustomAttributes(typeof(PersistableFilterColumnAttribute), true)
                    select sa).FirstOrDefault();
        }
        void AddFilter(SqlQuery query, PropertyInfo info, ApiClientLogFilter apiClientLogFilter)
        {
            object value = info.GetValue(apiClientLogFilter, null);

            // Unset values are dropped here, so they add no WHERE term.
            if (SafeChecksFail(value, info))
                return;

            // The operator comes from the attribute, for example DateRange maps to During and
            // InList maps to In.
            var operatorType = GetOperator(info);
            AddFilter(query, info, operatorType, value, apiClientLogFilter);
        }
        void AddFilter(SqlQuery query, PropertyInfo info, SqlBinaryOperatorType operatorType, object value,
            ApiClientLogFilter apiClientLogFilter)
        {
            if (operatorType == SqlBinaryOperatorType.During)
            {
                // The casts require that a DateRange property be of type DateRangeType and an
                // InList property be of type ApiLogType; any other type throws here.
                AddDuringFilter(query, info, (DateRangeType)value, apiClientLogFilter);
                return;
            }

            if (operatorType == SqlBinaryOperatorType.In)
            {
                AddInListFilter(query, info, (ApiLogType)value, apiClientLogFilter);
                return;
            }

            AddWhereValue(query, info, apiClientLogFilter, operatorType);
        }
        void AddInListFilter(SqlQuery query, PropertyInfo info, ApiLogType displayType, ApiClientLogFilter apiClientLogFilter)
        {
            // ApiLogType.All means no restriction, so no IN term is added.
            if (displayType == ApiLogType.All)
            {
                return;
            }

            AddLogType(displayType, query, info);
        }
        void AddLogType(ApiLogType displayType, SqlQuery query, PropertyInfo propertyInfo)
        {
            var displayTypes = GetDisplayTypeValue(displayType);

            // The list built by GetDisplayTypeValue always holds exactly one item, so the
            // resulting IN term behaves like an equality test on the log type.
            if (displayTypes != null && displayTypes.InItems.Count > 0)
            {
                query.Where.AddExpression(new SqlBinaryOperator
                {
                    Left = GetFilterColumn(propertyInfo),
                    Operator = SqlBinaryOperatorType.In,
                    Right = displayTypes
                }, SqlBinaryOperatorType.And);
            }
        }
        SqlInList GetDisplayTypeValue(ApiLogType displayType)
        {
            var sqlInList = new SqlInList
            {
                DataType = typeof(ApiLogType).GetDataTypeForNetType(),
            };

            // The enum is stored as its Int32 value through GetSqlConstant.
            sqlInList.InItems.Add(GetSqlConstant(displayType));

            return sqlInList;
        }
        void AddWhereValue(SqlQuery query, PropertyInfo info, ApiClientLogFilter apiClientLogFilter, SqlBinaryOperatorType operatorType)
        {
            // The property is read again here rather than reusing the value checked in AddFilter,
            // and it is wrapped as a SqlConstant.
            var valueStr = GetValue(info, apiClientLogFilter);

            // A null value comes back as SqlNull, and both null and SqlNull skip the term instead
            // of comparing against NULL.
            if (valueStr is null or SqlNull)
            {
                return;
            }

            AddWhereExpression(query, info, valueStr, operatorType);
        }
        void AddWhereExpression(SqlQuery query, PropertyInfo info, SqlExpression valueStr, SqlBinaryOperatorType operatorType)
        {
            SqlColumn column = GetFilterColumn(info);

            var expression = new SqlBinaryOperator
            {
                Left = column,
                Right = valueStr,
                Operator = operatorType
            };

            query.Where.AddExpression(expression, SqlBinaryOperatorType.And);
        }
        bool SafeChecksFail(object value, PropertyInfo propertyInfo)
        {
            // This returns true for null, and for value types equal to their default value, such
            // as int 0, false or DateTime.MinValue. Enums are exempt, so an enum at its zero value
            // still reaches the During and In handlers, which decide for themselves whether to
            // skip.
            return value == null
                   || (propertyInfo.PropertyType.IsValueType
                       && !propertyInfo.PropertyType.IsEnum
                       && value.Equals(Activator.CreateInstance(propertyInfo.PropertyType)));
        }
        SqlExpression GetValue(PropertyInfo info, object obj)
        {
            var value = info.GetValue(obj, null);

            return value != null ? GetSqlConstant(value) : new SqlNull();
        }
        SqlExpression GetSqlConstant(object value)
        {
            // The data type follows the value's own .NET type, but the value is converted with
            // Convert.ToInt32. This suits enum and integer properties, while a value that cannot
            // convert throws.
            return new SqlConstant
            {
                DataType = value.GetType().GetDataTypeForNetType(),
                Value = Convert.ToInt32(value),
            };
        }
        void AddDuringFilter(SqlQuery query, PropertyInfo info, DateRangeType rangeType, ApiClientLogFilter filter)
        {
            // DateRangeType.All adds no date restriction.
            if (rangeType == DateRangeType.All)
                return;

            var dateFromAndTo = GetDateFromAndTo(rangeType, filter);
            var betweenExpression = GetDateBetween(info, dateFromAndTo);
            query.Where.AddExpression(betweenExpression, SqlBinaryOperatorType.And);
        }
        SqlExpression GetDateBetween(PropertyInfo info, DateFromTo dateFromAndTo)
        {
            // Both bounds are typed as Date constants and the range is inclusive, as in SQL
            // BETWEEN.
            return new SqlBetween
            {
                Expression = GetFilterColumn(info),
                From = new SqlConstant
                {
                    Value = dateFromAndTo.From,
                    DataType = DataType.Date,
                },
                To = new SqlConstant
                {
                    Value = dateFromAndTo.To,
                    DataType = DataType.Date
                }
            };
        }
        SqlColumn GetFilterColumn(PropertyInfo info)
        {
            PersistableFilterColumnAttribute filterAttribute = GetFilterColumnAttribute(info);
            // The column is the attribute's ColumnName when that is set, otherwise the property
            // name, so a filter property can target a column with a different name.
            return new SqlColumn
            {
                Name = filterAttribute.ColumnName ?? info.Name,
                TableAlias = _TableInfo.Name
            };
        }
        SqlBinaryOperatorType GetOperator(PropertyInfo info)
        {
            var columnAttribute = GetFilterColumnAttribute(info);

            return columnAttribute != null ? GetFilterOperator(columnAttribute) : SqlBinaryOperatorType.Unknown;
        }
        SqlBinaryOperatorType GetFilterOperator(PersistableFilterColumnAttribute filterAttribute)
        {
            // Both And and any unlisted operator map to Unknown. Unknown still reaches
            // AddWhereValue as the binary operator.
            return filterAttribute.Operator switch
            {
                FilterOperator.And => SqlBinaryOperatorType.Unknown,
                FilterOperator.InList => SqlBinaryOperatorType.In,
                FilterOperator.GreaterThan => SqlBinaryOperatorType.GreaterThan,
                FilterOperator.LessThan => SqlBinaryOperatorType.LessThan,
                FilterOperator.Equal => SqlBinaryOperatorType.Equal,
                FilterOperator.NotEqualTo => SqlBinaryOperatorType.NotEqual,
                FilterOperator.DateRange => SqlBinaryOperatorType.During,
                _ => SqlBinaryOperatorType.Unknown,
            };
        }
        PersistableFilterColumnAttribute GetFilterColumnAttribute(PropertyInfo info)
        {
            var attr = (from PersistableFilterColumnAttribute sa in info.GetCustomAttributes(typeof(PersistableFilterColumnAttribute), true)
                        select sa).FirstOrDefault();

            // A property without the attribute yields PersistableFilterColumnAttribute.Null
            // instead of null.
            return attr ?? PersistableFilterColumnAttribute.Null;
        }
        void BuildSearchQuery(SqlQuery query, ApiClientLogFilter apiClientLogFilter)
        {
            // Null, empty or whitespace-only search text adds no search term.
            if (string.IsNullOrWhiteSpace(apiClientLogFilter?.SearchText))
            {
                return;
            }

            GetSearchQuery(query, apiClientLogFilter);
        }
        void GetSearchQuery(SqlQuery sqlQuery, ApiClientLogFilter apiClientLogFilter)
        {
            var where = sqlQuery.Where;
            StringBuilder builder = new StringBuilder();
            SearchTextFilter(builder, apiClientLogFilter.SearchText);
            // The dialect-specific SQL text is inserted as an opaque snippet and ANDed with the
            // other WHERE terms.
            var snippedCondition = new SqlSnippetExpression { Text = builder.ToString() };
            where.AddExpression(snippedCondition, SqlBinaryOperatorType.And);
        }
        DateFromTo GetDateFromAndTo(DateRangeType dateRangeType, ApiClientLogFilter apiClientLogFilter)
        {
            // The extension method computes the range for the preset types. For CustomRange, its
            // bounds are replaced by the filter's own dates.
            DateFromTo dateFromAndTo = dateRangeType.GetDateFromTo();
            if (dateRangeType == DateRangeType.CustomRange)
            {
                return GetFromToDate(dateFromAndTo, apiClientLogFilter);
            }
            return dateFromAndTo;
        }
        DateFromTo GetFromToDate(DateFromTo dateFromTo, ApiClientLogFilter apiClientLogFilter)
        {
            // This requires FromDate and ToDate to be set on the filter; if either is null, .Value
            // throws InvalidOperationException.
            dateFromTo.From = (apiClientLogFilter?.FromDate).Value;
            dateFromTo.To = (apiClientLogFilter?.ToDate).Value;
            return dateFromTo;
        }
        void SearchTextFilter(StringBuilder @where, string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
                return;

            // The dialect is chosen from the DataProvider of this persister's DbInfo.
            ApiClientLogDbProvider.BuildSearchTextFilter(DbInfo.DataProvider, where, searchText);
        }
    }
}
