/*
 * Shared base for insert and update. After the write it re-reads the columns the database sets
 * itself (create date, last update date, lock number) by primary key and stores them back into the
 * object. ReadBackQueryDom and ReadBackElementIndexes filter the metadata for the same flags in
 * element order, so the i-th selected column matches the i-th index. Reading ReadBackQueryDom also
 * reallocates ReadBackValues.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Persistence
{
    [Serializable]
    public abstract class SaveStatement : DMLStatement
    {
        protected SaveStatement()
        {
        }

        protected SaveStatement(DatabaseInfo dbInfo)
            : base(dbInfo)
        {
        }

        [XmlIgnore] public object[] ReadBackValues;

        /// <summary>
        /// Recomputed on every access, giving a new array each time.
        /// </summary>
        public int[] ReadBackElementIndexes => GetReadBackIndexes(Instance);

        public SqlQuery ReadBackQueryDom
        {
            get
            {
                var strategy = new SqlQuery();
                var count    = 0;
                foreach (var metaElement in Instance.Meta.Elements.Cast<CPMetaElement>().Where(metaElement =>
                             metaElement.IsCreateDate || metaElement.IsLastUpdateDate || metaElement.IsLockNum))
                {
                    strategy.Select.AddColumn(metaElement.ColumnName);
                    ++count;
                }

                // Null when the object has no such columns; callers then skip the read-back.
                if (count == 0)
                    return null;


                strategy.From.Table = new SqlTable(Instance.Meta.TableName, null);

                ReadBackValues   = new object[count];
                strategy.Where   = GetPrimaryKeyWhereDom(Instance);
                return strategy;
            }
        }

        protected int[] GetReadBackIndexes(CPObject obj)
        {
            var indexes = new ArrayList();

            for (var i = 0; i < obj.Meta.Elements.Count; i++)
            {
                var metaElement = obj.Meta.Elements[i];

                if (metaElement.IsLastUpdateDate || metaElement.IsCreateDate || metaElement.IsLockNum)
                {
                    indexes.Add(i);
                }
            }

            return (int[])indexes.ToArray(typeof(int));
        }

        /// <summary>
        /// Runs each child statement in list order within the same transaction.
        /// </summary>
        protected void ExecuteChildWrite(ChildWriteStatement childWrite, IDbTransaction transaction)
        {
            foreach (DMLStatement childStatement in childWrite.Statements)
            {
                childStatement.Execute(transaction);
            }
        }

        protected int ExecuteWriteStatement(string statement, IDbTransaction transaction)
        {
            using (var command = Provider.CreateCommand(statement, transaction.Connection, transaction))
                return Provider.ExecuteNonQuery(command);
        }

        protected virtual void UpdateObjectValues(CPTopObject topObject)
        {
            // Pairs ReadBackValues with the indexes by position, so it needs a prior read-back to
            // have filled the array.
            for (var i = 0; i < ReadBackElementIndexes.Length; i++)
            {
                Instance.Elements[ReadBackElementIndexes[i]].Value = ReadBackValues[i];
            }
        }

        protected void ExecuteReadBackStatement(IDbTransaction transaction)
        {
            try
            {
                if (ReadBackQueryDom == null)
                    return;

                string statement = GetSql(ReadBackQueryDom);

                using (var cmd = Provider.CreateCommand(statement, transaction.Connection, transaction))
                {
                    using (var reader = Provider.ExecuteReader(cmd))
                    {
                        // No row means the key no longer matched; the exception is wrapped again
                        // by the catch below with the same message.
                        if (!reader.Read())
                        {
                            throw new CPObjectSaveException(Messages.UnexpectedError_ReadbackCommandReturnedNoRows.Text);
                        }

                        using (var schemaTable = reader.GetSchemaTable())
                        {
                            // The schema table has one row per result column, so this loop runs
                            // once per read-back column.
                            for (var i = 0; i < schemaTable.Rows.Count; i++)
                            {
                                ReadBackValues[i] = reader[i];
                                Instance.SetValue(ReadBackElementIndexes[i], reader[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including the no-row case, surfaces as CPObjectSaveException.
                throw new CPObjectSaveException(e.Message, e);
            }
        }
    }
}
