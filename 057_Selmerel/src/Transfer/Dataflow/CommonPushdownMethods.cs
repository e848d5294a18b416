/*
 * Helpers for pushing dataflow work down into SQL: they add a source's user WHERE text, set the
 * FROM table and build select columns for field paths, and they read or store pushdown metadata on
 * flow actions. That metadata lives only on SQL query source item data. For every other item type,
 * GetPushdownInfo returns null and SetPushdownInfo's cast throws. GetPushdownElement needs that
 * metadata to be set already and raises a TransferException when it is missing.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

public static class CommonPushdownMethods
{
	/// <summary>
	/// Only database sources add a filter. A clause that is null, empty or only whitespace is
	/// skipped, and any other clause is ANDed with the conditions the query already has.
	/// </summary>
	internal static void AddUserWhere(SqlQuery query, DataflowItemDataWithLayout source)
	{
		if (!(source is DataflowItemDataSourceDatabase { DbLayout: var dbLayout }))
		{
			return;
		}
		if (!string.IsNullOrWhiteSpace(dbLayout.ReaderOptions.WhereClause))
		{
			query.Where.AddSnippet(dbLayout.ReaderOptions.WhereClause, SqlBinaryOperatorType.And);
		}
	}

	internal static void AddFrom(SqlQuery query, TableInfo tableInfo, string alias)
	{
		// An existing From table is reused and all four of its fields are overwritten. The cast on
		// the next line throws if From holds anything other than a SqlTable.
		query.From.Table ??= (new SqlTable());
		SqlTable sqlTable = (SqlTable)query.From.Table;
		sqlTable.Database = tableInfo.Database;
		sqlTable.Schema = tableInfo.Schema;
		sqlTable.Name = tableInfo.Name;
		sqlTable.Alias = alias;
	}

	internal static SqlSelectItem GetSqlColumn(DataflowItemDataWithLayout source, string path)
	{
		int num;
		if (source is DataflowItemDataSourceSqlQuery dataflowItemDataSourceSqlQuery)
		{
			// SQL query sources are matched by position: the last node of the path (for
			// "src.Amount", that is "Amount") is looked up in the layout fields, and its index
			// picks the select item. The layout fields and the select list must therefore keep the
			// same order.
			num = dataflowItemDataSourceSqlQuery.Layout.Fields.IndexOf(path.GetLastNode('.'));
			return dataflowItemDataSourceSqlQuery.SqlDom.Select.SelectItems[num];
		}
		// Any source that is not a SQL query source is cast to a database source, so other types
		// throw here. The new column is qualified with the source name as its table alias.
		DataflowItemDataSourceDatabase dataflowItemDataSourceDatabase = (DataflowItemDataSourceDatabase)source;
		DbLayoutField dbLayoutField = (DbLayoutField)dataflowItemDataSourceDatabase.Layout.Fields[path.GetLastNode('.'), true];
		SqlSelectItemColumn sqlSelectItemColumn = new SqlSelectItemColumn();
		SqlColumn sqlColumn2 = (sqlSelectItemColumn.Column = new SqlColumn
		{
			TableAlias = source.Name,
			Name = dbLayoutField.ColumnName
		});
		return sqlSelectItemColumn;
	}

	public static bool IsPushdownEligibleSource(this FlowDocumentItemAction action)
	{
		string actionTemplateName;
		// An action qualifies by one of three template names, or because it already carries
		// pushdown info.
		bool num = ((actionTemplateName = action.ActionTemplateName) == "DatabaseSource" || actionTemplateName == "StagingTable" || actionTemplateName == "SQLQuerySource");
		return num || action.GetPushdownInfo() != null;
	}

	public static bool IsDatabaseInstanceSame(this FlowDocumentItemAction action1, FlowDocumentItemAction action2)
	{
		// Returns false when the first action's item data does not implement IHasDbInfo or has no
		// DbInfo.
		return (action1.ItemData as IHasDbInfo)?.DbInfo?.IsDatabaseInstanceSame((action2.ItemData as IHasDbInfo)?.DbInfo) ?? false;
	}

	internal static PushdownActionInfo GetPushdownInfo(this FlowDocumentItemAction action)
	{
		if (!(action.ItemData is DataflowItemDataSourceSqlQuery { PdActionInfo: var pdActionInfo }))
		{
			return null;
		}
		return pdActionInfo;
	}

	internal static void SetPushdownInfo(this FlowDocumentItemAction action, PushdownActionInfo pdInfo)
	{
		((DataflowItemDataSourceSqlQuery)action.ItemData).PdActionInfo = pdInfo;
	}

	internal static bool IsPushdownComputedSource(this FlowDocumentItemAction action)
	{
		return action.GetPushdownInfo() != null;
	}

	internal static bool IsPushdownDestination(this FlowDocumentItemAction action)
	{
		// Returns true only when the item data is a database destination whose IsPushdown is true.
		if (!(action.ItemData is DataflowItemDataDestinationDatabase { IsPushdown: not false }))
		{
			return false;
		}
		return true;
	}

	internal static DatabaseInfo GetDbInfo(this FlowDocumentItemAction action)
	{
		return (action.ItemData as IHasDbInfo)?.DbInfo;
	}

	internal static PushdownElement GetPushdownElement(this FlowDocumentItemAction action, string elementPath)
	{
		PushdownActionInfo pushdownInfo = action.GetPushdownInfo();
		if (pushdownInfo == null)
		{
			// The two checks run in order, so a missing pushdown info is reported with the action
			// name before any element path is tried.
			throw new TransferException(string.Format(Localizable.Messages.NoPushdownInformationFoundForActionP0.Text, action.Name));
		}
		if (!pushdownInfo.Elements.TryGetValueEx(elementPath, out var value))
		{
			throw new TransferException(string.Format(Localizable.Messages.ElementP0NotFound1.Text, elementPath));
		}
		return value;
	}
}
