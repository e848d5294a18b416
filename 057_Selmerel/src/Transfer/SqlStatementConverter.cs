/*
 * Turns an older SQL statement map item into the parameterized DataflowItemDataSqlStatementMap2,
 * building its DB layout from the outbound and inbound field metadata. It then rewrites the flow
 * maps that end at the item so they use any renamed inbound fields. The item conversion fills
 * RenamedFields, so it must run before the map conversion on the same instance.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Converts DataflowItemDataSqlStatementMap to <see cref="DataflowItemDataSqlStatementMap2"/>
/// </summary>
internal class SqlStatementConverter : IActionConverter
{
	/// <summary>
	/// Converts DataflowItemDataSqlStatementMap to DataflowItemDataSqlStatementMap2
	/// </summary>
	public IFlowItemData Convert(IFlowItemData data)
	{
		var newData = new DataflowItemDataSqlStatementMap2();

		var sqlAction = (DataflowItemDataSqlStatementMap)data;

		newData.Name                         = sqlAction.Name;
		newData.Layout                       = sqlAction.Layout;
		newData.IsParametered                = true;
		newData.SqlStatement                 = sqlAction.SqlStatement;
		// The layout copied from the source is replaced here, and the new layout is filled only
		// when a statement is present.
		newData.Layout                       = new DbLayout { Name = newData.Name };

		if (!string.IsNullOrWhiteSpace(sqlAction.SqlStatement))
		{
			var parameteredString = new ParameteredString(sqlAction.SqlStatement);
			newData.SqlFormatStatement = parameteredString.FormatStatement;

			foreach (var element in sqlAction.OutboundMeta.Elements)
			{
				// Outbound fields go in first with Output and Lookup roles, so name clashes are
				// resolved on the inbound side.
				var layoutField = new DbLayoutField(element)
				{
					FieldRoles = FieldRoles.Output | FieldRoles.Lookup
				};

				newData.Layout.Fields.Add(layoutField);
			}

			foreach (var element in sqlAction.InboundMeta.Elements)
			{
				var layoutField = new DbLayoutField(element);
				
				// This is to avoid duplicate name exceptions upon validation. see BIDS-2677
				var prevName    = layoutField.Name;
				layoutField.Name = newData.Layout.Fields.Contains(layoutField.Name)
					? "IN_" + layoutField.Name
					: layoutField.Name;

				// Every inbound field is recorded, renamed or not; for example, an inbound ID next
				// to an outbound ID is stored as ID to IN_ID.
				RenamedFields[prevName] = layoutField.Name;
				
				layoutField.FieldRoles = FieldRoles.Input | FieldRoles.Output;

				newData.Layout.Fields.Add(layoutField);
			}
		}

		newData.CacheType                  = sqlAction.CacheType;
		newData.LoadType                   = sqlAction.LoadType;
		newData.UnmappedValueDefault       = sqlAction.UnmappedValueDefault;
		newData.UnmappedValueOption        = sqlAction.UnmappedValueOption;
		// The error flag takes precedence when both the error and warning flags are set.
		if (sqlAction.IsRaisingErrorForUnmappedValue)
		{
			newData.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Error;
		}
		else if (sqlAction.IsRaisingWarningForUnmappedValue)
		{
			newData.UnmappedValueErrorWarning = UnmappedValueErrorWarning.Warning;
		}
		else
		{
			newData.UnmappedValueErrorWarning = UnmappedValueErrorWarning.None;
		}

		newData.DbInfo                               = sqlAction.DbInfo;
		newData.SharedConnectionName                 = sqlAction.SharedConnectionName;
		newData.IsShared                             = sqlAction.IsShared;
		newData.MultipleMatchesFoundOption = sqlAction.MultipleMatchesFoundOption;
		return newData;
	}

	public bool MapsNeedConverting => true;

	public IEnumerable<FlowDocumentItemMap> Convert(IFlowItemData newData, IEnumerable<FlowDocumentItemMap> maps)
	{
		foreach (var map in maps)
		{
			// Maps are rewritten only as they are enumerated; when a map ends at this item, its
			// field node at index 1 is replaced if RenamedFields holds that name.
			if (newData.Name == map.TopStartNode)
			{
				map.Start = map.Start.ReplaceNode(0, newData.Name);
			}
			else if (newData.Name == map.TopEndNode)
			{
				var fieldName = map.End.GetNode(1);
				if (RenamedFields.TryGetValue(fieldName, out var newName))
				{
					map.End = map.End.ReplaceNode(1, newName);
				}
			}
			
			yield return map;
		}
	}

	private readonly Dictionary<string, string> RenamedFields = new ();
}
