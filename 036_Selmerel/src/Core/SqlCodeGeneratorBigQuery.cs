/*
 * Renders BigQuery SQL by overriding only two steps of the base generator: table references and
 * boolean constants.
 */
using System;
using System.Linq;

namespace Selmerel.Core
{
    public class SqlCodeGeneratorBigQuery : SqlCodeGenerator
    {
        public SqlCodeGeneratorBigQuery(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo) { }

        public override void Table(SqlTable table)
        {
            // Database and table name share one pair of backticks, e.g. `sales.orders`, before the
            // alias and table hints.
            if (table.Database != null)
                Builder.Append($"`{table.Database}.{table.Name}`");
            else
                Builder.Append($"`{table.Name}`");
            AppendAlias(table);
            ApplyTableHints(table);
        }

        public override void Constant(SqlConstant constant)
        {
            // Non-null booleans print as True or False; nulls and other types go to the base
            // rendering.
            if (constant.Value != null && constant.DataType == DataType.Boolean)
            {
                Builder.Append((bool)constant.Value ? "True" : "False");
                return;
            }
            base.Constant(constant);
        }
    }
}
