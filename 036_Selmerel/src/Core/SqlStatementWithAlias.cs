using System;

namespace Selmerel.Core
{
	/// <summary>
	/// A statement used under an alias: the older name of SqlDerivedTable, which holds the
	/// statement, the alias and the visitor call.
	/// </summary>
	[Serializable]
	public class SqlStatementWithAlias : SqlDerivedTable
	{
	    public SqlStatementWithAlias(SqlBase sql, string alias) : base(sql, alias)
		{
		}

		public SqlStatementWithAlias()
		{
		}
    }
}
