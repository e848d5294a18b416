/*
 * Configures a Distinct step that keeps one record per combination of key field values, and
 * optionally sends repeats to a second port. When AddDuplicatePort is on, BuildMetasIfNecessary
 * builds Input, Output_Distinct and Output_Duplicate metas from the same Layout.Meta and caches
 * them until a rename or ActionModified clears them. Otherwise the base metas are used.
 * GetKeyFieldIndexes and GetComparers turn KeyFieldNames into layout indexes and one comparer for
 * the processor from CreateProcessor. GetState and SetState copy the settings to and from a
 * DistinctActionState, and SetState checks each key name against the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Defines a Distinct action that removes any duplicates from given list of fields.
    /// </summary>
    [FlowTemplateName("Distinct")]
    public class DataflowItemDataDistinct : DataflowItemDataRecordTransformation, ICanControlSortOptimization, INeedsInplaceSorting, IRequiresOrderedInput, ISupportsScope, IProvidesScopeInboundPath, IElementLevelPassthruSetTransformation, IOutputsOrderedRecords, ISupportMcpTool
    {
        /// <summary>
        /// These three cached metas are built together and stay null until BuildMetasIfNecessary
        /// runs with AddDuplicatePort on. OnRenamed and ActionModified set them back to null.
        /// </summary>
        private MetaObject _DisplayMeta;
        private MetaObject _InboundMeta;
        private MetaObject _OutboundMeta;

        public DataflowItemDataDistinct()
        {
            Layout = new RecordLayout();
        }


        /// <summary>
        /// The order of this list sets the order of the indexes from GetKeyFieldIndexes and of
        /// OrderElements. The list has no setter, so callers change it in place.
        /// </summary>
        public List<string> KeyFieldNames { get; } = new List<string>();

        public override FieldPropertyTypes[] SupportedFieldProperties =>
     StandardFieldProperties;

        public override bool SupportsTreeLayout => false;

        /// <summary>
        /// Declares that upstream records arrive already sorted on the keys. IsBlocking, InputOrder
        /// and IOutputsOrderedRecords.IsOrdered all read it.
        /// </summary>
        public bool IsInputSorted { get; set; }

        public bool IsCaseSensitive { get; set; }

        public bool AddDuplicatePort { get; set; }

        public override IMetaObject InboundMeta
        {
            get
            {
                BuildMetasIfNecessary();
                // Without a duplicate port the step has a single flat meta, so the base class
                // answers.
                return AddDuplicatePort ? _InboundMeta : base.InboundMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                BuildMetasIfNecessary();
                return AddDuplicatePort ? _OutboundMeta : base.OutboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                BuildMetasIfNecessary();
                return AddDuplicatePort ? _DisplayMeta : base.DisplayMeta;
            }
        }

        public override bool IsBlocking
        {
            // The step is non-blocking only when the input is declared sorted and no in-place sort
            // is asked for. For example, IsInputSorted true and SortInput false gives false, and
            // every other combination gives true.
            get { return SortInput || !IsInputSorted; }
        }


        public bool SortInput { get; set; }

        /// <summary>
        /// Exposes SortInput as a one-element array. The setter reads only value[0], so the array
        /// it gets must hold at least one element.
        /// </summary>
        public bool[] PerformInplaceSort
        {
            get { return new[] { SortInput }; }
            set { SortInput = value[0]; }
        }

        public bool EnableSortOptimization { get; set; }

        public bool IsUsingMirrorLayouts
        {
            get { return AddDuplicatePort; }
        }

        /// <summary>
        /// Emits one SortKey per key field, in list order.
        /// </summary>
        SortKey[] IOutputsOrderedRecords.OrderElements => KeyFieldNames.Select(item => new SortKey(item)).ToArray();
        
        bool IOutputsOrderedRecords.IsOrdered => IsInputSorted || SortInput;

        /// <summary>
        /// With a duplicate port the input fields sit under the referenced "Input" meta, so the
        /// path gains that segment. For example, Name "D1" gives "D1.Input".
        /// </summary>
        public string ScopeInboundPath => AddDuplicatePort
                                              ? Name + ".Input"
                                              : Name;

        public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrOnePerSource;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context) => new DistinctTransformationProcessor(context, this);

        protected override void OnRenamed(string oldName, string newName)
        {
            // The cached metas are built with the old Name, so they are dropped and rebuilt on the
            // next read.
            _DisplayMeta = _InboundMeta = _OutboundMeta = null;
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            if (!AddDuplicatePort)
            {
                return base.GetPathUsage(path);
            }

            // The split layout has one input and two outputs, so path usage is resolved against
            // that shape.
            return GetSingleInputMultiOutputPathUsage(path);
        }

        /// <summary>
        /// Checking only _InboundMeta is enough because all three caches are assigned in the same
        /// call. All three referenced metas are built from the same Layout.Meta, so the input and
        /// both outputs carry the same fields. The outbound meta must keep Output_Distinct at index
        /// 0 and Output_Duplicate at index 1, because the processor picks the port with
        /// GetReferencedAt(0 or 1).
        /// </summary>
        private void BuildMetasIfNecessary()
        {
            if (!AddDuplicatePort || _InboundMeta != null)
            {
                return;
            }

            var fullMeta = new MetaObject(Name);

            var inputMeta = MetaObjectBuilder.Build(Layout.Meta, "Input", true);
            fullMeta.Referenced.Add(inputMeta);

            var distinctMeta = MetaObjectBuilder.Build(Layout.Meta, "Output_Distinct", true);
            fullMeta.Referenced.Add(distinctMeta);

            var duplicateMeta = MetaObjectBuilder.Build(Layout.Meta, "Output_Duplicate", true);
            fullMeta.Referenced.Add(duplicateMeta);

            _InboundMeta = new MetaObject(Name);
            _InboundMeta.Referenced.Add(inputMeta);

            _OutboundMeta = new MetaObject(Name);
            _OutboundMeta.Referenced.Add(distinctMeta);
            _OutboundMeta.Referenced.Add(duplicateMeta);

            // The display meta is the only one that references all three parts.
            _DisplayMeta = fullMeta;
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            // span the key fields in reverse order so that we can remove them without losing track
            for (var i = KeyFieldNames.Count - 1; i >= 0; i--)
            {
                var fieldName = KeyFieldNames[i];

                // A name stays only if ObjectPath.IsValidWithDefault accepts it for the current
                // Layout. Any other name is removed.
                if (ObjectPath.IsValidWithDefault(fieldName, Layout))
                {
                    continue;
                }

                KeyFieldNames.RemoveAt(i);
            }

            // The layout may have changed, so the metas are cleared and rebuilt lazily on the next
            // access.
            _DisplayMeta = _InboundMeta = _OutboundMeta = null;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // An empty key list gets a single message. Otherwise every key name missing from
            // Layout.Fields gets its own message.
            if (KeyFieldNames.Count == 0)
            {
                verifier.AddMessage(
                    name,
                    Localizable.Messages.DistinctTransformationDoesNotHaveAnyKeyFieldsDefined.Text);
            }
            else
            {
                foreach (var field in KeyFieldNames.Where(keyField => !Layout.Fields.Contains(keyField)))
                {
                    verifier.AddMessage(
                        name,
                        string.Format(
                            Localizable.Messages.DistinctKeyFieldP0NotFoundInLayout.Text,
                            field));
                }
            }
        }

        public int[] GetKeyFieldIndexes()
        {
            // Each name maps to its element index in Layout.Meta, in key order. The processor
            // reads key values at these indexes.
            return KeyFieldNames.Select(fieldName => Layout.Meta.GetElementIndex(fieldName)).ToArray();
        }

        public override bool CanAddElement(string objectPath)
        {
            // When the duplicate port is on, new elements may be added only under the inbound
            // path. Otherwise any path is accepted.
            return AddDuplicatePort ? IsInboundPath(objectPath) : true;
        }

        #region IRequiresOrderedInput Members

        public InputOrderType InputOrder
        {
            get
            {
                return IsInputSorted ? InputOrderType.Sorted : InputOrderType.None;
            }
        }

        #endregion

        public KeyComparer[] GetComparers()
        {
            // Returns a single comparer over the key indexes, using the configured case
            // sensitivity and no direction. With a duplicate port, referencedIndex 0 points it at
            // the first referenced part, which is the input; otherwise it is -1. The processor
            // uses element 0 for sorted-input duplicate checks.
            var comparers = new[]
            {
                KeyComparer.Create(
                    GetKeyFieldIndexes(),
                    IsCaseSensitive,
                    isDescending: null,
                    referencedIndex: AddDuplicatePort ? 0 : -1)
            };

            return comparers;
        }

        public virtual string GetSchemaForAction()
        {
            // The JSON schema is generated from the DistinctActionState type.
            var extensionSchema = NJsonSchema.JsonSchema.FromType<DistinctActionState>();
            var baseActionSchema = extensionSchema.ToJson();

            return baseActionSchema;
        }

        public virtual object GetState()
        {
            // KeyFieldNames is copied with ToList, so later edits to the action do not change the
            // returned state.
            var state = new DistinctActionState
            {
                IsInputSorted = IsInputSorted,
                IsCaseSensitive = IsCaseSensitive,
                AddDuplicatePort = AddDuplicatePort,
                SortInput = SortInput,
                EnableSortOptimization = EnableSortOptimization,
                KeyFieldNames = KeyFieldNames.ToList()
            };

            return state;
        }

        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON properties make deserialization throw. The catch below reports that
                // as a schema failure.
                var settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                DistinctActionState distinctState = null;
                // Blank or whitespace input skips deserialization and leaves distinctState null.
                // The JSON literal null also gives null.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    distinctState = JsonConvert.DeserializeObject<DistinctActionState>(state, settings);
                }

                if (distinctState == null)
                {
                    return McpSetStateResponse.CreateFailure(
                            new
                            {
                                Error = "ValidationError",
                                Message = "SetState failed: The provided state does not follow the required schema.",
                                Details = "State object is null or could not be deserialized"
                            },
                        McpStateErrorType.Schema);
                }

                // Add validation for properties
                var validationErrors = new List<string>();

                // These flags are applied before the key names are checked. Only KeyFieldNames is
                // put back when keys are rejected.
                IsInputSorted = distinctState.IsInputSorted;
                IsCaseSensitive = distinctState.IsCaseSensitive;
                AddDuplicatePort = distinctState.AddDuplicatePort;
                SortInput = distinctState.SortInput;
                EnableSortOptimization = distinctState.EnableSortOptimization;

                // Update KeyFieldNames with validation; the previous names are put back if any
                // name is rejected.
                var previousKeyFieldNames = KeyFieldNames.ToList();
                KeyFieldNames.Clear();
                // A null KeyFieldNames in the JSON leaves the list empty, and the call still
                // succeeds.
                if (distinctState.KeyFieldNames != null)
                {
                    foreach (var keyFieldName in distinctState.KeyFieldNames)
                    {
                        // A rejected name records an error and the loop goes on, so all errors
                        // come back together. For example, ["A","A","Z"] with a layout holding
                        // only A adds A once and reports two errors, so the previous names are
                        // restored.
                        if (string.IsNullOrWhiteSpace(keyFieldName))
                        {
                            validationErrors.Add("Key field name cannot be empty");
                            continue;
                        }

                        // Check if the key field exists in the Layout
                        if (!Layout.Fields.Contains(keyFieldName))
                        {
                            validationErrors.Add($"Key field '{keyFieldName}' not found in layout. Please use only field names that exist in the Distinct action Layout.");
                            continue;
                        }

                        // Check for duplicates
                        if (KeyFieldNames.Contains(keyFieldName))
                        {
                            validationErrors.Add($"Duplicate key field name: {keyFieldName}. Each key field must be unique.");
                            continue;
                        }

                        KeyFieldNames.Add(keyFieldName);
                    }
                }

                if (validationErrors.Any())
                {
                    KeyFieldNames.Clear();
                    KeyFieldNames.AddRange(previousKeyFieldNames);
                    return McpSetStateResponse.CreateFailure(
                            new
                            {
                                Error = "ValidationError",
                                Message = $"SetState completed with {validationErrors.Count} validation errors",
                                ValidationErrors = validationErrors.ToArray()
                            },
                        McpStateErrorType.Properties);
                }

                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception ex)
            {
                // Any thrown exception, including JSON errors, becomes a Schema failure that
                // carries the exception message and its full text.
                return McpSetStateResponse.CreateFailure(
                        new
                        {
                            Error = "DeserializationError",
                            Message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}",
                            Details = ex.ToString()
                        },
                        McpStateErrorType.Schema);
            }
        }
    }

    /// <summary>
    /// State object for Distinct action MCP operations
    /// </summary>
    public class DistinctActionState
    {
        /// <summary>
        /// Mirrors the action's settings one-to-one for GetState, SetState and the schema.
        /// </summary>
        public bool IsInputSorted { get; set; }

        public bool IsCaseSensitive { get; set; }

        public bool AddDuplicatePort { get; set; }

        public bool SortInput { get; set; }

        public bool EnableSortOptimization { get; set; }

        /// <summary>
        /// Defaults to an empty list, but an explicit JSON null replaces it with null, and SetState
        /// handles that case.
        /// </summary>
        public List<string> KeyFieldNames { get; set; } = new List<string>();
    }
}
