/*
 * Stores chat message cache items in the database, keyed by a hash string. Reads go through the
 * base class's filtered query and refresh the item's last-access time on each hit. Deletes are
 * built as SQL DOM statements, either for one hash or by the LastAccessed column against a given
 * time.
 */
using Selmerel.DataContracts.Server;
using Selmerel.Oql;
using Selmerel.Core;
using System;
using System.Data;
using System.Linq;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class ChatMessagePersister : DbPersisterWithParams<ChatMessageCacheItem>
    {
        public ChatMessagePersister() : base(null, false, false, true)
        {
        }

        public ChatMessageCacheItem GetByHash(string hash, IDbConnection connection)
        {
            var filter = new ChatMessageCacheItemFilter { Hash = hash };
            var result = Query(filter, connection).FirstOrDefault();

            if (result == null)
            {
                return null;
            }

            // Every successful lookup stamps the local current time and writes it back, so a
            // recently read item keeps a fresh LastAccessed value for DeleteUnused to filter on.
            result.LastAccessed = DateTime.Now;
            Update(result, connection);

            return result;
        }

        public void DeleteByHash(string hash, IDbConnection connection)
        {
            var sqlDelete=new SqlDelete("ChatMessageCacheItem");
            var sqlBinaryOperator = new SqlBinaryOperator
            {
                Left = new SqlSnippetExpression("Hash"),
                Right = new SqlCommandParameter("Hash")
            };
            sqlDelete.Where= new SqlWhere { Expression = sqlBinaryOperator };
            using var command = Provider.CreateCommand(SqlDomBuilder.GenerateSqlText(sqlDelete), connection);
            // This parameter name must match the SqlCommandParameter named Hash in the WHERE
            // clause built above.
            command.Parameters.Add(Provider.CreateParameter("Hash", hash));
            Provider.ExecuteNonQuery(command);
        }
        public void DeleteUnused(DateTime lastAccessed , IDbConnection connection)
        {
            var sqlDelete = new SqlDelete("ChatMessageCacheItem");
            var sqlBinaryOperator = new SqlBinaryOperator
            {
                Left = new SqlSnippetExpression("LastAccessed"),
                Right = new SqlSnippetExpression($@"{lastAccessed.ToString("yyyy-MM-dd HH:mm:ss")}")
            };
            sqlDelete.Where = new SqlWhere { Expression = sqlBinaryOperator };
            RunSqlNonQuery(sqlDelete, connection);
        }
    }
}
