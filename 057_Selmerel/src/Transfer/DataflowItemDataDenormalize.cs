/*
 * Describes a many-to-one dataflow transformation that folds several input records with the same
 * key values into one output record. It also builds the metadata that the mapper and
 * ManyToOneProcessor work against. The inbound metadata starts with a PivotAndKeys object holding
 * the key fields found in the layout, plus a PivotValue string in pivot-value mode. After it comes
 * one input group per pivot value or per NumberOfGroups, each a copy of the layout without the key
 * fields. The outbound metadata is a single Output copy of the layout, and the display metadata
 * puts Output ahead of the inbound objects. Verify runs the settings checks, then the map-group
 * check, then limits the item to one source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[FlowTemplateName("Denormalize")]
	public class DataflowItemDataDenormalize : DataflowItemDataMultiGroupTransformation, IBuildsMapGroups,
		INeedsInplaceSorting, IRequiresOrderedInput, ISupportsScope, IProvidesScopeInboundPath, IUsesReferencedForPreview,
		IElementLevelPassthruSetTransformation
	{
		/// <summary>
		/// Name of the first inbound object, which holds the key fields and the pivot value;
		/// CanAddElement refuses paths that resolve to it.
		/// </summary>
		private const string STR_PivotAndKeys = "PivotAndKeys";
		private const string InputPrefix = "Input";
		private const string OutputPrefix = "Output";
		private const string PivotValueFieldName = "PivotValue";
		private DenormalizeType _DenormalizeType;
		/// <summary>
		/// Created on the first read of PivotObjectComparer and kept afterwards, so later changes
		/// to the key fields or to case sensitivity do not reach it.
		/// </summary>
		private KeyComparer _PivotObjectComparer;

		[XmlElement("KeyField")]
		public List<string> KeyFieldNames { get; } = new List<string>();
		/// <summary>
		/// Group count used outside pivot-value mode; it is 2 by default, and zero makes
		/// ScopeInboundPath return null.
		/// </summary>
		public int NumberOfGroups = 2;
		public List<string> PivotFieldValues { get; } = new List<string>();

		public override string OutboundPrefix => OutputPrefix;

		/// <summary>
		/// Built once on the first read and held in the inherited field, so later reads return the
		/// same object while that field stays set.
		/// </summary>
		public override IMetaObject InboundMeta
		{
			get
			{
				if (_InboundMeta == null)
				{
					_InboundMeta = new MetaObject(Name);
					AddInboundObjects(_InboundMeta);
				}

				return _InboundMeta;
			}
		}

		public override IMetaObject DisplayMeta
		{
			get
			{
				if (_DisplayMeta is null)
				{
					BuildDisplayMeta();
				}

				return _DisplayMeta;
			}
		}

		public override IMetaObject OutboundMeta
		{
			get
			{
				if (_OutboundMeta == null)
				{
					_OutboundMeta = new MetaObject(Name);
					AddOutbound(_OutboundMeta);
				}

				return _OutboundMeta;
			}
		}

		/// <summary>
		/// Pivot-value mode makes one group per listed value, so three values give three groups
		/// whatever NumberOfGroups holds.
		/// </summary>
		public override int MappingGroupCount => 
			DenormalizeType == DenormalizeType.PivotValueBased 
				? PivotFieldValues.Count
				: NumberOfGroups;

		public DenormalizeType DenormalizeType
		{
			get => _DenormalizeType;
			// Choosing pivot-value mode turns SortInput off, which makes InputOrder report Sorted;
			// other modes leave SortInput as it was.
			set
			{
				_DenormalizeType = value;

				if (value == DenormalizeType.PivotValueBased)
				{
					SortInput = false;
				}

			}
		}

		public bool SortInput { get; set; }

		public bool IsCaseSensitive { get; set; }

		internal KeyComparer PivotObjectComparer => _PivotObjectComparer ??= KeyComparer.Create(GetKeyFieldIndexes(), IsCaseSensitive);

		public bool IsUsingMirrorLayouts => true;

		[XmlIgnore]
		public bool[] PerformInplaceSort
		{
			get { return new bool[] { SortInput }; }
			set { SortInput = value[0]; }
		}

		public string ScopeInboundPath
		{
			get
			{
				if (NumberOfGroups == 0)
				{
					return null;
				}

				// The first numbered group is the scope anchor; for an item named Deno this yields
				// Deno.Input_Group1.
				return Name + ".Input_Group1";
			}
		}

		public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerAnchor;

		public override bool CanAddElement(string objectPath)
		{
			if (!base.CanAddElement(objectPath))
			{
				return false;
			}

			var op = new ObjectPath(objectPath);
			op.Validate(DisplayMeta);

			return op.Meta.Name != STR_PivotAndKeys;
		}

		/// <summary>
		///		List of groups against which one record to be output is generated.
		/// </summary>
		private void AddInboundObjects(MetaObject meta)
		{
			// The key object goes first, at Referenced[0], and GetKeyFieldIndexes relies on that
			// position.
			AddFirstInboundMeta(meta);

			// Build Inbound layout to be used for every input group
			var mergedMeta = MetaObjectBuilder.Build(Layout.Meta);

			// Walks backward so RemoveAt does not shift elements still to be checked; with layout
			// A, B, C and key B, it checks C, then removes B, then checks A.
			for (int i = mergedMeta.Elements.Count - 1; i >= 0; i--)
			{
				if (KeyFieldNames.Contains(mergedMeta.Elements[i].Name))
				{
					mergedMeta.Elements.RemoveAt(i);
				}
			}

			if (DenormalizeType == DenormalizeType.PivotValueBased)
			{
				for (int index = 0; index < PivotFieldValues.Count; index++)
				{
					// Each group is named from its pivot value, as Input_ followed by
					// MakeValidName of that value, instead of by a number.
					var group = new MetaObject(mergedMeta, CreateMetaName(index));
					meta.Referenced.Add(group);
				}
			}
			else
			{
				for (int i = 0; i < NumberOfGroups; i++)
				{
					var group = new MetaObject(mergedMeta, $"{InputPrefix}_Group{i + 1}");
					meta.Referenced.Add(group);
				}
			}
		}

		private string CreateMetaName(int index)
		{
			return InputPrefix + "_" + PivotFieldValues[index].MakeValidName();
		}

		private void AddFirstInboundMeta(MetaObject parent)
		{
			var keyFieldsMeta = new MetaObject(STR_PivotAndKeys);
			foreach (var keyFieldName in KeyFieldNames)
			{
				// Key names missing from the layout are skipped, so the key object can hold fewer
				// elements than KeyFieldNames; VerifyKeyFields reports those names.
				if (Layout.Meta.Elements.Contains(keyFieldName))
				{
					keyFieldsMeta.Elements.Add(new MetaElement(Layout.Meta.Elements[keyFieldName]));
				}
			}

			if (DenormalizeType == DenormalizeType.PivotValueBased)
			{
				// Added after the keys, so it is the last element, which GetKeyFieldIndexes leaves
				// out.
				keyFieldsMeta.AddElement(PivotValueFieldName, DataType.String);
			}

			parent.Referenced.Add(keyFieldsMeta);
		}

		private void BuildDisplayMeta()
		{
			var meta = new MetaObject(Name);
			AddOutbound(meta);
			AddInboundObjects(meta);

			_DisplayMeta = meta;
		}

		private void AddOutbound(MetaObject meta)
		{
			var mergedMeta = MetaObjectBuilder.Build(Layout.Meta);
			meta.Referenced.Add(new MetaObject(mergedMeta, OutputPrefix));
		}

		/// <summary>
		/// Gets an arrays of Ints which corresponds to key field indexes only.
		/// </summary>
		public int[] GetKeyFieldIndexes(int index = 0)
		{
			// Indexes are positions in the PivotAndKeys object: with keys A and B in pivot-value
			// mode it holds A, B, PivotValue, the loop stops at 2 and the result is [0, 1].
			var firstGroup = InboundMeta.Referenced[0];
			var keyIndexes = new List<int>();

			for (int i = 0, loopCount = DenormalizeType == DenormalizeType.PivotValueBased
				// last field in layout will be our pivot field value
				? firstGroup.Elements.Count - 1
				: firstGroup.Elements.Count;
				i < loopCount;
				i++
				)
			{
				keyIndexes.Add(i);
			}

			return keyIndexes.ToArray();
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			VerifyKeyFields(verifier);
			VerifyDuplicateDriverFieldValue(verifier);
			VerifyAllOrNoneDriverFieldValue(verifier);
			VerifyMappingSetCountGreaterThanOne(verifier);

			var errors = new VerificationMessageList();
			// The cast requires the verifier to be a DataflowVerifier; any other type throws
			// InvalidCastException.
			GetMapGroups((DataflowVerifier)verifier, errors);
			verifier.AddMessages(Name, errors);

			var dataflowVerifier = (DataflowVerifier)verifier;
			var dependOnActions = dataflowVerifier.GetDependsOnSetActions(Name);
			// Only the first two sources are named in the message, however many there are.
			if (dependOnActions.Length > 1)
			{
				verifier.AddMessage(Name, string.Format(
					Localizable.Messages.TransformationDependsOnP0AndP1_ItCannotDependOnMoreThanOneSource.Text,
					dependOnActions[0].Name, dependOnActions[1].Name));
			}
		}

		private void VerifyDuplicateDriverFieldValue(FlowDocumentVerifier verifier)
		{
			var message = Localizable.Messages.PivotFieldValueP0AppearsInMultipleMappingGroups.Text;

			var valuesChecked = new List<string>();
			for (int index = 0; index < PivotFieldValues.Count; index++)
			{
				// Null or empty values are skipped; each value is checked against the earlier ones
				// before it is added, so a repeat is reported at its later position.
				if (!PivotFieldValues[index].IsNullOrEmpty())
				{
					if (valuesChecked.Contains(PivotFieldValues[index].Trim()))
					{
						verifier.AddMessage(Name, string.Format(message, PivotFieldValues[index]));
					}
					else
					{
						valuesChecked.Add(PivotFieldValues[index]);
					}
				}
			}
		}

		private void VerifyAllOrNoneDriverFieldValue(FlowDocumentVerifier verifier)
		{
			int numberOfEmptyValues = 0;

			foreach (var fieldValue in PivotFieldValues)
			{
				// Counts values that are null, empty or made only of whitespace.
				if (string.IsNullOrWhiteSpace(fieldValue))
				{
					numberOfEmptyValues++;
				}
			}

			// Fails only on a mix: with three values of which one is blank the message is added,
			// while zero or three blanks pass, as does an empty list.
			if (numberOfEmptyValues != 0 && numberOfEmptyValues != PivotFieldValues.Count)
			{
				var message = Localizable.Messages.SomeMappingGroupsDoNotHaveAPivotFieldValueSpecified_YouMustProvidePivotFieldValueForAllGroupsOrLeaveAllOfThemBlank.Text;

				verifier.AddMessage(Name, message);
			}
		}

		internal void VerifyKeyFields(FlowDocumentVerifier verifier)
		{
			if (KeyFieldNames.Count == 0)
			{
				verifier.AddMessage(Name, Localizable.Messages.ForManytooneMappingSourceKeyFieldsMustBeSpecified.Text);
			}

			for (int i = 0; i < KeyFieldNames.Count; i++)
			{
				var sourceKeyField = KeyFieldNames[i];
				if (string.IsNullOrWhiteSpace(sourceKeyField))
				{
					verifier.AddMessage(Name, string.Format(Localizable.Messages.SourceKeyFieldInMapperIsNullAtIndexP0IsNull.Text, i));
					// A blank name stops the check, so names after it are not tested against the
					// layout.
					return;
				}

				if (!Layout.Meta.Elements.Contains(sourceKeyField))
				{
					verifier.AddMessage(Name, string.Format(Localizable.Messages.KeyFieldP0DoesNotExistInSourceRecord.Text, sourceKeyField));
				}
			}
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new ManyToOneProcessor(context, this);
		}

		public MapGroup[] GetMapGroups(IDataflowDocumentContext verifier, VerificationMessageList messages)
		{
			var mapGroups = GetMapGroupsForMultiInputOneOutput(verifier, messages);
			var group = mapGroups[0];

			// Pivot-value mode also needs PivotValue mapped: two keys give a minimum of three maps
			// in the first group, and two maps otherwise.
			var minMapCount = DenormalizeType == DenormalizeType.PivotValueBased ? 1 + KeyFieldNames.Count : KeyFieldNames.Count;

			if (group.Maps.Count < minMapCount)
			{
				messages.Add(Name, $"{PivotValueFieldName} and key fields must all be mapped.");
			}

			return mapGroups;
		}

		#region BuildMapGroups 
		public bool BuildMapGroups => true;

		/// <summary>
		/// Sorting in place lets input arrive in any order; without it, the item asks for input
		/// that is already sorted.
		/// </summary>
		public InputOrderType InputOrder => SortInput
			? InputOrderType.None
			: InputOrderType.Sorted;

		/// <summary>
		/// Builds a fresh comparer on each call, unlike the cached PivotObjectComparer.
		/// </summary>
		public KeyComparer[] GetComparers()
		{
			return new[] { KeyComparer.Create(GetKeyFieldIndexes(), IsCaseSensitive) };
		}
		#endregion
	}
}
