/*
 * Appends a SQL Server WHERE fragment that matches API log rows against free search text. Numeric
 * text adds an exact LogId match, ORed with LIKE substring matches on Url, Method, ErrorInfo and
 * Status.
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class SqlServerSearch
    {
        public void AddSqlServerSql(StringBuilder where, string searchText)
        {
            // The LogId part ends in "OR " so that it joins the substring group appended next. For
            // "42" the result is (LogId = 42) OR (Url like '%42%' OR ...).
            AppendWhereLogId(where, searchText);
            AddSqlServerSearchSql(where, searchText);
        }

        private static void AppendWhereLogId(StringBuilder where, string searchText)
        {
            if (int.TryParse(searchText, out int id))
            {
                where.Append($"({nameof(ApiClientLogItem.LogId)} = {id}) {"OR"} ");
            }
        }

        private static void AddSqlServerSearchSql(StringBuilder where, string searchText)
        {
            // Single quotes are doubled to stay inside the literal. There is no LOWER call, so
            // whether the match ignores case depends on the column collation.
            var escapedText = searchText?.Replace("'", "''");
            where.Append(
                $"({nameof(ApiClientLogItem.Url)} {"like"} '%{escapedText}%' {"OR"} {nameof(ApiClientLogItem.Method)} {"like"}'%{escapedText}%' {"OR"} {nameof(ApiClientLogItem.ErrorInfo)} {"like"}'%{escapedText}%' {"OR"} {nameof(ApiClientLogItem.Status)} {"like"}'%{escapedText}%' )");
        }
    }
}
