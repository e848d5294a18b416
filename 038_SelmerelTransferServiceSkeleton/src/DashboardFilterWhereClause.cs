/*
 * Builds SQL condition text and a lookup list for a dashboard over the ApiLogs table, using the
 * current tenant's server to generate the SQL. GenerateWhereClause turns a filter dictionary into
 * SqlWhere expressions, one per recognised key, and skips blank values and the 'All' value.
 * GenerateDateQuery does the same for a date range. Both methods put any exception into the
 * response's ErrorInfo instead of letting it propagate. GetIpAddresses runs a DISTINCT query over
 * ClientIP and returns the values as strings.
 */
using Selmerel.ApiFramework.Dashboard;
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Data;

namespace Selmerel.TransferServiceSkeleton
{
    public class DashboardFilterWhereClause : IDashboardFilterWhereClause
    {
        private readonly IProvidesHost _tenantService;

        public DashboardFilterWhereClause(IProvidesHost tenantService)
        {
            _tenantService = tenantService;
        }

        public Response<string> GenerateWhereClause(Dictionary<string, string> filterObj)
        {
            var response = new Response<string>();

            try
            {
                HandleWhereClause(filterObj, response);
            }
            catch (Exception ex)
            {
                // Errors such as a missing dictionary key or an unparsable duration come back in
                // ErrorInfo, and Result stays unset.
                response.ErrorInfo = new ErrorInfo(ex);
            }
            
            return response;
        }

        private void HandleWhereClause(Dictionary<string, string> filterObj, Response<string> response)
        {
            var server = _tenantService.GetCurrentServer();

            SqlWhere whr = new();
            SetFilters(whr, filterObj);

            string sql = server.DbInfo.GenerateSql(whr);

            // The generated text is passed through RemoveString with the WHERE keyword, using a
            // current-culture comparison, before it is stored as the result.
            sql = sql.RemoveString("WHERE", StringComparison.CurrentCulture);

            response.Result = sql;
        }

        /// <summary>
        /// All nine keys must be present in filterObj, because the Dictionary indexer throws
        /// KeyNotFoundException for a missing key. The call order sets the order in which
        /// expressions are added to whr.
        /// </summary>
        private static void SetFilters(SqlWhere whr, Dictionary<string, string> filterObj)
        {
            ServerFilter(whr, filterObj["ServerName"]);
            MethodFilter(whr, filterObj["Method"]);
            IPFilter(whr, filterObj["ClientIP"]);
            RequestContentFilter(whr, filterObj["RequestContentType"]);
            ResponseContentFilter(whr, filterObj["ResponseContentType"]);
            URLFilter(whr, filterObj["Url"]);
            StatusFilter(whr, filterObj["Status"]);
            ResponseSizeFilter(whr, filterObj["ResponseSize"]);
            DurationSecondsFilter(whr, filterObj["DurationMilliSeconds"]);
        }

        /// <summary>
        /// Adds the expression only when the value has non-whitespace text and the caller's extra
        /// condition holds. For example, method 'GET' adds an Equal expression on Method, while
        /// 'All' or '' adds nothing.
        /// </summary>
        private static void AddBinaryExpressionIfValid(SqlWhere whr, string column, string value, SqlBinaryOperatorType operatorType, bool additionalCondition = true)
        {
            if (!string.IsNullOrWhiteSpace(value) && additionalCondition)
            {
                whr.AddBinaryExpression(column, value, operatorType);
            }
        }

        private static void DurationSecondsFilter(SqlWhere whr, string duration)
        {
            // The zero check is evaluated before the helper is called, so duration must parse as
            // an int. '0' adds nothing, and '250' adds DurationMilliSeconds LessThan 250.
            AddBinaryExpressionIfValid(whr, "DurationMilliSeconds", duration, SqlBinaryOperatorType.LessThan, int.Parse(duration) != 0);
        }

        private static void ResponseSizeFilter(SqlWhere whr, string responseSize)
        {
            AddBinaryExpressionIfValid(whr, "ResponseSize", responseSize, SqlBinaryOperatorType.Equal);
        }

        private static void StatusFilter(SqlWhere whr, string status)
        {
            // The % wildcards are added before the blank check, so the value is never blank. 'All'
            // skips the filter, and '404' becomes a Like on '%404%'.
            AddBinaryExpressionIfValid(whr, "Status", $"%{status}%", SqlBinaryOperatorType.Like, status != "All");
        }

