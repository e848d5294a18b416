/*
 * Configures a tree join step, which joins left and right inputs on key paths that may reach into
 * nested layout nodes, and exposes its settings through a JSON state interface. After the base
 * checks pass, Verify adds a pairwise cardinality check between left and right key paths.
 * OnRenamed keeps dotted key paths in step when an action is renamed, and CreateProcessor hands
 * the step to a TreeJoinProcessor. GetState and SetState share the TreeJoinActionState shape.
 * SetState validates each key against the layout, including dotted paths through
 * FieldExistsInLayout, and replaces the key list only when all keys pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Edi;
using Selmerel.Transfer;
using ObjectPath = Selmerel.Core.ObjectPath;
using Localizable = Selmerel.Localization.Localizable;
using FlowTemplateNameAttr = Selmerel.Transfer.FlowTemplateNameAttribute;
using ModelContextProtocol.Server;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName(nameof(Selmerel.Localization.Localizable.Strings.TreeJoin))]
    [DebuggerTypeProxy(typeof(DataFlowItemDataWithLayoutDebugView))]
    public class DataflowItemDataTreeJoin : DataflowItemDataJoinBase, ICanAddMember, ISupportMcpTool
    {
        public override string TransformationType => Localizable.Strings.TreeJoin;
        public override bool SupportsTreeLayout => true;

        /// <summary>
        /// Inputs keep the order of the prior step. Both sort flags always read false and their
        /// setters discard the value, so GetState reports false and SetState cannot turn sorting
        /// on.
        /// </summary>
        public override InputOrderType InputOrder => InputOrderType.MaintainPriorStepSequence;
        public override bool SortLeftInput { get => false; set{} }
        public override bool SortRightInput { get => false; set{} }

        /// <summary>
        /// MaxResultNodeCount, MaxChildCount and IsResolved round-trip through GetState and
        /// SetState unchanged, with no range check.
        /// </summary>
        public int MaxResultNodeCount { get; set; }

        public int MaxChildCount { get; set; }

        /// <summary>
        /// Another tree join treats this step as resolve-eligible when IsResolved is true, just as
        /// it does when JoinInDatabase is true.
        /// </summary>
        public bool IsResolved { get; set; }

        /// <summary>
        /// XmlSerializer skips these database fields, so they are not saved with the document;
        /// DbColumns starts empty on each new instance.
        /// </summary>
        [XmlIgnore]
        public readonly Dictionary<string, SqlSelectItem> DbColumns = new Dictionary<string, SqlSelectItem>();

        [XmlIgnore]
        public DatabaseInfo DbInfo;

        [XmlIgnore]
        public SqlExists Exists;

        /// <summary>
        /// Objects may be added under any container path.
        /// </summary>
        public override bool CanAddObject(string containerPath)
        {
            return true;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // The cardinality check runs only when the verifier holds no errors after the base
            // checks.
            if (verifier.Messages.ErrorCount > 0)
                return;

            VerifyKeyCardinality(name, verifier);
        }

        protected override bool IsResolveEligible(FlowDocumentItemAction action)
        {
            // Upstream tree joins qualify when they run in the database or are marked resolved,
            // alongside database sources and SQL query sources marked as resolved joins.
            return action.ItemData is DataflowItemDataSourceDatabase ||
                   action.ItemData is DataflowItemDataTreeJoin {JoinInDatabase: true} ||
                   action.ItemData is DataflowItemDataTreeJoin { IsResolved: true} ||
                   action.ItemData is DataflowItemDataSourceSqlQuery sqlQuery && sqlQuery.IsResolvedJoin;
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            // Only dotted keys whose first node equals the old name are rewritten. Renaming Orders
            // to Sales turns Orders.Id into Sales.Id, while a plain Id or Customers.Id is left
            // alone.
            foreach (var joinKey in JoinKeys)
            {
                if (!string.IsNullOrEmpty(joinKey.LeftKey) && joinKey.LeftKey.Contains(".") && joinKey.LeftKey.GetFirstNode() == oldName)
                {
                    joinKey.LeftKey = joinKey.LeftKey.ReplaceNode(0, newName);
                }

                if (!string.IsNullOrEmpty(joinKey.RightKey) && joinKey.RightKey.Contains(".") && joinKey.RightKey.GetFirstNode() == oldName)
                {
                    joinKey.RightKey = joinKey.RightKey.ReplaceNode(0, newName);
                }
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new TreeJoinProcessor(context, this);
        }

        /// <summary>
        /// Returns a two-element array with both entries null.
        /// </summary>
        public override KeyComparer[] GetComparers()
        {
            return new KeyComparer[2];
        }

        private void VerifyKeyCardinality(string name, FlowDocumentVerifier verifier)
        {
            // Every left key path is checked against every right key path, so two left and three
            // right keys give six checks, with one message per inconsistent pair.
            foreach (var leftKey in LeftKeyPaths)
            {
                foreach (var rightKey in RightKeyPaths)
                {
                    if (!rightKey.IsCardinalityConsistent(leftKey))
                    {
                        verifier.AddMessage(
                            name, string.Format(
                                Localizable.Messages.InconsistentCardinalityBetweenLeftKeyP0AndRightKeyP1.Text,
                                leftKey, rightKey));
                    }
                }
            }
        }

        /// <summary>
        /// Anchors match on the name of the second path node alone; any nodes after it are ignored.
        /// </summary>
        protected override bool MatchesLeftAnchor(ObjectPath sourcePath) =>
            LeftAnchor[1].Name == sourcePath[1].Name;

        protected override bool MatchesRightAnchor(ObjectPath sourcePath) =>
            RightAnchor[1].Name == sourcePath[1].Name;


        public virtual string GetSchemaForAction()
        {
            // Generated from TreeJoinActionState, the shape GetState returns and SetState reads.
            var schema = JsonSchema.FromType<TreeJoinActionState>();
            return schema.ToJson();
        }

        public virtual object GetState()
        {
            var jsonKeys = new List<JoinKey>();
            foreach (var key in JoinKeys)
            {
                // Null key fields come back as empty strings, so the state never carries null
                // keys.
                jsonKeys.Add(new JoinKey
                {
                    LeftKey = key.LeftKey ?? string.Empty,
                    RightKey = key.RightKey ?? string.Empty
                });
            }

            var state = new TreeJoinActionState
            {
                JoinInDatabase = JoinInDatabase,
                IsCaseSensitive = IsCaseSensitive,
                SortLeftInput = SortLeftInput,
                SortRightInput = SortRightInput,
                MaxResultNodeCount = MaxResultNodeCount,
                MaxChildCount = MaxChildCount,
                IsResolved = IsResolved,
                JoinKeys = jsonKeys
            };
            return state;
        }

        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON properties throw, and the catch below reports them as a
                // DeserializationError schema failure.
                var jsonSettings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                TreeJoinActionState joinModel = null;
                // Null, empty, whitespace or literal null input fails as a schema error before
                // anything changes.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    joinModel = JsonConvert.DeserializeObject<TreeJoinActionState>(state, jsonSettings);
                }
                if (joinModel == null)
                {
                    return McpSetStateResponse.CreateFailure(
                        new { ErrorType = "ValidationError", Message = "SetState failed: The provided state does not follow the required schema.", Details = "State object is null or could not be deserialized" },
                        McpStateErrorType.Schema);
                }
                // Keys are checked before the existing keys are replaced; any rejected key fails
                // the call and leaves the existing keys in place.
                var errors = new List<string>();
                // These settings take effect here, before key validation, so a call rejected for
                // its keys still leaves them applied.
                JoinInDatabase = joinModel.JoinInDatabase;
                IsCaseSensitive = joinModel.IsCaseSensitive;
                SortLeftInput = joinModel.SortLeftInput;
                SortRightInput = joinModel.SortRightInput;
                MaxResultNodeCount = joinModel.MaxResultNodeCount;
                MaxChildCount = joinModel.MaxChildCount;
                IsResolved = joinModel.IsResolved;

                var validJoinKeys = new List<JoinMergeKey>();
                // JoinKeys defaults to an empty list, so omitting it clears all keys; an explicit
                // null does the same.
                if (joinModel.JoinKeys != null)
                {
                    foreach (var newJoinKey in joinModel.JoinKeys)
                    {
                        // Each key gets one message, for the first check it fails, so a key whose
                        // two fields are both absent from the layout reports only the left one.
                        // Dotted paths are accepted here, and the final equality test is ordinal
                        // and case-sensitive.
                        if (string.IsNullOrWhiteSpace(newJoinKey.LeftKey) || string.IsNullOrWhiteSpace(newJoinKey.RightKey))
                        {
                            errors.Add($"Join key missing required fields: LeftKey: {newJoinKey.LeftKey}, RightKey: {newJoinKey.RightKey}. Please use only field names (not path) from the TreeJoin action Layout and names should be unique.");
                        }
                        else if (!FieldExistsInLayout(newJoinKey.LeftKey))
                        {
                            errors.Add($"Join key left field not found in layout: {newJoinKey.LeftKey}. Field must exist in the TreeJoin action Layout before it can be used as a join key.");
                        }
                        else if (!FieldExistsInLayout(newJoinKey.RightKey))
                        {
                            errors.Add($"Join key right field not found in layout: {newJoinKey.RightKey}. Field must exist in the TreeJoin action Layout before it can be used as a join key.");
                        }
                        else if (string.Equals(newJoinKey.LeftKey, newJoinKey.RightKey))
                        {
                            errors.Add($"Join key fields cannot be the same: LeftKey: {newJoinKey.LeftKey}, RightKey: {newJoinKey.RightKey}. Please use only field names (not path) from the TreeJoin action Layout and names should be unique.");
                        }
                        else
                        {
                            var joinMergeKey = new JoinMergeKey
                            {
                                LeftKey = newJoinKey.LeftKey,
                                RightKey = newJoinKey.RightKey
                            };
                            validJoinKeys.Add(joinMergeKey);
                        }
                    }
                }

                var successMessage = BuildSuccessMessage(errors.Count);

                if (errors.Any())
                {
                    var payload = new
                    {
                        ErrorType = "ValidationError",
                        Message = $"SetState completed with {errors.Count} validation errors",
                        ErrorDetails = errors.ToArray()
                    };
                    return McpSetStateResponse.CreateFailure(payload, McpStateErrorType.Properties);

                }

                JoinKeys.Clear();
                JoinKeys.AddRange(validJoinKeys);
                // Success carries a message object, whereas the relational join returns success
                // with no payload.
                return McpSetStateResponse.CreateSuccess(new
                {
                    Message = successMessage
                });
            }
            catch (Exception ex)
            {
                // Any exception, including malformed JSON, becomes a schema failure carrying the
                // exception's message and full text.
                return McpSetStateResponse.CreateFailure(
                    new { ErrorType = "DeserializationError", Message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}", Details = ex.ToString() },
                    McpStateErrorType.Schema);
            }
        }

        private bool FieldExistsInLayout(string fieldName)
        {
            // Dotted names are resolved as object paths. The path must be valid in this layout,
            // and its last node must be a field of the layout the path resolves to, so
            // Orders.Total passes only if Total is a field there. Undotted names are looked up
            // among the top-level fields.
            if (fieldName.Contains("."))
            {
                var fieldPath = new ObjectPath(fieldName);
                if (!fieldPath.IsValid(Layout, Layout.Name, true))
                    return false;

                fieldPath.Validate(Layout);
                var targetLayout = (BaseLayout)fieldPath.Meta;
                return targetLayout.Fields.Contains(fieldPath.LastNode.Name);
            }
            else
            {
                return Layout.Fields.Contains(fieldName);
            }
        }

        private string BuildSuccessMessage(int errorCount)
        {
            return errorCount > 0
                ? $"{errorCount} validation error(s) occurred"
                : $"TreeJoin state applied successfully with all join keys validated";
        }

    }

    /// <summary>
    /// Serialized form of the tree join settings used by the schema, GetState and SetState;
    /// JoinKeys starts as an empty list.
    /// </summary>
    public class TreeJoinActionState
    {
        public bool JoinInDatabase { get; set; }
        public bool IsCaseSensitive { get; set; }
        public bool SortLeftInput { get; set; }
        public bool SortRightInput { get; set; }
        public int MaxResultNodeCount { get; set; }
        public int MaxChildCount { get; set; }
        public bool IsResolved { get; set; }
        public List<JoinKey> JoinKeys { get; set; } = [];
    }
}
