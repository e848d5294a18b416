/*
 * Generates Redshift SQL by reusing the PostgreSQL generator and overriding only the parts where
 * Redshift differs: the UPDATE head and clause order, constraint and foreign-key drops, and date
 * constants. The constructor swaps in a Redshift syntax modifier and turns off table aliases in
 * UPDATE columns, and each override writes into the shared Builder in the order the statement text
 * must appear.
 */
using System;

namespace Selmerel.Core
{
    public class SqlCodeGeneratorRedshift : SqlCodeGeneratorPostgreSql
    {
        public SqlCodeGeneratorRedshift(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo)
              : base(query, provider, dbInfo)
        {
            SyntaxModifier = new SqlSyntaxModifierRedshift(dbInfo);
            IncludeTableAliasInUpdateColumns = false;
        }

        protected override void BuildUpdateTable(SqlUpdate update)
        {
            Builder.Append("UPDATE ");

            update.Table?.CallAccept(this);

            if (!string.IsNullOrWhiteSpace(update.Alias))
            {
                Builder.Append($" {update.Alias} ");
            }

            AcceptAdditionalTables(update.AdditionalTables);
        }

        /// <summary>
        /// After the UPDATE head and a line break, clauses are appended in a fixed order: the SET
        /// part (from ValuesQuery, or the standard form), then FROM, joins, WHERE, ORDER BY and
        /// output, skipping any that are null.
        /// </summary>
        public override void Update(SqlUpdate update)
        {
            BuildUpdateTable(update);
            Builder.Append(NewLine);

            if (update.ValuesQuery != null)
            {
               BuildUpdateWithValuesQuery(update);
            }
            else
            {
               BuildStandardUpdate(update);
            }

            update.From?.CallAccept(this);
            update.Joins?.CallAccept(this);
            update.Where?.CallAccept(this);
            update.OrderBy?.CallAccept(this);
            update.Output?.CallAccept(this);
        }

        protected override void DropConstraint(string name, SqlObject table)
        {
            // The drop is wrapped in a PL/pgSQL procedure so the existence check can use IF, and
            // the procedure is called right after it is created.
            Builder.Append("CREATE OR REPLACE PROCEDURE DROP_CONSTRAINT()"); //using postgres syntax
            Builder.Append(NewLine);
            Builder.Append("LANGUAGE plpgsql");
            Builder.Append(NewLine);
            Builder.Append("AS $$");
            Builder.Append(NewLine);
            Builder.Append("BEGIN");
            Builder.Append(NewLine);

			// The constraint is dropped only when information_schema reports exactly one
			// constraint with this unquoted name; with zero or several matches the procedure does
			// nothing, so repeated runs do not fail.
			Builder.Append($"   IF ( select count(*) from information_schema.table_constraints where constraint_name = '{Provider.BuildTableNameWithoutDoubleQoutes(name)}' ) = 1");
            Builder.Append(NewLine);
    
            Builder.Append("   THEN");
            Builder.Append(NewLine);
            Builder.Append("        ALTER TABLE ");
            table?.CallAccept(this);
            Builder.Append(" DROP CONSTRAINT ");
            Builder.Append($"{Provider.BuildTableName(name)};");
            Builder.Append(NewLine);
            Builder.Append("   END IF;");
            Builder.Append(NewLine);
            Builder.Append("END");
            Builder.Append(NewLine);
            Builder.Append("$$;");
            Builder.Append(NewLine);
            Builder.Append("CALL DROP_CONSTRAINT();");
            Builder.Append(NewLine);
        }

        public override void DropForeignKey(SqlDropForeignKey fk)
        {
            Builder.Append("ALTER TABLE ");
            fk.Table?.CallAccept(this);
            Builder.Append(" DROP CONSTRAINT ");
            fk.Name?.CallAccept(this);
            Builder.Append(NewLine);
        }

        public override void Constant(SqlConstant constant)
        {
            if (constant.Value != null && constant.DataType == DataType.Date)
            {
                // Date constants become a TO_TIMESTAMP call with a month.day.year 24-hour format,
                // so the provider's date text must match that layout; other types and null values
                // fall through to the PostgreSQL handling.
                var dateInString = Provider.GetDateTimeString(Convert.ToDateTime(constant.Value), null);
                var convertedDate = $"TO_TIMESTAMP ({dateInString},'MM.DD.YYYY hh24:mi:ss')";

                Builder.Append(convertedDate);
                return;
            }
            
            base.Constant(constant);
        }
    }
}
