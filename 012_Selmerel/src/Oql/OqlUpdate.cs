/*
 * Parse-tree node for an UPDATE statement. Its SET list and mandatory WHERE clause are held by
 * OqlDmlWithWhere, which does the type checking, the updated-element flags and the key-row
 * retrieval. GetSQL yields no text for this node.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    public class OqlUpdate:OqlDmlWithWhere
    {
        public OqlUpdate(OqlIdentifier table, OqlValueList setValues, OqlWhere where):base(table, setValues, where)
        {
            Where = where;
        }

        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.VisitUpdate(this);
        }

        public override string GetSQL(OqlDom oql)
        {
            return string.Empty;
        }

        public override object GetSqlDom(OqlDom oql)
        {
            throw new System.NotImplementedException();
        }
    }
}
