/*
 * Generates SAP HANA SQL on top of the generic generator: merges with the target alias stripped
 * and a closing semicolon, quoted aliases, MATCHED or NOT MATCHED clauses with optional
 * conditions, alias-free UPDATE targets, True/False booleans, and a DELETE that adds its own FROM.
 * Merge rewrites the merge keys before delegating, so the base merge sees the changed objects.
 */
using System;
using System.Linq;

namespace Selmerel.Core
{
	public class SqlCodeGeneratorSapHana : SqlCodeGenerator
	{
		public SqlCodeGeneratorSapHana(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo)
			  : base(query, provider, dbInfo)
		{
			SyntaxModifier = new SqlSyntaxModifierSapHana(dbInfo);
		}

		public override void Merge(SqlMerge merge)
		{
			// The alias is cleared first and each key's left column is rebuilt with the target
			// table name as its prefix, so the keys still resolve once no alias is written; these
			// changes stay on the passed merge object.
			merge.TargetTable.Alias = string.Empty;
            merge.MergeKeys.ForEach(key => { RemoveLeftAliasForMerge(key, merge.TargetTable.Name); } );
            base.Merge(merge);
            
            Builder.Append(";");
		}
		private void RemoveLeftAliasForMerge(SqlJoinKey key, string name)
		{
			var columnName = (key.Left as SqlColumn).Name;
			key.Left = new SqlColumn
			{ 
				TableAlias = name, 
				Name = columnName
			};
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

		protected override void BuildUpdateTable(SqlUpdate update)
		{
			Builder.Append("UPDATE ");
			if (update.Table is SqlTable table)
			{
				// A copy holding only database, schema and name is emitted, so no other table
				// settings reach the UPDATE head and the caller's table is left as it was.
				var updatedTable = new SqlTable
				{
					Database = table.Database,
					Schema = table.Schema,
					Name = table.Name
				};

				updatedTable.CallAccept(this);
			}
			else
			{
				update.Table?.CallAccept(this);
			}
		}

		public override void DropTable(SqlDropTable table)
		{
			Builder.Append("DROP TABLE ");

			table.Name?.CallAccept(this);
			Builder.Append(NewLine);
		}

		public override void WhenMatched(SqlWhenMatched whenMatched)
		{
			var matchArgument = GetMatchedClause(whenMatched);
			// A condition is written after the WHEN keyword and before THEN.
			Builder.AppendFormat("WHEN {0}", matchArgument);
			if (whenMatched.Condition != null)
			{
				Builder.Append(" AND ");
				whenMatched.Condition.Accept(this);
			}

			Builder.Append(" THEN");
			IndentLevel++;
			Builder.Append(NewLine);
			foreach (SqlDml dml in whenMatched.ActionDml)
			{
				dml.CallAccept(this);
			}

			IndentLevel--;
			Builder.Append(NewLine);
		}

		public override void Constant(SqlConstant constant)
		{
			if (constant.Value != null && constant.DataType == DataType.Boolean)
			{
				Builder.Append((bool)constant.Value ? "True" : "False");
				return;
			}
			base.Constant(constant);
		}

		public override void Insert(SqlInsert insert)
		{
			if (insert.Table != null)
			{
				base.Insert(insert);
				return;
			}

			// Without a target table, only the INSERT keyword and the values part are written.
			Builder.Append("INSERT ");
			AddInsertValues(insert);
		}

		public override void Delete(SqlDelete delete)
		{
			Builder.Append("DELETE  ");

			delete.Topn?.CallAccept(this);

			// When a FROM clause is given it supplies the table, so FROM and the table are written
			// here only when it is absent.
			if (delete.From == null)
			{
				Builder.Append("FROM ");
				delete.Table?.CallAccept(this);
			}

			delete.Output?.CallAccept(this);

			delete.From?.CallAccept(this);
			delete.Using?.CallAccept(this);
			delete.Joins?.CallAccept(this);
			delete.Where?.CallAccept(this);
			delete.Limit?.CallAccept(this);
		}
	}
}
