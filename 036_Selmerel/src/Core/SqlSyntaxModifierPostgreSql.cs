using System.Linq;

namespace Selmerel.Core
{
	/// <summary>
	/// PostgreSQL: TOP becomes LIMIT. For DELETE, a limit can only survive inside an IN subquery.
	/// </summary>
	public class SqlSyntaxModifierPostgreSql : SqlSyntaxModifierBase
	{
		public SqlSyntaxModifierPostgreSql(DatabaseInfo dbInfo) : base(dbInfo) { }

		public override void Query(SqlQuery query)
		{
			ChangeTopnToLimit(query);
            base.Query(query);
		}

		public override void Delete(SqlDelete delete)
		{
			ChangeTopnToLimit(delete);
			MoveDeleteTopnToSubqueryLimit(delete);
			base.Delete(delete);
		}

		private static void MoveDeleteTopnToSubqueryLimit(SqlDelete delete)
		{
			// Only a limit set by ChangeTopnToLimit triggers the rewrite.
			if (delete.Limit is null)
			{
				// nothing to change
				return;
			}

			// Only a WHERE of the form "x IN (subquery)" or "x NOT IN (subquery)" can carry the
			// limit; any other shape returns with the limit still set.
			if (delete.Where.Expression is not SqlBinaryOperator
			    {
				    Operator: SqlBinaryOperatorType.In or SqlBinaryOperatorType.NotIn
			    } whereIn)
			{
				return;
			}

			if (whereIn.Right is not SqlSubquery { SubQuery: SqlQuery subQuery } || subQuery.Limit is not null)
			{
				// not the right syntax, just remove the limit and leave it at that
				delete.Limit = null;
				return;
			}

			// Builds a new query on the delete table that selects the IN key with the original
			// condition and the row limit. The outer WHERE then becomes "key IN (that query)". A
			// NOT IN source still ends up as a positive IN outer test.
			var subQueryWithLimit = new SqlQuery
			{
				// inherit the properties of the "main" query
				From = new SqlFrom(((SqlTable)delete.Table).TableInfo),
				Where = new SqlWhere {Expression = whereIn},

				// limit subquery to only the entity PK
				Select = new SqlSelect
				{
					SelectItems = new SqlSelectItemList
					{
						new SqlSelectItemExpression(whereIn.Left)
					}
				},

				// pass the row count limit
				Limit = new SqlLimit {Count = delete.Limit.Count}
			};


			var newQuery = new SqlBinaryOperator
			{
				Right = new SqlSubquery(subQueryWithLimit),
				Left = whereIn.Left,
				Operator = SqlBinaryOperatorType.In
			};


			delete.Where.Expression = newQuery;
			delete.Limit = null;
		}

		public override void Update(SqlUpdate update)
		{
			ChangeTopnToLimit(update);

            if (update.Table is not null)
            {
                // update and output entity name conflict check
                if (update.Output?.Table is not null ||
                    update.From?.Table is SqlTable { Alias: null } fromTable && update.Table is SqlTable table && fromTable.Name == table.Name)
                {
                    // When the OUTPUT refers to a table, or the FROM names the updated table itself,
                    // the FROM is cleared so the same entity name is not declared twice.
                    update.From = null;
                }
            }

            base.Update(update);
		}

		public override void Output(SqlOutput output)
		{
			base.Output(output);

			foreach (var item in output.SelectItems.OfType<SqlSelectItemColumn>())
			{
				item.Column.TableAlias = null;
			}
		}
	}
}
