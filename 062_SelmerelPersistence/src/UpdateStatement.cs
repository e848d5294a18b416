/*
 * Writes changes of a loaded object as an UPDATE that sets dirty updatable columns plus the last
 * update date and lock number, matched on key, lock number and last update date as last read from
 * the database. Child write statements are built at construction, whether or not the object itself
 * changed.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Persistence
{
    [Serializable]
    public class UpdateStatement : SaveStatement
    {
        public UpdateStatement()
        {
        }

        public UpdateStatement(CPObject obj, IDbTransaction transaction, DatabaseInfo dbInfo)
            : base(dbInfo)
        {
            Instance = obj;
            // StatementDom stays null when the object is not dirty or has nothing to set, and
            // Execute then returns 0 without touching the database.
            if (obj.IsDirty)
                StatementDom = GetUpdateDom(obj);

            BuildChlidWriteStatements(this, obj, transaction);
        }

        private SqlBase GetUpdateDom(CPObject obj)
        {
            var update = new SqlUpdate { Table = new SqlTable(obj.Meta.TableName, null) };

            for (var i = 0; i < obj.Meta.Elements.Count; i++)
            {
                var metaElement = obj.Meta.Elements[i];
                var element     = obj.Elements[i];

                if (IsToBeSkipped(metaElement))
                    continue;

                ValidateElement(obj.Meta, metaElement, obj.Elements[i].Value);

                // Date and lock columns are always set; the lock is bumped from the current value,
                // e.g. 3 becomes 4 while the where clause still matches 3.
                if (!(obj.Elements[i].IsDirty || metaElement.IsLastUpdateDate || metaElement.IsLockNum))
                    continue;

                SqlExpression expression;
                if (metaElement.IsLastUpdateDate)
                    expression = new SqlSnippetExpression(Provider.CurrentUtcDateFunction);
                else if (metaElement.IsLockNum)
                    expression = new SqlConstant(Convert.ToInt64(element.Value) + 1);
                else
                    expression = new SqlConstant(element.Value);

                update.AddSet(metaElement.ColumnName, expression);
            }

            // Empty only when no column is dirty and the metadata has neither a last-update date
            // nor a lock number.
            if (update.ColumnValues.Count == 0)
                return null;

            update.Where = GetDmlKeyWhereDom(obj);
            return update;
        }

        private static bool IsToBeSkipped(CPMetaElement metaElement)
        {
            return
                metaElement.IsLogical ||
                metaElement.IsSystemDefined ||
                metaElement.IsSystemGenerated ||
                metaElement.IsPrimaryKey ||
                !metaElement.IsUpdateAllowed ||
                metaElement.IsCreateDate ||
                metaElement.DataType == DataType.Stream;
        }

        public override int Execute(IDbTransaction transaction)
        {
            if (StatementDom == null)
                return 0;

            using (var cmd = Provider.CreateCommand(GetSql(StatementDom), transaction.Connection, transaction))
            {
                var rowsAffected = Provider.ExecuteNonQuery(cmd);
                // Zero rows means no row matched the key, lock and date; the read-back and marking
                // of database values are skipped.
                if (rowsAffected == 0)
                    return rowsAffected;
                if (ReadBackQueryDom != null)
                    ExecuteReadBackStatement(transaction);
                Instance.SetDBValueToCurrentValue();
                return rowsAffected;
            }
        }
    }
}
