/*
 * Common base for INSERT, UPDATE and DELETE parse-tree nodes. Each node holds a target table and,
 * for insert and update, a list of element names with values. TypeCheck resolves the table and
 * points the shared DataModelContext at it, so element identifiers resolve against that object.
 * ElementsUpdated and ElementsUpdatedIndexes record which element positions the statement assigns
 * and are computed lazily and cached. BuildObject turns the literal values into a CDataObject, and
 * BuildKeyRetrievalQuery writes the SELECT that fetches the key columns of the rows matched.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    public abstract class OqlDml : OqlStatement
    {
        /// <summary>
        /// Cache for ElementsUpdated. It is filled on first access and never recomputed, so later
        /// changes to Values are not reflected.
        /// </summary>
        private bool[] _ElementsUpdated;

        protected OqlDml(OqlIdentifier table)
        {
            Table = table;
        }

        protected OqlDml(OqlIdentifier table, OqlValueList values)
        {
            Table = table;
            Values = values;
        }

        public override OqlIdentifier Table { get; }

        /// <summary>
        /// Valid only once TypeCheck has resolved Table.Path. The cast throws if the resolved meta
        /// is not an IDbMetaObject.
        /// </summary>
        public IDbMetaObject Meta => (IDbMetaObject)Table.Path.Meta;
        public OqlValueList Values;

        /// <summary>
        /// Returns the same array instance every time, so a caller that sets flags in it (as
        /// GetRecords does) changes what later readers see.
        /// </summary>
        public bool[] ElementsUpdated => _ElementsUpdated ??= CalculateElementsUpdated();

        private int[] _ElementsUpdatedIndexes;

        /// <summary>
        /// Cached independently on first read. Example: flags [true, false, true] give [0, 2].
        /// Flags set in ElementsUpdated after this first read do not appear here.
        /// </summary>
        public int[] ElementsUpdatedIndexes
        {
            get
            {
                if (_ElementsUpdatedIndexes == null)
                {
                    var list = new List<int>();
                    for (var i = 0; i < ElementsUpdated.Length; i++)
                    {
                        if (ElementsUpdated[i])
                            list.Add(i);
                    }
                    _ElementsUpdatedIndexes = list.ToArray();
                }
                return _ElementsUpdatedIndexes;
            }
        }

        /// <summary>
        /// One flag per element of the table, set for each named identifier's element index. A name
        /// listed twice just sets the same flag again. Reads Values.Names, so Values must be
        /// present.
        /// </summary>
        protected virtual bool[] CalculateElementsUpdated()
        {
            var result = new bool[Meta.Elements.Count];
            for (var i = 0; i < Values.Names.List.Count; i++)
            {
                var identifier = (OqlIdentifier)Values.Names.List[i];
                result[identifier.Path.ElementIndex] = true;
            }
            return result;
        }

        /// <summary>
        /// The table name is first checked against the model. The context base is then set before
        /// Table.TypeCheck so the identifier resolves against it. After that the path must resolve
        /// to an object rather than an element. Finally the base is reset to the resolved meta, so
        /// later value and WHERE checks use it.
        /// </summary>
        public override void TypeCheck(OqlDom oql)
        {
            if (oql.Model.MetaObjects.IndexOf(Table.Token) < 0)
                throw new OqlException(string.Format(Localizable.Messages.TableP0DoesNotExist1.Text,Table.Token));

            oql.Context.BaseObjectName = Table.Token;
            oql.Context.BaseMeta = oql.Model.MetaObjects[oql.Context.BaseObjectName];
            Table.TypeCheck(oql);

            if (Table.Path.Meta == null || Table.Path.IsElement)
                throw new OqlException(string.Format(Localizable.Messages.TableP0DoesNotExist1.Text,Table.Path));

            oql.Context.BaseMeta = Table.Path.Meta;
            oql.Context.BaseObjectName = Table.Path.Meta.Name;
        }

        public override string GetSQL(OqlDom oql)
        {
            return string.Empty;
        }

        public override string ToString(string spaces)
        {
            return string.Empty;
        }

        /// <summary>
        /// Output has the form "select K1,K2\nfrom T\n" followed by the text form of the where
        /// object. Key columns are written in GetKeyFields order, and SetWhereKeyValue reads reader
        /// columns by that same position.
        /// </summary>
        protected string BuildKeyRetrievalQuery(OqlWhere where)
        {
            var sb = new StringBuilder();
            sb.Append("select ");

            var keyFields = Meta.GetKeyFields();
            for (var i = 0; i < keyFields.Length; i++)
            {
                if (i > 0)
                    sb.Append(",");

                sb.Append(keyFields[i].Name);
            }
            sb.Append("\n");

            sb.Append("from ");
            sb.Append(Table.Path.Meta.Name);
            sb.Append("\n");

            sb.Append(where);

            return sb.ToString();
        }

        /// <summary>
        /// Builds an object from literal values only; the null keyword sets a null value, and
        /// anything other than constants or null passes a null token to GetValue.
        /// </summary>
        public virtual CDataObject BuildObject()
        {
            var obj = new CDataObject(Table.Path.Meta, null, null);

            for (var i = 0; i < Values.Names.List.Count; i++)
            {
                var identifier = (OqlIdentifier)Values.Names.List[i];

                var val = Values.Values[i];
                string token = null;
                // Constant tokens keep their text with the outer quotes removed. The null keyword
                // stores a null value and skips the shared SetValue call below.
                if (val is OqlConstant)
                {
                    token = (Values.Values[i] as OqlConstant)?.Token;
                }
                else if (val is OqlNullKeyword)
                {
                    obj.SetValue(identifier.Path.ElementIndex, null);
                    continue;
                }
                obj.SetValue(identifier.Path.ElementIndex, GetValue(token));
            }

            return obj;
        }

        /// <summary>
        /// Removes at most one leading and one trailing single quote. Example: 'O'Brien' becomes
        /// O'Brien. A lone ' becomes an empty string, and doubled '' inside a token are not
        /// collapsed.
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
