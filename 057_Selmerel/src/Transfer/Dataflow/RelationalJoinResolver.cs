/*
 * Replaces a relational join and its two source actions with one SQL query source action whose
 * generated statement performs the join in the database. The query starts from any existing SQL of
 * either input. It then adds one select item per join layout field, a FROM clause, the join clause
 * with its key pairs, and each side's user filter, and finally generates the SQL text. Resolve
 * builds this action, removes the three original actions while keeping the join's outgoing maps,
 * then adds the replacement and swaps the maps.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;
using static Selmerel.Transfer.Dataflow.CommonPushdownMethods;

namespace Selmerel.Transfer.Dataflow
{
	internal class RelationalJoinResolver : JoinResolverBase
	{
		public RelationalJoinResolver(DataflowDocument document) : base(document)
		{
		}

		public override void Resolve(JoinProperties properties)
		{
			// Runs before the query is built, which reads the key lists of both arms in AddJoin.
			properties.SetKeyFields();
			BuildSqlDom(properties);
			// The replacement action takes the join's name, so the outgoing maps saved here still
			// point at a valid action once it is added.
			RemoveJoin(properties);

			Document.Actions.Add(properties.ReplacementAction);
			Document.Maps.Remove(properties.MapsToRemove);
			Document.Maps.AddRange(properties.MapsToAdd);
		}

		private void BuildSqlDom(JoinProperties properties)
		{
			var action = new FlowDocumentItemAction("SQLQuerySource", properties.Join.Name);

			var joined = (DataflowItemDataSourceSqlQuery)action.ItemData;
			var sql = joined.SqlDom = new SqlQuery();

			CopyCurrentSql(properties, sql);
			joined.DbInfo = ((IHasDbInfo)properties.Left.Db).DbInfo;
			joined.DbInfo.TableInfo = null;
			joined.IsResolvedJoin = true;

			AddSqlDomFields(properties, joined, sql);
			AddFrom(sql, properties);
			var joinProp = AddJoin(sql, properties);

			AddUserWhere(sql, properties);

			// Records the alias of the arm that AddJoin joined in.
			joined.LastTableAlias = joinProp.Alias;

			var layout = (SqlQueryLayout)joined.Layout;
			layout.SqlStatement = joined.DbInfo
				.CreateSqlCodeGenerator(sql)
				.GenerateSql();

			properties.ReplacementAction = action;
		}

		private void AddSqlDomFields(JoinProperties properties, DataflowItemDataWithLayout joined, SqlQuery sql)
		{
			// Incoming maps are keyed by the last dot-separated node of their end, which is the
			// join field name; ToDictionary throws if two maps end on the same field name.
			var mapsToJoin = Document.Maps
				.GetAllIncomingForAction(properties.Join.Name, true)
				.ToDictionary(map => map.End.GetLastNode('.'));
			foreach (var field in properties.Join.Layout.Fields)
			{
				joined.Layout.Fields.Add(new DbLayoutField(field));

				// A field with no incoming map is selected as NULL aliased to the field name, so
				// the select list keeps one item per layout field, in layout order.
				if (!mapsToJoin.TryGetValue(field.Name, out var map))
				{
					var expression = new SqlSelectItemExpression(new SqlNull(), field.Name);
					sql.Select.SelectItems.Add(expression);
					continue;
				}

				var column = GetSqlDomColumn(properties, map);
				sql.Select.SelectItems.Add(column);
			}
		}

		private void CopyCurrentSql(JoinProperties properties, SqlQuery sql)
		{
			CopyCurrentSql(sql, properties.Left.Db);
			CopyCurrentSql(sql, properties.Right.Db);
		}

		private void CopyCurrentSql(SqlQuery sql, DataflowItemDataWithLayout source)
		{
			// Only SQL query sources contribute, and a table source leaves the query as it is.
			// When both inputs are SQL queries, the right one's clauses overwrite the left's.
			if (source is not DataflowItemDataSourceSqlQuery joinSource) return;

			sql.From = joinSource.SqlDom.From;
			sql.Where = joinSource.SqlDom.Where;
			sql.OrderBy = joinSource.SqlDom.OrderBy;
			sql.Joins = joinSource.SqlDom.Joins;
			sql.Where = joinSource.SqlDom.Where;
		}

		private SqlSelectItem GetSqlDomColumn(JoinProperties properties, FlowDocumentItemMap map)
		{
			// A map that starts at the left source resolves against it; any other start resolves
			// against the right source.
			var source = map.TopStartNode == properties.Left.Db.Name ? properties.Left.Db : properties.Right.Db;
			return GetSqlColumn(source, map.Start);
		}

		private void AddFrom(SqlQuery query, JoinProperties properties)
		{
			// If either side is already a SQL query, its FROM came through CopyCurrentSql and
			// nothing is added here. Otherwise the left table becomes the FROM, aliased by its
			// action name.
			if (properties.Left.Db is DataflowItemDataSourceSqlQuery ||
				properties.Right.Db is DataflowItemDataSourceSqlQuery)
			{
				return;
			}

			var tableInfo = ((DataflowItemDataSourceDatabase)properties.Left.Db).DbInfo.TableInfo;
			string tableAlias = properties.Left.Db.Name;

			CommonPushdownMethods.AddFrom(query, tableInfo, tableAlias);
		}

		private void RemoveJoin(JoinProperties properties)
		{
			SaveJoinMap(properties);

			Document.RemoveAction(properties.Left.Db.Name);
			Document.RemoveAction(properties.Right.Db.Name);
			Document.RemoveAction(properties.Join.Name);
		}

		private void SaveJoinMap(JoinProperties properties)
		{
			var outgoingMaps = Document.Maps.GetAllOutgoingForAction(properties.Join.Name, true);
			properties.MapsToAdd.AddRange(outgoingMaps);
		}

		private JoinPropertiesArm AddJoin(SqlQuery query, JoinProperties properties)
		{
			// The arm that is a SQL query, checked on the right first, becomes the base side. The
			// other arm is the table joined in. With two table sources, left is the base and right
			// is joined.
			var table = properties.Right.Db is DataflowItemDataSourceSqlQuery ? properties.Right : properties.Left;
			var joinTable = table == properties.Left ? properties.Right : properties.Left;

			var join = new SqlJoinSimple
			{
				JoinTable = new SqlTable
				{
					Name = ((IHasDbInfo)joinTable.Db).DbInfo.TableInfo.Name,
					Schema = ((IHasDbInfo)joinTable.Db).DbInfo.TableInfo.Schema,
					Alias = joinTable.Db.Name,
				},
				JoinType = GetSqlDomJoinType(((DataflowItemDataRelationalJoin)properties.Join).JoinType),
			};

			// The two key lists pair up by index, and the count is taken from the left list.
			for (int i = 0; i < properties.Left.Keys.Count; i++)
			{
				var selectItem = GetSqlColumn(table.Db, table.Keys[i]);

				// A key that resolves to an expression rather than a plain column cannot appear in
				// the ON clause, so the transfer fails.
				if (selectItem is not SqlSelectItemColumn column)
				{
					throw new TransferException($"{properties.Join.Name} : Join key <{table.Keys[i]}> was not mapped to any database field.");
				}

				var joinOn = new SqlJoinKey
				{
					Left = new SqlColumn
					{
						TableAlias = column.Column.TableAlias,
						Name = ((DbLayoutField)table.Db.Layout.Fields[table.Keys[i], true]).ColumnName,
					},
					Right = new SqlColumn
					{
						TableAlias = joinTable.Alias,
						Name = ((DbLayoutField)joinTable.Db.Layout.Fields[joinTable.Keys[i], true]).ColumnName,
					},
				};

				join.Table.Alias = column.Column.TableAlias;
				join.JoinKeys.Add(joinOn);
			}

			query.AddJoin(join);

			return joinTable;
		}

		private SqlJoinType GetSqlDomJoinType(RelationalJoinType relationalJoinType)
		{
			return relationalJoinType.GetSqlJoinType();
		}

		internal static void AddUserWhere(SqlQuery query, JoinProperties properties)
		{
			CommonPushdownMethods.AddUserWhere(query, properties.Left.Db);
			CommonPushdownMethods.AddUserWhere(query, properties.Right.Db);
		}
	}
}
