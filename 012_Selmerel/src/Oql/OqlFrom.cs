/*
 * Wraps the FROM clause's object identifier. Its SQL text comes from the OqlDom's prepared
 * FromClause rather than from the identifier, while its SQL DOM form is built from the
 * identifier's table node.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Oql
{
    public class OqlFrom : OqlBase
	{
		public OqlFrom(OqlIdentifier identifier)
		{
			Identifier = identifier;
		}

		public string ObjectName
		{
			get { return Identifier.Token; }
		}

		public override void TypeCheck(OqlDom oql)
		{
			Identifier.TypeCheck(oql);
		}

		public override void Accept(OqlVisitorBase visitor)
		{
			visitor.Push(this);
			// The identifier is passed straight to VisitIdentifier rather than through its own
			// Accept.
			visitor.VisitIdentifier(Identifier);
			visitor.Pop();
			visitor.VisitFrom(this);
		}

		public override string ToString(string spaces)
		{
			return "from " + Identifier?.ToString() + " ";
		}

		public override string GetSQL(OqlDom oql)
		{
			return oql.FromClause;
		}

        public override object GetSqlDom(OqlDom oql)
        {
            return new SqlFrom {Table = (SqlTable)Identifier.GetSqlDom(oql)};
        }

        public OqlIdentifier Identifier;
	}
}
