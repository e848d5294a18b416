/*
 * Builds a SQLite connection string from a file path and an open mode, then appends two extra
 * keywords as raw text.
 */
using Microsoft.Data.Sqlite;
using Selmerel.Core;
using System.Data.Common;

namespace Selmerel.Database
{
    public class SqliteConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo info)
        {            
            Microsoft.Data.Sqlite.SqliteConnectionStringBuilder stringBuilder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
            // The first non-null of Database, FilePath and DataSource names the file. Backslashes
            // then become forward slashes, so C:\data\a.db is written as C:/data/a.db.
            stringBuilder.DataSource = info.Database ?? info.FilePath ?? info.DataSource;
            stringBuilder.Mode = info.IsReadOnly ? SqliteOpenMode.ReadOnly : SqliteOpenMode.ReadWriteCreate;
            stringBuilder.DataSource = stringBuilder.DataSource.Replace(@"\", @"/");

            string cs = stringBuilder.ConnectionString;
            if (info.IsReadOnly)
            {
                // Read Only and BinaryGUID are System.Data.SQLite keywords that the
                // Microsoft.Data.Sqlite builder does not define, so they are added to the finished
                // text instead.
                cs += ";Read Only=True";
            }
            
            cs += ";BinaryGUID=False";

            return cs;
        }
    }
}
