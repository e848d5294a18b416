
/*
 * Prepares a statement tree for SAP HANA. After the standard walk, TOP on SELECT, UPDATE and
 * DELETE is turned into LIMIT, so nested queries are converted before their outer statement.
 */
namespace Selmerel.Core
{
    public class SqlSyntaxModifierSapHana : SqlSyntaxModifierBase
    {
        public SqlSyntaxModifierSapHana(DatabaseInfo dbInfo) : base(dbInfo) { }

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
