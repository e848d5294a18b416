/*
 * Builds INSERT ... SELECT statements that read from the pushed-down source query of a database
 * destination. Pushdown resolves the preceding source through the context and caches its pushdown
 * info in SourcePdInfo before calling PerformPushdown, so the builders here depend on that call
 * having run first. BuildInsert selects from the placeholder alias __SOURCE__, and AddSourceQuery
 * then swaps that placeholder for the real source query. CanPushdown allows pushdown only when the
 * source and destination share a database, or share a server whose provider supports
 * cross-database joins.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Selmerel.Transfer
{
	abstract class PushdownProcessorDbDestBase : PushdownActionProcessorBase
	{
		protected abstract TableInfo TableInfo { get; }

		/// <summary>
		/// Placeholder table name that AddSourceQuery later replaces.
		/// </summary>
		protected const string SourceAlias = "__SOURCE__";

		protected PushdownProcessorDbDestBase(DataflowChainItemBase chainItem, PushdownContext context)
			: base(chainItem, context, false)
		{
			// Replaces PrecedingSource with the context's pushed-down form of that source.
			PrecedingSource = context.PushdownSource(PrecedingSource);
		}

		protected override bool NeedsMutableQuery => false;
		protected DbLayout Layout => (DbLayout)ItemData.Layout;
		protected DataflowItemDataWithLayout ItemData => (DataflowItemDataWithLayout)ChainItem.Action.ItemData;
		protected FlowDocumentItemAction PushedSource { get; private set; }
		protected PushdownActionInfo SourcePdInfo { get; private set; }
		protected bool WriteNullStringsAstEmpty { get; set; }
		protected bool WriteNullNumericValuesAsZeros { get; set; }

		public override bool CanPushdown
		{
			get
			{
				// Uses the first preceding set processor, so at least one must exist.
				var sourceAction = ChainItem.PrecedingSetProcessors[0].Action;
				if (sourceAction.IsDatabaseInstanceSame(ChainItem.Action))
				{
					return true;
				}

				var sourceDbInfo = (sourceAction.ItemData as IHasDbInfo)?.DbInfo;
				var destDbInfo = (ChainItem.Action.ItemData as IHasDbInfo)?.DbInfo;

				// If either side has no DbInfo, the getter returns false without adding a message.
				if (sourceDbInfo == null || destDbInfo == null)
				{
					return false;
				}

				// Detail compared with true first, then with false to test for the same server.
				if (sourceDbInfo.GetDetail(true) == destDbInfo.GetDetail(true))
				{
					return true;
				}

				var server1 = sourceDbInfo.GetDetail(false);
				var server2 = destDbInfo.GetDetail(false);
				if (server1 == server2)
				{
					// On the same server, pushdown needs cross-database joins; different servers
					// add a different message.
					if (!sourceDbInfo.GetProvider().SupportsCrossDatabaseJoins)
					{
						Messages.Add(
							Selmerel.Localization.Localizable.Messages
								.Provider0DoesNotAllowMultiDatabaseQueries.Text.FormatWith(
									sourceDbInfo.DataProvider));
					}
					else
					{
						return true;
					}
				}
				else
				{
					Messages.Add(
						Selmerel.Localization.Localizable.Messages
							.DatabaseConnectionInformationIsNotTheSameAsSource.Text);
				}

				return false;
			}
		}

		protected SqlInsert BuildInsert(TableInfo destTableInfo, Func<DbLayoutField, bool> func)
		{
			var sql = new SqlQuery
			{
				From = new SqlFrom
				{
					Table = new SqlTable
					{
						Name = SourceAlias,
					}
				}
			};

			var table = BuildTable(destTableInfo);
			var insert = new SqlInsert { Table = table };

			// Columns and select items are added in pairs, so they line up by position.
			AddInsertFields(ItemData, SourcePdInfo, sql, insert, func);
			insert.Query = sql;

			return insert;
		}

		protected SqlTable BuildTable(TableInfo destTableInfo)
		{
			var table = new SqlTable
			{
				Database = destTableInfo.Database ?? DbInfo.Database,
				Schema = destTableInfo.Schema,
				Name = destTableInfo.Name,
				IsStaging = destTableInfo.TableType == TableObjectTypes.StagingTable
			};
			return table;
		}

		protected void AddInsertFields(DataflowItemDataWithLayout dest, PushdownActionInfo sourcePdInfo, SqlQuery sql, SqlInsert insert, Func<DbLayoutField, bool> filter)
		{
			// Maps are keyed by the last dot segment of the end path, so "Dest1.Input.Price"
			// becomes "Price"; ToDictionary throws if two maps share that segment.
			var maps = Document.Maps.GetAllIncomingForAction(dest.Name).
				ToDictionary(map => map.End.GetLastNode('.'));
		
			foreach (var field in dest.Layout.Fields.Cast<DbLayoutField>().Where(filter))
			{
				SqlSelectItem selectItem;
				// A direct expression from the source takes precedence over a map, and a field
				// with neither is skipped, so it gets no column.
				if (SourcePdInfo.DirectToDest.TryGetValue(field.Name, out var expression))
				{
					selectItem = new SqlSelectItemExpression { Expression = expression };
				}
				else
				{
					if (!maps.TryGetValue(field.Name, out var map))
					{
						continue;
					}

					selectItem = sourcePdInfo.GetSelectItem(map);
					selectItem.Alias = field.Name;
				}

				insert.ColumnValues.Add(new SqlColumnValue { Column = new SqlColumn { Name = field.ColumnName } });
				sql.Select.SelectItems.Add(selectItem);
			}
		}

		protected sealed override bool Pushdown()
		{
			// SourcePdInfo must be set here before PerformPushdown, because the builders read it.
			PushedSource = Context.PushdownSource(PrecedingSource);
			SourcePdInfo = PushedSource.GetPushdownInfo();

			return PerformPushdown();
		}

		protected abstract bool PerformPushdown();

		protected void CopyPrecedingPushdownStatements(PushdownExecutionInfo destPdInfo, PushdownActionInfo currentPdInfo)
		{
			destPdInfo.BeforeStatements.AddRange(currentPdInfo.BeforeStatements);
			destPdInfo.AfterStatements.AddRange(currentPdInfo.AfterStatements);
			destPdInfo.Sequences.AddRange(currentPdInfo.Sequences);
			destPdInfo.IncrementalFiles.AddRange(currentPdInfo.IncrementalFiles);
		}

		protected void AddSourceQuery(SqlInsert insert)
		{
			var sql = SourcePdInfo.CurrentQuery;
			// The trailing semicolon is stripped so the snippet can be nested, turning "SELECT *
			// FROM T;" into "SELECT * FROM T".
			if (sql.From.Table is SqlDerivedTable { Sql: SqlSnippet snippet })
			{
				var text = snippet.Text;
				if (text.EndsWith(";"))
				{
					text = text[..^1];
				}

				snippet!.Text = text;
			}

			// Providers that require an alias get a named derived table, and the rest get the
			// query wrapped in parentheses.
			if (Provider.PushdownInfo.RequiresAliasInDerivedTable)
			{
				((SqlQuery)insert.Query).From.Table = new SqlDerivedTable(sql, SourcePdInfo.SourceItemName);
			}
			else
			{
				((SqlQuery)insert.Query).From.Table = new SqlParantheses { Expression = sql };
			}
		}
	}
}
