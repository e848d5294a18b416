/*
 * Prepares a statement tree for SQL Server. A SELECT keeps TOP unless SKIP is present, in which
 * case both are moved into OFFSET/FETCH after the walk.
 */
namespace Selmerel.Core
{
	public class SyntaxModifierSqlServer : SqlSyntaxModifierBase
	{
		public SyntaxModifierSqlServer(DatabaseInfo dbInfo) : base(dbInfo) { }

		public override void Query(SqlQuery query)
		{
			base.Query(query);

            if (query.Skipn == null && query.Topn == null)
			{
				return;
			}
			
			// TOP alone is left as TOP. With Skipn 10 and Topn 5 the result is Offset 10 and Fetch
			// 5; with Skipn 10 and no Topn, Fetch falls back to any existing OffsetFetch.Fetch, or
			// to 0.
			if (query.Skipn is null)
			{
				return;
			}
				
			query.OffsetFetch = new SqlOffsetFetch
			{
				Fetch = query.Topn?.Count ?? query.OffsetFetch?.Fetch ?? 0,
				Offset = query.Skipn?.Count ?? query.OffsetFetch?.Offset ?? 0
			};

            query.Topn = null;
            query.Skipn = null;
		}
	}
}
