using System;

namespace Selmerel.Core
{
	[Serializable]
	public class SqlStatementWithAlias : SqlBase
	{
	    public string Alias;
        public SqlBase Sql;

	    public SqlStatementWithAlias(SqlBase sql, string alias)
		{
            Sql = sql;
            Alias = alias;
		}

		public SqlStatementWithAlias()
		{
		}

        /// <summary>
        /// Double dispatch: the visitor handles the alias node through its own StatementWithAlias
        /// method.
        /// </summary>
        internal override void Accept(SqlVisitorBase visitor)
        {
            visitor.StatementWithAlias(this);
        }
    }
}
