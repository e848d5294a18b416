/*
 * Prepares a statement tree for MySQL. After the standard walk, TOP on SELECT, UPDATE and DELETE
 * becomes LIMIT, and OUTPUT columns lose their table alias.
 */
using System.Linq;

namespace Selmerel.Core
{
    public class SqlSyntaxModifierMySql : SqlSyntaxModifierBase
    {
        public SqlSyntaxModifierMySql(DatabaseInfo dbInfo) : base(dbInfo) { }

        public override void Query(SqlQuery query)
        {
            base.Query(query);
            // This runs after the walk, and nested queries reach this override too, so inner
            // queries are converted first.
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

        public override void Output(SqlOutput output)
        {
            base.Output(output);

            foreach (var item in output.SelectItems.OfType<SqlSelectItemColumn>())
            {
                // Leaves each OUTPUT column as a bare column name.
                item.Column.TableAlias = null;
            }
        }
    }
}
