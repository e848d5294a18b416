/*
 * Offers lookups keyed by a connection name: rows for a query or a table, capped by maxRows (100
 * by default), and schemas for a table or a query. As shown, every method returns null, so callers
 * must handle a null result.
 */
using Selmerel.Core.AI.Tools;

namespace Selmerel.Core.AI
{
    public class AiDatabaseContext
    {
        public AObject GetDataRows(string connectionName, string query, int maxRows = 100)
        {
            return null;
        }
        
        public AObject GetTableData(string connectionName, string tableName, int maxRows = 100)
        {
            return null;
        }

        public AType GetTableSchema(string connectionName, string tableName, bool includeData = false)
        {
            return null;
        }

        public AType GetQuerySchema(string connectionName, string query)
        {
            return null;
        }
    }
}
