using System;
using System.Data;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public static class DbPersisterWithParamsExtensionMethods
    {
        /// <summary>
        /// Inserts the object and returns the key the database generated for it; null when the
        /// mapping has no system-generated column.
        /// </summary>
        public static long? SaveScalar<T>(this DbPersisterWithParams<T> persister, T obj, IDbConnection connection,
            IDbTransaction transaction = null) where T : class
        {
            persister.InsertWithParameters(obj, true, connection, transaction);

            var generatedColumn = persister.SqlDomBuilder.SystemGeneratedColumn;
            if (generatedColumn?.GetValue(obj) is not { } id)
            {
                return null;
            }

            return Convert.ToInt64(id);
        }
    }
}
