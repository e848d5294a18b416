/*
 * Parse-tree node for a DELETE statement. Its table and mandatory WHERE clause are held by
 * OqlDmlWithWhere, which also performs type checking and key-row retrieval.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Oql
{
    public class OqlDelete:OqlDmlWithWhere
    {
        public OqlDelete(OqlIdentifier table, OqlWhere where) :base(table,where)
        {
        }

        public override string ToString(string spaces)
        {
            return string.Empty;
        }

        /// <summary>
        /// Double dispatch: the visitor receives the node as an OqlDelete.
        /// </summary>
        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.VisitDelete(this);
        }

        public override object GetSqlDom(OqlDom oql)
        {
            throw new System.NotImplementedException();
        }
    }
}
