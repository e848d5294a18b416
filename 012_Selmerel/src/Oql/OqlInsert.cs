/*
 * Parse-tree node for an INSERT statement. After the table is checked, it requires exactly one
 * value per named element and checks the names against the inserted table.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    public class OqlInsert:OqlDml
    {
        public OqlInsert(OqlIdentifier table, OqlValueList values):base(table, values)
        {
        }

        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.VisitInsert(this);
        }

        public override void TypeCheck(OqlDom oql)
        {
            base.TypeCheck(oql);
            // Example: three names with two values are rejected before any identifier is resolved.
            if (Values.Names.List.Count != Values.Values.Count)
                throw new OqlException(Localizable.Messages.CountMismatchBetweenElementListAndItemsInVALUESClause.Text);

            // OqlValueList.TypeCheck accepts only identifiers whose meta is this base meta, so the
            // base must be the resolved table.
            oql.Context.BaseMeta = Table.Path.Meta;
            oql.Context.BaseObjectName = Table.Path.Meta.Name;

            Values.TypeCheck(oql);
        }

        public override object GetSqlDom(OqlDom oql)
        {
            throw new System.NotImplementedException();
        }
    }
}