        private static void URLFilter(SqlWhere whr, string url)
        {
            // Url is passed to Like unchanged, so any wildcards must come from the caller.
            AddBinaryExpressionIfValid(whr, "Url", url, SqlBinaryOperatorType.Like);
        }

        private static void AddEnumTypeFilter(SqlWhere whr, string columnName, string columnValue, Type enumType)
        {
            if (!string.IsNullOrWhiteSpace(columnValue) && columnValue != "All")
            {
                // Parses the incoming name into the enum, then filters on that member's
                // description text instead of its name.
                var value = EnumProcessor.GetDescription(enumType, EnumProcessor.Parse(enumType, columnValue));
                whr.AddBinaryExpression(columnName, value, SqlBinaryOperatorType.Equal);
            }
        }

        private static void ResponseContentFilter(SqlWhere whr, string responseContentType)
        {
            AddEnumTypeFilter(whr, "ResponseContentType", responseContentType, typeof(RequestContentType));
        }

        private static void RequestContentFilter(SqlWhere whr, string requestContentType)
        {
            AddEnumTypeFilter(whr, "RequestContentType", requestContentType, typeof(RequestContentType));
        }

        private static void IPFilter(SqlWhere whr, string requestIP)
        {
            AddBinaryExpressionIfValid(whr, "ClientIP", requestIP, SqlBinaryOperatorType.Equal, requestIP != "All");
        }

        private static void MethodFilter(SqlWhere whr, string method)
        {
            AddBinaryExpressionIfValid(whr, "Method", method, SqlBinaryOperatorType.Equal, method != "All");
        }

        private static void ServerFilter(SqlWhere whr, string serverName)
        {
            AddBinaryExpressionIfValid(whr, "ServerName", serverName, SqlBinaryOperatorType.Equal, serverName != "All");
        }

        /// <summary>
        /// The connection, transaction, command and reader exist only for this call. They are
        /// disposed after the reader has been fully consumed into the returned list.
        /// </summary>
        public List<string> GetIpAddresses()
        {
            var server = _tenantService.GetCurrentServer();
            using var runningConnection = server.DbInfo.CreateAndOpenConnection();
            using var trans = runningConnection.BeginTransaction();
            var query = BuildDistinctSelectQuery();
            var sql = server.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
            using var command = server.DbInfo.CreateCommand(sql);
            using var reader = server.Provider.ExecuteReader(command, runningConnection, trans);
            return ReadIpAddressesFromReader(reader);
        }

        private static SqlQuery BuildDistinctSelectQuery()
        {
            var query = new SqlQuery()
            {
                Select =
                {
                    Distinct = new SqlDistinct()
                    {
                        IsDistinct = true,
                    },
                }
            };
            query.Select.AddColumn("ClientIP");
            query.From = new SqlFrom("ApiLogs", "ApiLogs");
            return query;
        }

        private static List<string> ReadIpAddressesFromReader(IDataReader reader)
        {
            var result = new List<string>();
            var index = 0;
            // index stays 0, so each row contributes its first column, which is ClientIP in the
            // query built above. A DBNull value becomes an empty string.
            while (reader.Read())
            {
                result.Add(reader[index].ToString());
            }
            return result;
        }

        public Response<string> GenerateDateQuery(DateFromTo fromTo)
        {
            var response = new Response<string>();

            try
            {
                HandleDateQuery(fromTo, response);
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
            }

            return response;
        }

        private void HandleDateQuery(DateFromTo fromTo, Response<string> response)
        {
            var server = _tenantService.GetCurrentServer();

            SqlWhere whr = new();
            // From is inclusive and To is exclusive, so adjacent ranges can share a boundary
            // without matching a row twice.
            whr.AddBinaryExpression("CreateDtTm", fromTo.From, SqlBinaryOperatorType.GreaterThanEqual);
            whr.AddBinaryExpression("CreateDtTm", fromTo.To, SqlBinaryOperatorType.LessThan);

            string sql = server.DbInfo.GenerateSql(whr);
            sql = sql.RemoveString("WHERE", StringComparison.CurrentCulture);

            response.Result = sql;

        }
    }
}
