/*
 * Defines the Sort step of a dataflow: it holds an ordered list of sort keys and the options for
 * case, null placement, distinct output and in-memory sorting, checks those keys against the
 * step's layout, and turns them into a KeyComparer for the SortProcessor it creates. When the
 * layout changes, keys whose paths no longer resolve are dropped. The step also exposes its
 * settings as a JSON state object with a matching schema. SetState rebuilds the key list from a
 * comma-separated field string, so GetState and SetState round-trip the same field order.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using NJsonSchema;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("Sort")]
	[DebuggerTypeProxy(typeof(DataflowItemDataSort.DebuggerViewSort))]
	public class DataflowItemDataSort : DataflowItemDataRecordTransformation, IOutputsOrderedRecords, ISupportMcpTool
	{
		public SortKeyList SortKeys { get; } = new SortKeyList();

		public DataflowItemDataSort()
		{
			Layout = new RecordLayout();
		}

		/// <summary>
		/// Only stored here and copied in and out through GetState and SetState.
		/// </summary>
		public bool UseInMemorySort { get; set; }
		public override FieldPropertyTypes[] SupportedFieldProperties => StandardFieldProperties;
		public override bool SupportsTreeLayout => true;
		public bool IsCaseSensitive { get; set; }
		public bool IsNullHighest { get; set; }
		public bool DistinctValuesOnly { get; set; }

		/// <summary>
		/// Sorting needs every input record before it can emit the first one, so the step always
		/// reports itself as blocking.
		/// </summary>
		public override bool IsBlocking
		{
			get { return true; }
		}

		public override bool CanAddElement(string objectPath)
		{
			return true;
		}

		public override void ActionModified(DesignerContext context)
		{
			base.ActionModified(context);
			//Remove Sort keys which are not available in the new layout
			for (int i = SortKeys.Count - 1; i >= 0; i--)
			{
				var keyitem = SortKeys[i];
				if (!ObjectPath.IsValidWithDefault(keyitem.FieldName, InboundMeta))
				{
					SortKeys.RemoveAt(i);
				}
			}
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);

			if (SortKeys.Count == 0)
				verifier.AddMessage(name, Localizable.Messages.SortTransformationDoesNotHaveAnyKeyFieldsDefined.Text);
			else
			{
				// Single-node names are looked up directly in the top-level elements; any dotted
				// name must resolve through OutboundMeta, must not pass through a collection child
				// and must end on an element, each failure adding its own message.
				foreach (SortKey item in SortKeys)
				{
					if (item.FieldName.GetNodeCount('.') == 1)
					{
						if (!OutboundMeta.Elements.Contains(item.FieldName))
							verifier.AddMessage(name, string.Format(Localizable.Messages.SortKeyFieldP0NotFoundInLayout.Text, item.FieldName));
					}
					else
					{
						var p = new ObjectPath(item.FieldName);
						if (!p.IsValid(OutboundMeta, Name))
						{
							verifier.AddMessage(name, string.Format(Localizable.Messages.InvalidSortKeyPathP0.Text, item.FieldName));
						}
						else
						{
							if (p.HasChild)
							{
								verifier.AddMessage(name, string.Format(Localizable.Messages.SortKeyP0CannotContainACollectionElement.Text, item.FieldName));
							}
							else if (!p.IsElement)
							{
								verifier.AddMessage(name, string.Format(Localizable.Messages.SortKeyP0DoesNotReferToAnElement.Text, item.FieldName));
							}
						}
					}
				}
				// Duplicates are found with the case-sensitive comparer, so "Id" and "id" count as
				// two different keys here.
				if (SortKeys.Select(item => item.FieldName).Distinct(JaldaLinContext.Comparers.CaseSensitiveComparer).Count() != SortKeys.Count)
					verifier.AddMessage(name, Localizable.Messages.SortKeyCannotAppearMoreThanOnce.Text);
			}
		}

		/// <summary>
		/// Returns a new array on each call, so callers cannot change SortKeys through it.
		/// </summary>
		SortKey[] IOutputsOrderedRecords.OrderElements => SortKeys.ToArray();
		bool IOutputsOrderedRecords.IsOrdered => true;

		public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrOnePerSource;

		/// <summary>
		/// Tree layouts get a comparer built from resolved object paths; flat layouts get one built
		/// from field names against OutboundMeta. Case sensitivity, the per-key descending flags
		/// and IsNullHighest are applied in both cases.
		/// </summary>
		public KeyComparer BuildComparer()
		{
			KeyComparer comparer;
			if (OutboundMeta.IsTree())
			{
				comparer = KeyComparer.Create(
							SortKeys.GetPaths(new ObjectPath(OutboundMeta)),
							this.IsCaseSensitive,
							SortKeys.GetDescending()
						);
			}
			else
			{
				comparer = KeyComparer.Create(
							this.OutboundMeta,
							this.SortKeys.GetFieldNames(),
							this.IsCaseSensitive,
							this.SortKeys.GetDescending()
						);
			}

			comparer.IsNullHighest = IsNullHighest;
			return comparer;
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new SortProcessor(context, this);
		}

        public virtual string GetSchemaForAction()
		{
			var schema = JsonSchema.FromType<SortActionState>();
			return schema.ToJson();
		}

        public virtual object GetState()
		{
			// SortFields is the key names joined by commas, for example keys Name and Id give
			// "Name,Id".
			return new SortActionState
			{
				SortFields = string.Join(",", SortKeys.Select(k => k.FieldName)),
				IsCaseSensitive = IsCaseSensitive,
				IsNullHighest = IsNullHighest,
				DistinctValuesOnly = DistinctValuesOnly,
				UseInMemorySort = UseInMemorySort,
			};
		}

		public virtual McpSetStateResponse SetState(string state)
		{
			try
			{
				SortActionState sortState = null;

				// Only deserialize if state is not null to avoid NullReferenceException
				if (!string.IsNullOrWhiteSpace(state))
				{
					sortState = JsonConvert.DeserializeObject<SortActionState>(state);
				}

				// Add validation for required SortFields property
				if (sortState == null || string.IsNullOrWhiteSpace(sortState.SortFields))
				{
					return McpSetStateResponse.CreateFailure(
						new
						{
							Code = "ValidationError",
							Message = "SetState failed: The provided state does not follow the required schema (SortFields is required).",
							Details = "SortFields is required but was null or empty"
						},
						McpStateErrorType.Properties);
				}

				SortKeys.Clear();
				// Empty entries are dropped and each name is trimmed, so "Name, Id,,Code" yields
				// the keys Name, Id and Code in that order.
				var fields = sortState.SortFields.Split(',', StringSplitOptions.RemoveEmptyEntries);
				foreach (var f in fields)
				{
					SortKeys.Add(new SortKey { FieldName = f.Trim() });
				}

				IsCaseSensitive = sortState.IsCaseSensitive;
				IsNullHighest = sortState.IsNullHighest;
				DistinctValuesOnly = sortState.DistinctValuesOnly;
				UseInMemorySort = sortState.UseInMemorySort;

				return McpSetStateResponse.CreateSuccess(new { State = sortState });
			}
			catch (Exception ex)
			{
				return McpSetStateResponse.CreateFailure(
					new
					{
						Code = "DeserializationError",
						Message = "SetState failed: The provided state does not follow the required schema. " + ex.Message,
						Details = ex.ToString()
					},
					McpStateErrorType.Schema);
			}
		}

		/// <summary>
		/// Gives the debugger a flat view of the sort keys and options instead of the raw list
		/// type.
		/// </summary>
		public class DebuggerViewSort : DataFlowItemDataWithLayoutDebugView
		{
			public DebuggerViewSort(DataflowItemDataSort item) : base(item)
			{
				SortKeys = item.SortKeys.Cast<SortKey>().ToArray();
				IsCaseSensitive = item.IsCaseSensitive;
				IsNullHighest = item.IsNullHighest;
				DistinctValuesOnly = item.DistinctValuesOnly;
			}

			public IEnumerable<SortKey> SortKeys { get; }

			public bool IsCaseSensitive { get; }

			public bool IsNullHighest { get; }

			public bool DistinctValuesOnly { get; }
		}
	}
}
