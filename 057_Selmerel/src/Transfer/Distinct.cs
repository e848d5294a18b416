/*
 * Pushes a Distinct dataflow step into the SQL of the step before it. CanPushdown accepts it only
 * when the duplicate port option is off and the keys cover either the whole record or a single
 * field the provider can handle. Pushdown takes the pushed source and stores its info in PdInfo,
 * which PushdownQuery then reads. PushdownQuery wraps the source's current query as a derived
 * table, puts DISTINCT on an outer query and stores it as immutable. It then puts the renamed
 * source in place of the Distinct action and moves the incoming maps onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[PushdownProcessor("Distinct")]
	internal class PushdownProcessorDistinct : PushdownActionProcessorBase
	{
		/// <summary>
		/// Item data of the Distinct action; its KeyFieldNames and Layout decide between
		/// whole-record and single-field distinct.
		/// </summary>
		private readonly DataflowItemDataDistinct Distinct;
		private PushdownActionInfo PdInfo;
		private FlowDocumentItemAction PushedSource;

		public PushdownProcessorDistinct(DataflowChainItemBase chainItem, PushdownContext context) :
			base(chainItem, context, false)
		{
			Distinct = (DataflowItemDataDistinct) chainItem.Action.ItemData;
		}

		/// <summary>
		/// True only in the whole-record case, where every layout field is a key, e.g. 3 key names
		/// over a 3-field layout.
		/// </summary>
		protected override bool NeedsMutableQuery =>
			Distinct.KeyFieldNames.Count == Distinct.Layout.Fields.Count;

		public override bool CanPushdown
		{
			get
			{
				if (Distinct.AddDuplicatePort)
				{
					Messages.Add(Localizable.Messages.DistinctPushdownIsNotSupportedWhenAddDuplicatePortOptionIsSelected.Text);
					return false;
				}

				// && binds before ||, so 1 key out of 4 fields passes only with the provider's
				// partial-record flag, while 4 keys out of 4 fields always passes.
				if (Distinct.KeyFieldNames.Count == 1 && Provider.PushdownInfo.SupportsPartialRecordDistinct ||
				    Distinct.KeyFieldNames.Count == Distinct.Layout.Fields.Count)
				{
					return true;
				}

				Messages.Add(Localizable.Messages.DistinctPushdownIsOnlySupportedForASingleFieldOrTheEntireRecord.Text);
				return false;
			}
		}

		protected override bool Pushdown()
		{
			// PdInfo and PushedSource are set here and read by PushdownQuery, so this must run
			// before it.
			PushedSource = Context.PushdownSource(PrecedingSource);
			PdInfo = CommonPushdownMethods.GetPushdownInfo(PushedSource);

			return PushdownQuery();
		}

		private bool PushdownQuery()
		{
			var settings = CreateSetting(PushedSource, Distinct.Layout);

			RerouteElementExpressions(CommonPushdownMethods.GetPushdownInfo(PushedSource), Distinct.Layout, settings);

			// The source's current query becomes a derived table named after the preceding source,
			// and the outer query selects from it.
			var derivedTable = new SqlDerivedTable(CommonPushdownMethods.GetPushdownInfo(PushedSource).CurrentQuery,
				PrecedingSource.Name);

			var query = PdInfo.BuildMutableQuery(ChainItem, PrecedingSource.Name, true);

			query.From.Table = derivedTable;

			// Whole-record case: a plain SELECT DISTINCT with no column list.
			if (Distinct.KeyFieldNames.Count == Distinct.Layout.Fields.Count)
			{
				query.Select.Distinct = new SqlDistinct { IsDistinct = true };
			}
			else
			{
				if (Provider.PushdownInfo.BuildsCustomSingleColumnDistinct)
				{
					// The provider rewrites the inner derived-table query itself; a non-null
					// message stops the pushdown and returns false before any query is stored.
					Provider.PushdownInfo.AddSingleColumnDistinct(derivedTable.Sql as SqlQuery, Distinct.KeyFieldNames.ToArray(), out var message);
					if (message != null)
					{
						Messages.Add(message);
						return false;
					}
				}
				else
				{
					AddDistinct(query);
				}
			}

			PdInfo.SetQuery(query, ChainItem.Name, PushdownQueryStatus.Immutable);

			// Maps into the pushed source are copied before RemoveAction drops that action; they
			// are then rerouted to the renamed source and added back to the document.
			var incomingMaps = GetIncomingMapsClone(PushedSource.Name);

			RemoveAction(PushedSource.Name);

			// The source takes the Distinct item's name so that it stands in place of the Distinct
			// action.
			PushedSource.Name = ChainItem.Name;
			ReplaceCurrentAction(PushedSource);
			Context.ReRouteIncompingMapping(incomingMaps, PushedSource.Name);
			Document.Maps.AddRange(incomingMaps);

			return true;
		}

		private void AddDistinct(SqlQuery query)
		{
			var select = query.Select;
			var distinct = new SqlDistinct { IsDistinct = true };
			select.Distinct = distinct;

			var distinctSelect = distinct;

			// Each key name is looked up in the layout, and its alias is built from the Distinct
			// name and the field name, e.g. "Distinct1.City".
			foreach (var groupByColumn in Distinct.KeyFieldNames.Select(item => Distinct.Layout.Fields[item, true]))
			{
				var key = Context.CreateAliasForPath(Distinct.Name + "." + groupByColumn.Name, Provider);

				distinctSelect.Columns.Add(new SqlColumn { Name = key });
			}
		}

		protected override void ReplaceCurrentAction(FlowDocumentItemAction sourceAction)
		{
			// Outgoing maps are transformed according to the pushed source's IsTransformation flag
			// before the base replacement runs.
			TranformOutgoingMaps(CommonPushdownMethods.GetPushdownInfo(sourceAction).IsTransformation);

			base.ReplaceCurrentAction(sourceAction);
		}
	}
}
