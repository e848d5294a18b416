/*
 * Wraps a flow-document action as a grid row whose name and unique id read and write straight
 * through to that action, and whose schema comes from the entity table's info.
 * ConvertToActionSelections keeps only actions whose item data is an entity table and wraps each
 * one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	// ReSharper disable once InconsistentNamespace
	public class ActionItemRow : IHasUniqueId, INamed
	{
		private FlowDocumentItemAction Action { get; }

		private TableInfo TableInfo { get; }

		/// <summary>
		/// Actions without entity-table data leave TableInfo null, so they show the localized
		/// unknown text here.
		/// </summary>
		public string Schema => TableInfo?.Schema ?? Strings.Unknown;

		public Guid UniqueId
		{
			// Setting the id or name changes the wrapped action itself, not a copy held by the
			// row.
			get => Action.UniqueId;
			set => Action.UniqueId = value;
		}

		/// <summary>
		/// TableInfo stays null unless the action's item data is an entity table.
		/// </summary>
		protected ActionItemRow(FlowDocumentItemAction action)
		{
			Action = action;
			if (action.ItemData is DataModelItemDataEntityTable entityTable)
			{
				TableInfo = entityTable.TableInfo;
			}
		}

		public string Name
		{
			get => Action.Name;
			set => Action.Name = value;
		}

		/// <summary>
		/// The result is built eagerly with ToList and keeps the input order.
		/// </summary>
		public static IEnumerable<ActionItemRow> ConvertToActionSelections(IEnumerable<FlowDocumentItemAction> actions)
		{
			return actions
				.Where(action => action.ItemData is DataModelItemDataEntityTable)
				.Select(action => new ActionItemRow(action))
				.ToList();
		}
	}
}
