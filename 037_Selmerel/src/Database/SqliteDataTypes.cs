/*
 * Lists the column type names the SQLite drivers know, each tied to a core type and a SQLite
 * storage class.
 */
using System;
using Microsoft.Data.Sqlite;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class SqliteDataTypes : DbDataTypeList
    {
        public SqliteDataTypes()
        {
            // Dates and booleans are stored as integers and vectors as blobs. Both real and
            // numeric map to CoreDbType.Number, and both text and nvarchar map to Text.
            Add("date", CoreDbType.Date, SqliteType.Integer);
            Add("real", CoreDbType.Number, SqliteType.Real);
            Add("double", CoreDbType.Double, SqliteType.Real);
            Add("boolean", CoreDbType.Boolean, SqliteType.Integer);
            Add("numeric", CoreDbType.Number, SqliteType.Real);
            Add("integer", CoreDbType.Int32, SqliteType.Integer);
            Add("text", CoreDbType.Text, SqliteType.Text);
            Add("nvarchar", CoreDbType.Text, SqliteType.Text);
            Add("blob", CoreDbType.Blob, SqliteType.Blob);
            Add("vector", CoreDbType.Vector, SqliteType.Blob);
        }
    }
}
