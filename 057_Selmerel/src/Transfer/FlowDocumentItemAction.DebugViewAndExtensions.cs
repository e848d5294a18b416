/*
 * Debugger views and classification helpers for flow document actions. The two internal classes
 * wrap an action and read its name, templates, metadata, flags and parameters through to it on
 * every access, with no caching. The extension methods match the action's ItemData against
 * DataModelItemDataEntityTable to test entity and dimension types. They also filter a list of
 * actions down to distinct named item data of one type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class FlowDocumentItemActionDebugView
{
	public FlowDocumentItemActionDebugView(FlowDocumentItemAction action)
	{
		Action = action;
	}
	
	public string Name => Action.Name;
	public string ActionTemplateName => Action.ActionTemplateName;
	public IFlowItemData ItemData => Action.ItemData;
	public IMetaObject OutboundMeta => Action.OutboundMeta;
	public IMetaObject InboundMeta => Action.InboundMeta;
	
	/// <summary>
	/// Hidden from the debugger so the wrapped action isn't listed next to the properties that
	/// already unpack it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FlowDocumentItemAction Action { get; }

	public FlowActionTemplateType TemplateType => ItemData.TemplateType;
	public ActionFlags ActionFlags => new ActionFlags(Action);
	/// <summary>
	/// Only single-value parameters are shown, sorted by name; GetParameters results of other kinds
	/// are dropped.
	/// </summary>
	public ParameterInfoSingleValue[] Parameters => Action.GetParameters().OfType<ParameterInfoSingleValue>().OrderBy(item => item.Name).ToArray();
}

internal class ActionFlags
{
	private readonly FlowDocumentItemAction Action;

	public ActionFlags(FlowDocumentItemAction action)
	{
		Action = action;
	}

	public bool IsSource => Action.IsSource;
	public bool IsWorkflowLoop => Action.IsWorkflowLoop;
	public bool IsDecision => Action.IsDecision;
	public bool IsSubflowInputAction => Action.IsSubflowInputAction;
	public bool IsRDataflowInputAction => Action.IsRDataflowInputAction;
	public bool IsRDataflowOutputAction => Action.IsRDataflowOutputAction;
	public bool IsSubflowOutputAction => Action.IsSubflowOutputAction;
	public bool IsSubflow => Action.IsSubflow;

	/// <summary>
	/// Falls back to "None" when ItemData is null or not an entity table, so this flag never shows
	/// null.
	/// </summary>
	public string EntityType => (Action.ItemData as DataModelItemDataEntityTable)?.EntityType.ToString() ?? "None";
}

/// <summary>
/// Extensions Methods for <see cref="FlowDocumentItemAction"/>
/// </summary>
public static class FlowDocumentItemActionExtensionMethods
{
	public static bool IsTimeDimension(this FlowDocumentItemAction action)
	{
		var itemData = action.ItemData as DataModelItemDataEntityTable;
		return (itemData != null && itemData.EntityType == DataModelEntityType.Dimension && itemData.DimensionType == DimensionType.Time);
	}

	public static bool IsDateDimension(this FlowDocumentItemAction action)
	{
		var itemData = action.ItemData as DataModelItemDataEntityTable;
		return (itemData != null && itemData.EntityType == DataModelEntityType.Dimension && itemData.DimensionType == DimensionType.Date);
	}

	public static bool IsUserDimension(this FlowDocumentItemAction action)
	{
		var itemData = action.ItemData as DataModelItemDataEntityTable;
		return (itemData != null && itemData.EntityType == DataModelEntityType.Dimension && itemData.DimensionType == DimensionType.General);
	}

	public static bool IsFactEntity(this FlowDocumentItemAction action)
	{
		var itemData = action.ItemData as DataModelItemDataEntityTable;
		return (itemData != null && itemData.EntityType == DataModelEntityType.Fact);
	}

	/// <summary>
	/// Unlike the dimension checks, this matches two entity types, General and Lookup, and ignores
	/// DimensionType.
	/// </summary>
	public static bool IsGeneralEntity(this FlowDocumentItemAction action)
	{
		return action.ItemData is DataModelItemDataEntityTable { EntityType: DataModelEntityType.General or DataModelEntityType.Lookup };
	}

	/// <summary>
	/// Hard cast: an ItemData of another type throws InvalidCastException, and a null ItemData
	/// fails on the Layout read, so callers must know the action carries a layout.
	/// </summary>
	public static BaseLayout GetLayout(this FlowDocumentItemAction action)
	{
		return ((DataflowItemDataWithLayout)action.ItemData).Layout;
	}
	
	/// <summary>
	/// A null input gives an empty sequence. The filter skips null actions, missing ItemData,
	/// ItemData that isn't T, and null or empty names. DistinctBy keeps the first item per name, so
	/// names A, B, A yield the first A, then B. The query is deferred and runs again on each
	/// enumeration.
	/// </summary>
	public static IEnumerable<T> GetFilteredItemDataList<T>(this IEnumerable<FlowDocumentItemAction> actions) where T : IFlowItemData
	{
		if (actions == null)
		{
			return Enumerable.Empty<T>();
		}

		return actions
			.Where(action => action != null && action.ItemData != null)
			.Select(action => action.ItemData)
			.OfType<T>()
			.Where(item => !string.IsNullOrEmpty(item.Name))
			.DistinctBy(item => item.Name);
	}
}
