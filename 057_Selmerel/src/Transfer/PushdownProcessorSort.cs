/*
 * Pushes a sort step into the pushed-down source's SQL as an ORDER BY. CanPushdown rejects the
 * step when it has more than one preceding set processor, when its expressions can't be pushed, or
 * when the sort keeps distinct values only. Pushdown takes one of two paths. A mutable source
 * query gets the sort keys appended directly. Otherwise the current query is wrapped as a derived
 * table inside a new mutable query that carries the ORDER BY. Both paths build the keys in
 * SortKeys order through AddKeys.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[PushdownProcessor("Sort")]
	internal class PushdownProcessorSort : PushdownActionProcessorBase
	{
        private readonly DataflowItemDataSort Sort;
		private PushdownActionInfo PdInfo;
		private FlowDocumentItemAction PushedSource;

		public PushdownProcessorSort(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context, false)
		{
			Sort = (DataflowItemDataSort)ChainItem.Action.ItemData;
		}

		public override bool CanPushdown
		{
			get
			{
				// only allow sort pushdown if no other action precedes it, e.g. not allowed if another CSVSource has already been pushed down
				if (ChainItem.PrecedingSetProcessors.Count > 1)
				{
					return false;
				}

				PushedSource = Context.PushdownSource(PrecedingSource);

				if (!CanPushdownExpressions(PushedSource, Sort.Layout))
				{
					return false;
				}

				if (Sort.DistinctValuesOnly)
				{
					Messages.Add(Selmerel.Localization.Localizable.Messages.SortPushdownIsNotSupportedWhenDistinctOptionIsSelected.Text);
					return false;
				}

				return true;
			}
		}

		protected override bool Pushdown()
		{
			PushedSource = Context.PushdownSource(PrecedingSource);
			PdInfo = PushedSource.GetPushdownInfo();

			// A non-mutable query goes to PushdownQuery and a mutable one to PushdownTable.
			if (!PdInfo.IsMutableQuery)
			{
				return PushdownQuery();
			}

			return PushdownTable();
		}

		private bool PushdownTable()
		{
			// Only the sort step is removed on this path, and the pushed source keeps its query
			// with the added keys.
			RerouteMaps(PushedSource, Sort.Layout);
			PdInfo.CurrentQuery.OrderBy.AddKeysRange(AddKeys(false));
			RemoveAction(ChainItem.Name);
			return true;
		}

		private SqlOrderBy AddKeys(bool forQuery)
		{
			SqlOrderBy orderBy = new SqlOrderBy();

			foreach (SortKey sortKey in Sort.SortKeys)
			{
				AddColumn(forQuery, orderBy, sortKey);
			}

			return orderBy;
		}

		private void AddColumn(bool forQuery, SqlOrderBy orderBy, SortKey sortKey)
		{
			var field = Sort.Layout.Fields[sortKey.FieldName, true];
			SqlExpression expr;
			// A computed field uses the element keyed by source, step and field, e.g.
			// "Src.Sort1_Total". A plain field uses the start expression of "Sort1.Total" when
			// extending the query in place. When wrapping, it uses a column named from Sort.Name
			// and the field instead.
			if (!string.IsNullOrWhiteSpace(field.Expression))
			{
				expr = PdInfo.Elements[$"{PdInfo.Name}.{ChainItem.Name}_{field.Name}"].Expression;
			}
			else
			{
				expr = !forQuery
					? PdInfo.GetStartExpression($"{ChainItem.Name}.{field.Name}")
					: new SqlColumn { Name = $"{Sort.Name}_{field.Name}" };
			}
			var sortKeyColumn = new SqlOrderByColumn
			{
				Column = expr,
				IsDescending = sortKey.SortOrder == SortOrder.Descending
			};
			orderBy.Columns.Add(sortKeyColumn);
		}

		private bool PushdownQuery()
		{
			// The current query becomes a derived table aliased with the preceding source's name,
			// and the new query selects from it.
			var derivedTable = new SqlDerivedTable(PdInfo.CurrentQuery, PrecedingSource.Name);
			var newQuery = PdInfo.BuildMutableQuery(ChainItem, PrecedingSource.Name, true);
			newQuery.From.Table = derivedTable;
			newQuery.OrderBy.AddKeysRange(AddKeys(true));
			PdInfo.SetQuery(newQuery, ChainItem.Name, PushdownQueryStatus.Mutable);
			RemoveAction(PushedSource.Name);
			ReplaceCurrentAction(PushedSource);
			return true;
		}
	}
}
