using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Removes per-comparer in-place sort flags on items whose incoming data already arrives
	/// ordered on the comparer keys, either by pushing an ORDER BY to the source or by tracing
	/// existing order upstream.
	/// </summary>
	internal class SortOptimizationDocumentProcessorImp
	{
		private readonly DataflowChain Chain;
		private readonly DataflowDocument Document;
		private readonly Job Job;

		/// <summary>
		/// Guards against visiting an item twice, since the recursive walk over preceding
		/// processors can reach the same item from several downstream paths.
		/// </summary>
		private readonly Dictionary<string, bool> ItemsProcessed = new Dictionary<string, bool>();
		private IDictionary<string, FlowDocumentItemMap[]> _MapsBySource;

		public SortOptimizationDocumentProcessorImp (FlowDocument document, Job job)
		{
			Document = (DataflowDocument) document;
			Job      = job;
			// The chain is built once here, so every later lookup in this instance sees the
			// document as it was at construction.
			Chain    = new DataflowChainBuilder(Document, job).Build(true);
		}

		/// <summary>
		/// Built lazily because it is only needed when tracing order through order-preserving
		/// items.
		/// </summary>
		private IDictionary<string, FlowDocumentItemMap[]> MapsBySource => _MapsBySource ?? (_MapsBySource = Document.Maps.GetMapsBySource ());

		public void Process ()
		{
			OptimizeSorting ();
		}

		private void OptimizeSorting ()
		{
			// Starting optimization from the end of the flow will be more efficient because we will be able to take advantage
			// of already placed sort operations.
			var all = Chain.ItemsByDependency.Where (IsSortOptimizationEligible).Reverse ();

			foreach (var itemData in all)
				ProcessItem (itemData);
		}

		/// <summary>
		/// Eligible only when sort optimization is not switched off, the item has a layout, and at
		/// least one of its comparers still requests an in-place sort.
		/// </summary>
		private bool IsSortOptimizationEligible (DataflowChainItemBase item)
		{
			if (item.Action.ItemData is ICanControlSortOptimization opt && !opt.EnableSortOptimization)
				return false;

			if (item.Action.ItemData is IHasLayout)
			{
				if (item.Action.ItemData is INeedsInplaceSorting inp)
					return inp.PerformInplaceSort.Any (flag => flag);
			}

			return false;
		}

		private void ProcessItem (DataflowChainItemBase chainItem)
		{
			// The name is recorded before recursing so that a cycle back to this item stops
			// instead of looping.
			if (ItemsProcessed.ContainsKey (chainItem.Name))
				return;

			ItemsProcessed[chainItem.Name] = true;

			// Upstream eligible items are settled first, so their flags and any added ORDER BY are
			// in place before this item inspects its sources.
			foreach (var preceding in chainItem.PrecedingSetProcessors.Where (IsSortOptimizationEligible))
				ProcessItem (preceding);

			var index = -1;

			foreach (var comparer in chainItem.Action.GetComparers ().OfType<KeyComparerFlat> ())
			{
				// The index counts only KeyComparerFlat comparers, so it lines up with
				// PerformInplaceSort only when the comparer positions match those flags.
				index++;

				// Only process if in-place sorting of specific index is enabled
				if (!(chainItem.Action.ItemData is INeedsInplaceSorting inp) || !inp.PerformInplaceSort[index])
					continue;

				// If any of the key fields is descending, skip optimization since the descending order is not supported yet
				if (comparer.IsDescending.Any (item => item))
					continue;

				ProcessPreceding (chainItem, comparer, index);
			}
		}

		private void ProcessPreceding (DataflowChainItemBase chainItem, KeyComparerFlat comparer, int index)
		{
			var meta = (chainItem.Action.ItemData as IHasLayout)?.Layout.Meta;

			if (meta == null)
				return;

			// Comparer key indexes point into the item's own layout elements, and are turned here
			// into the elements that maps end on.
			var sourceElements = comparer.KeyFieldIndexes.Select (item => meta.Elements[item]).Cast<IMetaElement> ().ToArray ();

			// Any decimal key field stops the optimization for this comparer.
			if (sourceElements.Any (item => item.DataType == DataType.Decimal))
				return;

			// A key field with no incoming map is dropped, so sourceMaps can be shorter than the
			// comparer key list.
			var sourceMaps = sourceElements
				.Select (item => Document.Maps[chainItem.Name + "." + item.Name])
				.Where (item => item != null)
				.ToArray ();

			// If there are no maps or incoming maps are from different sources, don't bother
			if (sourceMaps.Length == 0 || sourceMaps.Select (item => item.TopStartNode).Distinct ().Count () != 1)
				return;

			var sourceItemName = sourceMaps.First ().TopStartNode;

			// Field names on the source side, in the comparer's key order; these are what an ORDER
			// BY or an existing order must match.
			var sourceKeyElements = sourceMaps.Select (item => item.Start.GetLastNode ('.')).ToArray ();

			var sourceItem = Chain.AllItems[sourceItemName];

			// Get the sort keys on the source item
			SortKey[] keys = null;

			var orderbyAdded = false;

			switch (sourceItem.Action.ItemData)
			{
				// An orderable source gets the ORDER BY pushed to it; it is then also cast to
				// IOutputsOrderedRecords, which throws if the source does not implement both.
				case ICanDoOrderBy orderable: // Pass Order to source item if it supports it
				{
					if (!(orderbyAdded = AddOrderBy (sourceKeyElements)))
						return;

					keys = ((IOutputsOrderedRecords) sourceItem.Action.ItemData).OrderElements;

					break;
				}
				case IOutputsOrderedRecords orderPunisher: // Check order provided by source item
				{
					if (orderPunisher.IsOrdered)
						keys = orderPunisher.OrderElements;

					break;
				}
				case IPreservesRecordOrder: // Try to trace back order preserved by the source item
					keys = GetKeyFieldsForOrderPreserver (sourceItem);
					break;
			}

			if (keys == null || keys.Length == 0)
				return;

			// Normalize order information (i.e. check if underlying order is reflected, if not perform it)
			if (!VerifyKeyMatch (sourceKeyElements, comparer, keys))
			{
				// When the keys do not line up the sort stays, and at most a reorder suggestion is
				// traced.
				SuggestKeyMatch ();
				return;
			}

			// No need to continue if the preceding item already satisfies the key foreach and doesn't
			// create a deadlock anywhere upstream for the current item.
			if (!CreatesLeftRightDeadlock (chainItem, index))
			{
				RemoveInplaceSort (chainItem, sourceItem, index, orderbyAdded);
			}

			return;

			void SuggestKeyMatch ()
			{
				// Give a message if suggested sort order is of the same key fields but in different order
				if (sourceKeyElements.All (element => keys.Any (item => item.FieldName == element)))
				{
					var keyString = sourceKeyElements.ToDelimitedString (",");

					if (IsSourceItemEligibleAction ())
						Job?.TraceWriter.WriteJobTrace (
							$"{sourceItem.Name}: Reordering keys to match key order in {chainItem.Name} ({keyString}) can speed up dataflow by eliminating sorting in {chainItem.Name}.",
							TraceSeverity.Suggestion,
							TraceEvent.JobOptimizer);
					else if (IsCurrentItemEligibleAction ())
						Job?.TraceWriter.WriteJobTrace (
							$"{chainItem.Name}: Reordering keys to match key order in {sourceItem.Name} can speed up dataflow by eliminating sorting.",
							TraceSeverity.Suggestion,
							TraceEvent.JobOptimizer);
				}
			}

			bool IsSourceItemEligibleAction ()
			{
				var action = sourceItem.Action.ActionTemplateName;
				return action is "Distinct" or "Aggregate";
			}

			bool IsCurrentItemEligibleAction ()
			{
				var action = chainItem.Action.ActionTemplateName;
				return action is "Distinct" or "Aggregate";
			}

			bool AddOrderBy (string[] sourceElements)
			{
				var orderable = (ICanDoOrderBy) sourceItem.Action.ItemData;

				// Unspecified order is passed, which VerifyKeyMatch accepts because it treats
				// Unspecified like Ascending.
				var elements = sourceElements.Select (item => new SortKey (item, SortOrder.None)).ToArray ();

				var keyString = sourceElements.ToDelimitedString (",");

				// When the source refuses the ORDER BY, only a suggestion is traced and the caller
				// gives up on this comparer.
				if (orderable.SetOrderBy (elements))
				{
					Job?.TraceWriter.WriteActionTrace (
						TraceEvent.JobOptimizer,
						sourceItem.Name,
						Messages.ORDERBYP0ClauseWillBeAddedByJobOptimizer.Text,
						keyString);

					return true;
				}

				Job?.TraceWriter.WriteJobTrace (
					string.Format (Messages.AddingORDERBYP2ClauseToP0AndRemovingSortIncomingDataFromP1CanSpeedUpPerformance.Text, sourceItem.Name, chainItem.Name, keyString),
					TraceSeverity.Suggestion,
					TraceEvent.JobOptimizer);

				return false;
			}
		}

		// Matching key is satisfied when comparison operation has single direction (ASC/DESC) and
		// the key fields on the preceding item (sourceItem) match exactly the key fields of this item.
		// This method should also consider the fact that the source data may be ordered by a superset of this
		// item's key fields. For eg:
		// sourceItem is ordered in key foreach clusteredData, fuzzyGroupId. This item is ordered on clusteredData, which is
		// a prefix of the sourceItem key.
		private bool VerifyKeyMatch (string[] sourceElements, KeyComparerFlat comparer, SortKey[] keys)
		{
			// Comparer key fields without an incoming map cannot be traced to the source order.
			if (sourceElements.Length < comparer.KeyFieldIndexes.Length)
				return false;

			// A source order with fewer keys than the comparer can never cover all of the
			// comparer's key fields.
			if (keys.Length < comparer.KeyFieldIndexes.Length) // Source order can't satisfy comparer, even if they match since field count doesn't match
				return false;

			for (var i = 0; i < keys.Length; i++)
			{
				// Source keys beyond the comparer's mapped fields are ignored, so a longer source
				// order still counts as a match.
				if (i >= sourceElements.Length)
					break;

				if (keys[i].FieldName != sourceElements[i] || keys[i].SortOrder == SortOrder.Descending)
					return false;
			}

			return true;
		}

		private bool CreatesLeftRightDeadlock (DataflowChainItemBase chainItem, int index)
		{
			if (chainItem.Action.ItemData is not DataflowItemDataJoinMergeBase merger)
				return false;

			var verifier = new DataflowVerifier (chainItem);

			var indirect = verifier.CheckForLeftRightDeadlock (chainItem.Name, merger.TransformationType);

			if (indirect != null)
			{
				// Only traced for the first comparer, so a join with several comparers reports the
				// deadlock once.
				if (index == 0)
					Job?.TraceWriter.WriteJobTrace (
						$"{chainItem.Name} indirectly depends on {indirect} for both left and right input. That requires dataflow to sort data to avoid a deadlock. To improve performance, modify your flow.",
						TraceSeverity.Suggestion,
						TraceEvent.JobOptimizer);

				SetInplaceSortFlag (chainItem, index, true);

				return true;
			}

			return false;
		}

		private void RemoveInplaceSort (DataflowChainItemBase chainItem, DataflowChainItemBase sourceItem, int index, bool orderbyAdded)
		{
			var reason = orderbyAdded
				? $"ORDER BY clause was added to preceding object {sourceItem.Name}."
				: $"Incoming data from {sourceItem.Name} is already sorted on the key fields.";

			SetInplaceSortFlag (chainItem, index, false);

			Job?.TraceWriter.WriteActionTrace (TraceEvent.JobOptimizer, chainItem.Name, "Inplace sort will be removed from {0} by Job Optimizer. {1}", chainItem.Name, reason);
		}

		private static void SetInplaceSortFlag (DataflowChainItemBase chainItem, int index, bool flag)
		{
			// The array is read, changed and assigned back so the setter runs, in case the
			// property exposes a copy.
			var indexer             = (INeedsInplaceSorting) chainItem.Action.ItemData;
			var inplaceSortSettings = indexer.PerformInplaceSort;

			inplaceSortSettings[index]          = flag;
			indexer.PerformInplaceSort = inplaceSortSettings;
		}

		// Go backwards from an order preserving action in search for an order generator like Aggregate or Distinct
		private SortKey[] GetKeyFieldsForOrderPreserver (DataflowChainItemBase preserver)
		{
			// Don't waste time trying to follow many outputs. Perhaps dive in later, if this
			// is too far of a check already.
			if (preserver.PrecedingSetProcessors.Count != 1)
				return null;

			var source = preserver.PrecedingSetProcessors.First ();

			SortKey[] keys = source.Action.ItemData switch
			{
				IPreservesRecordOrder => GetKeyFieldsForOrderPreserver (source),
				IOutputsOrderedRecords orderMaker => orderMaker.OrderElements,
				_ => Array.Empty<SortKey> (),
			};

			if (keys == null || keys.Length == 0)
				return null;

			var sourceItemOrder = new List<SortKey> ();

			// Use the maps to determine where each key element are coming from
			foreach (var key in keys)
			{
				// Stops at the first key with an explicit direction or without a map, keeping just
				// the leading prefix, since a gap would break the ordering after it.
				if (key.SortOrder != SortOrder.None || !MapsBySource.TryGetValue (source.Name + "." + key.FieldName, out var sourceMaps))
					break;

				// One source field can map to several fields on the preserver, each of which is
				// added as a key.
				sourceItemOrder.AddRange (sourceMaps
					.Where (item => item.TopEndNode == preserver.Name)
					.Select (map => new SortKey (map.End.GetLastNode ('.'), SortOrder.None)));
			}

			return sourceItemOrder.ToArray ();
		}
	}
}
