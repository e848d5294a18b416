/*
 * Single-record lookups by primary key or by one column's value; T is covariant.
 */
using System.Data;

namespace Selmerel.Oql
{
    public interface IObjectLoader<out T> where T : class
    {
        T LoadWithNameValue(string columnName, object value, IDbConnection connection, IDbTransaction transaction = null);
        T Load(object primaryKeyValue, IDbConnection connection, IDbTransaction transaction = null);
    }
}
