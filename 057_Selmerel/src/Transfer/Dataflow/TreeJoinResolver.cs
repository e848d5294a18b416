/*
 * Resolves a tree join by recording, for each join input field, the database column it maps to,
 * and then turning the join into an EXISTS filter on the right table's read instead of a database
 * join. The shared TablesProcessed dictionary, keyed by table alias, supplies the left arm, so a
 * chained join needs its left table's alias recorded there first. The EXISTS subquery selects from
 * the left table, matches the key column pairs, and nests the left arm's own EXISTS query or WHERE
 * snippet. It is stored on the right arm so later joins can nest it.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Collections.Generic;
using static Selmerel.Transfer.Dataflow.CommonPushdownMethods;

namespace Selmerel.Transfer.Dataflow
{
	internal class TreeJoinResolver : JoinResolverBase
	{
		private readonly Dictionary<string, JoinPropertiesArm> TablesProcessed;

		public TreeJoinResolver(DataflowDocument document, Dictionary<string, JoinPropertiesArm> tablesProcessed)
			: base(document)
		{
			TablesProcessed = tablesProcessed;
		}

		public override void Resolve(JoinProperties properties)
		{
			var treeJoin = (DataflowItemDataTreeJoin)properties.Join;
			var rightTable = (DataflowItemDataSourceDatabase)properties.Right.Db;

			// A table left input contributes its own columns. Otherwise the left input is an
			// earlier tree join, and its resolved columns are carried over through the incoming
			// maps.
			if (properties.Left.Db is DataflowItemDataSourceDatabase dbSource)
			{
				AddDbSource(properties, treeJoin, dbSource);
			}
			else
			{
				CopyFromPreviousJoin(properties, treeJoin);
			}

			var leftAlias = GetLeftAlias(treeJoin);
			// The left arm is replaced by the one recorded under the alias of the first left key's
			// column. A missing alias makes the dictionary lookup throw.
			properties.Left = TablesProcessed[leftAlias];

			AddDbSource(properties, treeJoin, rightTable);

			treeJoin.Exists = BuildExists(properties);
			// The join is not run in the database; instead the right table's reader filters on the
			// generated EXISTS clause.
			treeJoin.JoinInDatabase = false;
			treeJoin.IsResolved = true;
			treeJoin.DbInfo = rightTable.DbInfo;

			rightTable.DbLayout.ReaderOptions.WhereClause = "\nWHERE " +
				rightTable.DbInfo.CreateSqlCodeGenerator(treeJoin.Exists).GenerateSql();
		}

		private SqlExists BuildExists(JoinProperties properties)
		{
			var existsClause = new SqlExists();
			var existsStatementWrapper = existsClause.ExistsQuery = BuildExistsJoinExpression(properties);

			// A left arm that already holds an EXISTS query from an earlier join is nested as a
			// further EXISTS. Otherwise its plain WHERE snippet is ANDed in.
			if (properties.Left.Query != null)
			{
				existsStatementWrapper.Where.AddExpression(new SqlExists
				{
					ExistsQuery = properties.Left.Query
				}, SqlBinaryOperatorType.And);
			}
			else
			{
				existsStatementWrapper.Where.AddSnippet(properties.Left.WhereClause, SqlBinaryOperatorType.And);
			}

			existsStatementWrapper.Where.AddSnippet(properties.Right.WhereClause, SqlBinaryOperatorType.And);
			properties.Right.Query = existsStatementWrapper;

			return existsClause;
		}

		private SqlQuery BuildExistsJoinExpression(JoinProperties properties)
		{
			var join = (DataflowItemDataTreeJoin)properties.Join;
			var leftTableInfo = properties.Left.TableInfo;
			string rightAlias = null;

			SqlBinaryOperator expression = null;
			foreach (var columns in join.JoinKeys)
			{
				if (!join.DbColumns.ContainsKey(columns.LeftKey))
				{
					throw new TransferException($"{join.Name} : Join key <{columns.LeftKey}> was not mapped to any database field.");
				}

				if (!join.DbColumns.ContainsKey(columns.RightKey))
				{
					throw new TransferException($"{join.Name} : Join key <{columns.RightKey}> was not mapped to any database field.");
				}

				var left = (SqlSelectItemColumn)join.DbColumns[columns.LeftKey];
				var right = (SqlSelectItemColumn)join.DbColumns[columns.RightKey];
				// The alias of the last key's left column is the one BuildSelectAndFrom gives the
				// table.
				rightAlias = left.Column.TableAlias;

				var equal = new SqlBinaryOperator
				{
					Operator = SqlBinaryOperatorType.Equal,
					Left = left.Column,
					Right = right.Column,
				};

				// Conditions chain left-deep: keys a, b and c give ((a AND b) AND c). With no keys
				// the expression stays null.
				expression = expression is null ? equal :
					 new SqlBinaryOperator
					 {
						 Left = expression,
						 Operator = SqlBinaryOperatorType.And,
						 Right = equal
					 };
			}

			var existsStatement = BuildSelectAndFrom(leftTableInfo, rightAlias);
			existsStatement.Where.Expression = expression;

			return existsStatement;
		}

		private static SqlQuery BuildSelectAndFrom(TableInfo tableInfo, string rightAlias)
		{
			var query = new SqlQuery();

			// The subquery selects only a constant, because EXISTS tests only whether rows exist.
			query.Select.SelectItems.Add(new SqlSelectItemExpression(new SqlConstant { Value = "x" }, null));
			query.From.Table = new SqlTable
			{
				Name = tableInfo.Name,
				Schema = tableInfo.Schema,
				Alias = rightAlias,
			};

			return query;
		}

		private string GetLeftAlias(DataflowItemDataTreeJoin join)
		{
			// Only the first key is checked before returning; a join with no keys yields null.
			foreach (var keys in join.JoinKeys)
			{
				if (!join.DbColumns.ContainsKey(keys.LeftKey))
				{
					throw new TransferException(string.Format(Localizable.Messages.JoinKeyP0WasNotMappedToAnyDatabaseField.Text, keys.LeftKey));
				}

				var left = (SqlSelectItemColumn)join.DbColumns[keys.LeftKey];
				return left.Column.TableAlias;
			}

			return null;
		}

		private void CopyFromPreviousJoin(JoinProperties properties, DataflowItemDataTreeJoin treeJoin)
		{
			var previousJoin = (DataflowItemDataTreeJoin)properties.Left.Db;

			foreach (var map in properties.IncomingMaps.Values)
			{
				if (map.Start.GetFirstNode('.') != previousJoin.Name)
				{
					continue;
				}

				// Columns the previous join never resolved are skipped without error.
				if (previousJoin.DbColumns.ContainsKey(map.Start))
				{
					var column = previousJoin.DbColumns[map.Start];
					treeJoin.DbColumns.Add(map.End, column);
				}
			}
		}

		private void AddDbSource(JoinProperties properties, DataflowItemDataTreeJoin treeJoin, DataflowItemDataSourceDatabase source)
		{
			foreach (var map in properties.IncomingMaps.Values)
			{
				if (map.Start.GetFirstNode('.') != source.Name)
				{
					continue;
				}

				var column = GetSqlColumn(source, map.Start);
				// Dictionary Add throws if two maps end on the same field.
				treeJoin.DbColumns.Add(map.End, column);
			}
		}
	}
}
