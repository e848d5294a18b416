/*
 * Appends a PostgreSQL WHERE fragment that matches API log rows against free search text. Numeric
 * text adds an exact LogId match first, ORed with a case-insensitive substring match on Url,
 * Method, ErrorInfo and Status.
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class PostGreSqlSearch
    {
        public void AddPostgreSql(StringBuilder where, string searchText)
        {
            // The LogId part ends in "OR " so that it joins the substring group appended next. For
            // "42" the result is ("LogId" = 42) OR (LOWER("Url") like LOWER('%42%') OR ...).
            AppendPostgresWhereLogId(where, searchText);
            AddPostgreSearchSql(where, searchText);
        }

        private void AddPostgreSearchSql(StringBuilder where, string searchText)
        {
            // Single quotes are doubled so the text stays inside the SQL string literal. Column
            // names are double-quoted to keep their case in PostgreSQL, and LOWER on both sides
            // makes the match case-insensitive.
            var escapedText = searchText?.Replace("'", "''");
            where.Append(
                $"({"LOWER"}(\"{nameof(ApiClientLogItem.Url)}\") {"like"} {"LOWER"}('%{escapedText}%') {"OR"} {"LOWER"}(\"{nameof(ApiClientLogItem.Method)}\") {"like"} {"LOWER"}('%{escapedText}%') {"OR"} {"LOWER"}(\"{nameof(ApiClientLogItem.ErrorInfo)}\") {"like"} {"LOWER"}('%{escapedText}%') {"OR"} {"LOWER"}(\"{nameof(ApiClientLogItem.Status)}\") {"like"} {"LOWER"}('%{escapedText}%') )");
        }

        private static void AppendPostgresWhereLogId(StringBuilder where, string searchText)
        {
            if (int.TryParse(searchText, out int id))
            {
                where.Append($"(\"{nameof(ApiClientLogItem.LogId)}\" = {id}) {"OR"} ");
            }
        }
    }
}
