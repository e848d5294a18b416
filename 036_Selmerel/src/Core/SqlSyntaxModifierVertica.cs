/*
 * Prepares a statement tree for Vertica. After the standard walk, TOP on SELECT, UPDATE and DELETE
 * is turned into LIMIT.
 */
namespace Selmerel.Core
{
	public class SqlSyntaxModifierVertica : SqlSyntaxModifierBase
	{
		public SqlSyntaxModifierVertica(DatabaseInfo dbInfo) : base(dbInfo) { }

		public override void Query(SqlQuery query)
		{
			base.Query(query);
			ChangeTopnToLimit(query);
		}

		public override void Delete(SqlDelete delete)
		{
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
