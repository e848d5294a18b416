/*
 * Generates Snowflake SQL on the generic generator, with semicolon-terminated merges, quoted
 * aliases, MATCHED or NOT MATCHED wording, guarded table drops and explicit foreign-key
 * statements.
 */
using System.Linq;

namespace Selmerel.Core
{
	public class SqlCodeGeneratorSnowflake : SqlCodeGenerator
	{

		public SqlCodeGeneratorSnowflake(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo)
		: base(query, provider, dbInfo)
		{
			SyntaxModifier = new SqlSyntaxModifierSnowflake(dbInfo);
		}

		public override void Merge(SqlMerge merge)
		{
			base.Merge(merge);
			Builder.Append(";");
		}

		protected override string GetAlias(string alias)
		{
			if (!string.IsNullOrWhiteSpace(alias))
			{
				return "\"" + @alias + "\"";
			}

			return string.Empty;
		}

		protected override string GetMatchedClause(SqlWhenMatched whenMatched)
		{
			return whenMatched.FoundType switch
			{
				FoundType.NotFoundInSource or FoundType.NotFoundInTarget => "NOT MATCHED",
				_ => "MATCHED",
			};
		}

		public override void DropTable(SqlDropTable table)
		{
			// A missing schema defaults to PUBLIC; the change is made on the passed name object,
			// so it persists after the call.
			if (string.IsNullOrEmpty(table.Name.Schema))
			{
				table.Name.Schema = "PUBLIC";
			}
			Builder.Append(" DROP TABLE IF EXISTS ");
			table.Name?.CallAccept(this);
			Builder.Append(NewLine);
		}
		
		public override void CreateForeignKey(SqlCreateForeignKey fk)
		{
			Builder.Append("ALTER TABLE ");
			fk.Table?.CallAccept(this);

			Builder.Append(" ADD CONSTRAINT ");
			Builder.Append(Provider.BuildColumnName(fk.ConstraintName));

			Builder.Append(" FOREIGN KEY (");
			// Both loops walk fk.Columns in the same order, so the i-th foreign column pairs with
			// the i-th primary column; for entries A to X and B to Y, the output is FOREIGN KEY
			// (A, B) REFERENCES t(X, Y), with a comma only before later items.
			for (var i = 0; i < fk.Columns.Count; i++)
			{
				var column = fk.Columns[i];
				if (i != 0) Builder.Append(", ");

				Builder.Append(Provider.BuildColumnName(column.ForeignColumn));
			}
			Builder.Append(")");
			Builder.Append(NewLine);

			Builder.Append("REFERENCES ");
			fk.References?.CallAccept(this);
			Builder.Append("(");
			for (var i = 0; i < fk.Columns.Count; i++)
			{
				var column = fk.Columns[i];
				if (i != 0) Builder.Append(", ");

				Builder.Append(Provider.BuildColumnName(column.PrimaryColumn));
			}
			Builder.Append(")");
			Builder.Append(NewLine);
		}

		public override void CreateIndex(SqlCreateIndex index)
		{
		}
	}
}
