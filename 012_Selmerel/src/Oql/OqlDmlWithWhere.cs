/*
 * Extends the DML base with a WHERE clause that UPDATE and DELETE both require. Type checking
 * resolves the table, then the SET values, then the WHERE clause, and rejects a missing WHERE. The
 * updated-element flags also cover key elements. GetRecords runs the key-retrieval SELECT and
 * yields one object per matched row. Each object is built from the literal SET values, then the
 * key values named in the WHERE clause, then that row's actual key values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Oql
{
    public abstract class OqlDmlWithWhere:OqlDml
    {
        public OqlWhere Where;

        protected OqlDmlWithWhere(OqlIdentifier table, OqlWhere where):base(table)
        {
            Where = where;
        }

        protected OqlDmlWithWhere(OqlIdentifier table, OqlValueList setValues, OqlWhere where) :base(table,setValues)
        {
            Where = where;
        }

        /// <summary>
        /// base.TypeCheck runs first because it sets the context's base meta, which Values and
        /// Where resolve their identifiers against. A null Where is rejected only after the table
        /// and values have passed.
        /// </summary>
        public override void TypeCheck(OqlDom oql)
        {
            base.TypeCheck(oql);

            Values?.TypeCheck(oql);

            if (Where != null)
                Where.TypeCheck(oql);
            else
            {
                throw new OqlException(Localizable.Messages.WhereClauseIsRequiredForUpdateAndDeleteStatements.Text);
            }
        }

        /// <summary>
        /// If the WHERE clause only compares keys for equality, only the keys it names are flagged.
        /// Otherwise every key field is flagged. Example: a table keyed on Id with the clause "Id =
        /// 5" flags only Id.
        /// </summary>
        protected override bool[] CalculateElementsUpdated()
        {
            var result = base.CalculateElementsUpdated();
            if (Where != null && Where.IsConditionKeyEqualityOnly)
            {
                foreach (var element in Where.DmlKeyValues.Keys)
                    result[Meta.GetElementIndex(element.Name)] = true;
            }
            else
            {
                var indexes = Meta.GetKeyFieldIndexes();
                foreach (var idx in indexes)
                {
                    result[idx] = true;
                }
            }
            return result;
        }

        public string BuildKeyRetrievalQuery()
        {
            if (Where == null)
                throw new OqlException(Localizable.Messages.WhereClauseMustBeSpecifiedForUpdateStatements.Text);
            return BuildKeyRetrievalQuery(Where);
        }

        /// <summary>
        /// An iterator: nothing runs until enumeration starts, and the command and reader are
        /// disposed when enumeration ends or the enumerator is disposed. The connection must
        /// already be open. Key flags are written into the cached ElementsUpdated array, so they
        /// persist for later readers of that property.
        /// </summary>
        public IEnumerable<IDataObject> GetRecords(DbConnection connection)
        {
            var path = Meta;
            var elementsUpdated = ElementsUpdated;
            var keyIndexes = path.GetKeyFieldIndexes();
            for (var i = 0; i < keyIndexes.Length; i++)
            {
                elementsUpdated[keyIndexes[i]] = true;
            }
            using var cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.CommandText = BuildKeyRetrievalQuery();
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // A fresh object is built for every row, so rows never share values. The row's
                // keys are then written over any key values from the WHERE clause.
                var obj = BuildObject();
                SetWhereKeyValue(obj, reader, keyIndexes);
                yield return obj;
            }
        }

        private void SetWhereKeyValue(CDataObject data, IDataReader reader, int[] keyIndexes)
        {
            for (int i = 0; i < keyIndexes.Length; i++)
            {
                // Reader columns follow key order, as BuildKeyRetrievalQuery selects them;
                // non-string keys are converted to their invariant string form.
                data.SetValue(keyIndexes[i], reader.IsDBNull(i) ? null : Convert.ToString(reader[i], CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// WHERE key values are applied after the SET values, so a SET that targets a key element
        /// is replaced by the WHERE value for that key.
        /// </summary>
        public override CDataObject BuildObject()
        {
            var obj = base.BuildObject();

            if (Where != null)
            {
                foreach (var pair in Where.DmlKeyValues)
                {
                    obj.SetValue(obj.Meta.GetElementIndex(pair.Key.Name), GetValue(pair.Value));
                }
            }

            return obj;
        }

        /// <summary>
        /// Same quote stripping as the base class's private GetValue: one leading and one trailing
        /// quote at most.
        /// </summary>
        private string GetValue(string token)
        {
            // strip leading & trailing quotes, but leave any inner quotes
            if (token.Length > 0 && token[0] == '\'')
                token = token.Substring(1);

            if (token.Length > 0 && token[token.Length - 1] == '\'')
                token = token.Substring(0, token.Length - 1);
            return token;
        }
    }


   
}
