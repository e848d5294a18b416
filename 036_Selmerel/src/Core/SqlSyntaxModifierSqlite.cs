/*
 * Prepares a statement tree for SQLite. After the walk, TOP on SELECT and UPDATE becomes LIMIT,
 * while a DELETE with TOP is first rewritten to select its rows by rowid.
 */
namespace Selmerel.Core
{
	public class SqlSyntaxModifierSqlite : SqlSyntaxModifierBase
	{
		public SqlSyntaxModifierSqlite(DatabaseInfo dbInfo) : base(dbInfo) { }

		public override void Query(SqlQuery query)
		{
			base.Query(query);
			ChangeTopnToLimit(query);
		}

		public override void Delete(SqlDelete delete)
		{
			// DELETE ... TOP n WHERE w becomes DELETE WHERE rowid IN (SELECT rowid FROM the same
			// table WHERE w, with TOP n). The walk below then reaches that subquery and turns its
			// TOP into LIMIT. Because Topn is now null, the ChangeTopnToLimit call that follows
			// leaves this delete as it is.
			if (delete.Topn != null)
			{
				var sub = new SqlQuery();
				sub.Select.AddColumn("rowid");

				sub.From.Table = delete.Table;
				sub.Where = delete.Where;
				sub.Topn = delete.Topn;
				
				delete.Topn = null;
				delete.Where = new SqlWhere();
				delete.Where.AddBinaryExpression("rowid", new SqlSubquery(sub), SqlBinaryOperatorType.In);
			}

            base.Delete(delete);
            ChangeTopnToLimit(delete);
        }

        public override void Update(SqlUpdate update)
        {
            base.Update(update);
            ChangeTopnToLimit(update);
        }
	}
}
