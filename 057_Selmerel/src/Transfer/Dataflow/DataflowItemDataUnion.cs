/*
 * Defines a union step that merges several named input streams into one output stream sharing a
 * single record layout. Every input object and the single "Output" object are built from
 * Layout.Meta, so all sides mirror one layout and differ only by name. InputItems holds the input
 * names, and the inbound, outbound and display metas are built lazily from it and from Layout. Any
 * change to names, layout or elements calls ClearMeta so the next read rebuilds them. Verify,
 * GetMapGroups and SetState each check the inputs, and UnionProcessor does the per-record merge at
 * run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// The Union Transformation object is used to 
    /// combine multiple input streams into a single output
    /// </summary>
    [Selmerel.Transfer.FlowTemplateName("Union")]
    public class DataflowItemDataUnion : DataflowItemDataRecordTransformation, IBuildsMapGroups, ISupportsScope, IProvidesScopeInboundPath, IUsesReferencedForPreview, IElementLevelPassthruSetTransformation, ISupportMcpTool
    {
        /// <summary>
        /// Cached metas. Null means the cache is stale, and the matching getter rebuilds it on the
        /// next read.
        /// </summary>
        private MetaObject _DisplayMeta;
        private MetaObject _InboundMeta;
        private MetaObject _OutboundMeta;

        public DataflowItemDataUnion()
        {
            Layout = new RecordLayout();
        }

        public const string SecondInboundPrefix = "Input_2";

        public override bool SupportsTreeLayout => true;

        public override IMetaObject InboundMeta
        {
            get
            {
                if (_InboundMeta is null)
                {
                    _InboundMeta = new MetaObject(Name);

                    // Reading InboundMeta can itself add the two default input names when
                    // InputItems is empty.
                    AddInputs(_InboundMeta);
                }

                return _InboundMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_OutboundMeta is null)
                {
                    _OutboundMeta = new MetaObject(Name);

                    AddReferenced(_OutboundMeta, OutboundPrefix);
                }

                return _OutboundMeta;
            }
        }

        /// <summary>
        /// Order matters: each entry becomes one referenced input object in listed order, and the
        /// first entry feeds ScopeInboundPath.
        /// </summary>
        public List<string> InputItems { get; } = new List<string>();

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta is null)
                {
                    _DisplayMeta = new MetaObject(Name);

                    // Output is added before the inputs, so here it sits at referenced index 0 and
                    // the inputs follow it.
                    AddReferenced(_DisplayMeta, OutboundPrefix);
                    AddInputs(_DisplayMeta);
                }

                return _DisplayMeta;
            }
        }

        public override string Name
        {
            get => base.Name;
            set
            {
                base.Name = value;

                if (Layout != null)
                {
                    Layout.Name = value;
                }
                // The cached metas carry Name, so they are dropped to pick up the new one.
                ClearMeta();
            }
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            ClearMeta();
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Each check adds its own message and verification goes on. A blank name adds one
            // message per blank entry, so two blanks give two identical messages.
            if (InputItems.Count < 2)
            {
                verifier.AddMessage(Name, Localizable.Messages.AUnionTransformationMustContainAMinimumOfTwoInputNodes.Text);
            }

            for (int i = 0; i < InputItems.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(InputItems[i]))
                {
                    verifier.AddMessage(Name, Localizable.Messages.InputNodeNameMustBeProvidedForUnionTransformation.Text);

                }
            }

            var messages = new VerificationMessageList();
            // The cast throws InvalidCastException if the verifier passed in is not a
            // DataflowVerifier.
            GetMapGroups((DataflowVerifier)verifier, messages);
            verifier.AddMessages(Name, messages);
        }

        public bool IsUsingMirrorLayouts => true;

        public string ScopeInboundPath
        {
            get
            {
                // With no inputs the path falls back to Input_1: a union named U1 with an empty
                // list gives "U1.Input_1". Otherwise it is U1, a dot, and the first item run
                // through MakeValidName.
                return $"{Name}." + (InputItems.Count == 0 ? InboundPrefix : InputItems[0].MakeValidName());
            }
        }

        public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerAnchor;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new UnionProcessor(context, this);
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            Layout.Name = newName;
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            return GetMultiInputSingleOutputPathUsage(path, OutboundPrefix);
        }

        public void ClearMeta()
        {
            _DisplayMeta = _InboundMeta = _OutboundMeta = null;
        }

        public override string InboundPrefix => "Input_1";

        public override string OutboundPrefix => "Output";

        private void AddInputs(MetaObject meta)
        {
            // An empty list is seeded with Input_1 and Input_2, so once any meta has been read the
            // two-input check in Verify passes by default.
            if (InputItems.Count == 0)
            {
                InputItems.Add(InboundPrefix);
                InputItems.Add(SecondInboundPrefix);
            }

            foreach (string inputName in InputItems)
            {
                AddReferenced(meta, inputName.MakeValidName());
            }
        }

        public override BaseLayout GetLayout(string objectPath)
        {
            return (BaseLayout)RemoveNode(objectPath, 1).Meta;
        }

        private void AddReferenced(MetaObject meta, string name, int index = 0)
        {
            // Every referenced object is built from the same Layout.Meta, and the name set next is
            // the only thing that tells an input from the output.
            MetaObject referencedMeta = MetaObjectBuilder.Build(Layout.Meta);
            referencedMeta.Name = name;
            meta.Referenced.Add(referencedMeta);
        }

        public MapGroup[] GetMapGroups(IDataflowDocumentContext verifier, VerificationMessageList messages)
        {
            var mapGroups = GetMapGroupsForMultiInputOneOutput(verifier, messages, true, true);

            foreach (var mapGroup in mapGroups)
            {
                // Only the first group without an anchor is reported: the loop stops there, so at
                // most one such message is added, while all groups are still returned.
                if (mapGroup.Anchor is null)
                {
                    messages.Add(Name, Localizable.Messages.AllInputGroupsMustBeMapped.Text);
                    break;
                }
            }

            return mapGroups;
        }

        public bool BuildMapGroups => true;

        public override bool CanAddElement(string objectPath)
        {
            // Elements can be added only away from the output path; inputs and output share one
            // layout either way.
            return IsNotOutboundPath(objectPath);
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            // One node is removed from the path before the base call. The caches are cleared
            // afterwards because every referenced object was built from the layout just changed.
            objectPath = objectPath.RemoveNode();

            IMetaElement element = base.AddElement(objectPath, template, prefix);
            ClearMeta();
            return element;
        }

        public override void RemoveElement(string elementPath)
        {
            elementPath = elementPath.RemoveNode();
            base.RemoveElement(elementPath);
            ClearMeta();
        }

        public override bool CanAddObject(string containerPath)
        {
            // Objects may be added only inside containers with more than two path nodes.
            return containerPath.GetNodeCount() > 2;
        }

        public override void RemoveObject(string objectPath)
        {
            objectPath = objectPath.RemoveNode();
            base.RemoveObject(objectPath);
            ClearMeta();
        }

        public virtual string GetSchemaForAction()
        {
            var schema = NJsonSchema.JsonSchema.FromType<UnionActionState>();
            return schema.ToJson();
        }

        public virtual object GetState()
        {
            // The list is copied, so later edits to InputItems do not change a state already
            // handed out.
            return new UnionActionState()
            {
                InputItems = new List<string>(InputItems)
            };
        }

        public virtual McpSetStateResponse SetState(string? state)
        {
            try
            {
                // Unknown JSON properties make deserialization throw, and the catch below turns
                // that into a Schema failure.
                var serializerSettings = new Newtonsoft.Json.JsonSerializerSettings()
                {
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error
                };

                UnionActionState newState = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    newState = Newtonsoft.Json.JsonConvert.DeserializeObject<UnionActionState>(state, serializerSettings);
                }

                // Null, blank or a literal JSON null all fail here without touching InputItems.
                if (newState == null)
                {
                    return McpSetStateResponse.CreateFailure(
                        new { ErrorType = "ValidationError", Message = "SetState failed: The provided state does not follow the required schema.", Details = "State object is null or could not be deserialized" },
                        McpStateErrorType.Schema
                    );
                }

                // The current names are copied before the list is cleared so they can be put back
                // when any check fails.
                var originalItems = InputItems.ToList();
                InputItems.Clear();

                var validationErrors = new List<string>();

                // A null InputItems in the JSON adds nothing, so it fails the two-input check
                // below.
                if (newState.InputItems != null)
                {
                    foreach (var inputItem in newState.InputItems)
                    {
                        // Bad names are recorded and skipped rather than returned at once, so
                        // every entry is checked and all errors are reported together.
                        if (string.IsNullOrWhiteSpace(inputItem))
                        {
                            validationErrors.Add("Input item name cannot be empty.");
                            continue;
                        }

                        if (!inputItem.IsValidName())
                        {
                            validationErrors.Add($"Input item name '{inputItem}' is invalid. Input item names must begin with a letter and may only contain letters, digits, and underscore characters.");
                            continue;
                        }
                        InputItems.Add(inputItem);
                    }
                }
                // Only names that passed are counted. For example, ["A", "", "B"] keeps A and B,
                // so this check passes, but the blank entry still leaves one error and the change
                // is rolled back.
                if (InputItems.Count < 2)
                {
                    validationErrors.Add("Union transformation must contain a minimum of two input nodes.");
                }

                if (validationErrors.Any())
                {
                    // On any error the previous names are restored, so InputItems never keeps a
                    // partial update.
                    InputItems.Clear();
                    InputItems.AddRange(originalItems);
                    return McpSetStateResponse.CreateFailure(
                        new { ErrorType = "ValidationError", Message = $"SetState completed with {validationErrors.Count} validation errors", Details = validationErrors.ToArray() },
                        McpStateErrorType.Properties
                    );
                }

                // Metas are cleared only on success; a failed call leaves the old names and metas
                // in place.
                ClearMeta();
                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception e)
            {
                return McpSetStateResponse.CreateFailure(new
                {
                    ErrorType = "DeserializationError",
                    Message = "SetState failed: The provided state does not follow the required schema. " + e.Message,
                    Details = e.ToString()
                }, McpStateErrorType.Schema);
            }
        }
    }

/// <summary>
/// State for the Union transformation action
/// </summary>
public class UnionActionState
{
   /// <summary>
   /// Defaults to an empty list, so JSON without InputItems deserializes to a state that fails the
   /// two-input check in SetState.
   /// </summary>
   public List<string> InputItems { get; set; } = new();
}
}
