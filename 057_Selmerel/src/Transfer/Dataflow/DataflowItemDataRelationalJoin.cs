/*
 * Configures a relational join step in a dataflow and exposes its settings through a JSON state
 * interface. Verify checks that the two key anchors come from different actions and then verifies
 * the layout. CreateProcessor hands the configured step to a RelationalJoinProcessor at run time,
 * while IsResolveEligible and GetKeyAnchor narrow the base class's key resolution.
 * GetSchemaForAction, GetState and SetState share one JoinActionState shape: GetState fills it
 * from the current settings, and SetState reads it back and replaces the join key list only when
 * every supplied key passes validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using ModelContextProtocol.Server;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName(nameof(Selmerel.Localization.Localizable.Strings.Join))]
    public class DataflowItemDataRelationalJoin : DataflowItemDataJoinBase, IOutputsOrderedRecords, ISupportMcpTool
    {
        /// <summary>
        /// Passed to the processor's constructor, where it selects the inner, left outer, right
        /// outer or full outer release rule.
        /// </summary>
        [Parameterize(11)]
        public RelationalJoinType JoinType { get; set; }

        /// <summary>
        /// Output order is ascending on each join key's left field, in key order: keys (A,X) and
        /// (B,Y) give A ascending, then B ascending.
        /// </summary>
        SortKey[] IOutputsOrderedRecords.OrderElements
        {
            get { return JoinKeys.Select(item => new SortKey(item.LeftKey, SortOrder.Ascending)).ToArray(); }
        }

        /// <summary>
        /// Reported as ordered for every JoinType and sort setting.
        /// </summary>
        bool IOutputsOrderedRecords.IsOrdered
        {
            get { return true; }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Skipped for scoped actions and whenever either anchor is unset; anchors with the
            // same top-level non-default meta name produce a message.
            if (!verifier.Document.IsScopedAction(name) && LeftAnchor != null && RightAnchor != null)
            {
                var leftParent = LeftAnchor.NonDefaultTopMetaName;
                var rightParent = RightAnchor.NonDefaultTopMetaName;

                if (leftParent == rightParent)
                {
                    verifier.AddMessage(
                        name, Localizable.Messages.LeftAndRightJoinKeysMustBeMappedToTwoDifferentActions.Text);
                }
            }

            // The layout is verified with an interpreter built from the verifier's document
            // context, and its errors are recorded under the item's Name rather than the name
            // argument.
            var context = new LayoutVerificationContext(Layout)
            {
                Interpreter = CreateInterpreter(new DesignerContext
                {
                    DocumentContext = verifier.DocumentContext
                })
            };

            Layout.Verify(context, -1, VerificationContextType);

            verifier.AddMessages(Name, context.Errors);
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new RelationalJoinProcessor(context, this);
        }

        protected override bool IsResolveEligible(FlowDocumentItemAction action)
        {
            // An upstream action qualifies when it is a database source, a relational join set to
            // run in the database, or a SQL query source marked as a resolved join.
            return action.ItemData is DataflowItemDataSourceDatabase ||
                   action.ItemData is DataflowItemDataRelationalJoin join && join.JoinInDatabase ||
                   action.ItemData is DataflowItemDataSourceSqlQuery sqlQuery && sqlQuery.IsResolvedJoin;
        }

        protected override ObjectPath GetKeyAnchor(
            IDataflowDocumentContext verifier, VerificationMessageList messages, bool isLeft)
        {
            // Starts from the base anchor; without one there is nothing to narrow, so null is
            // returned.
            var parent = base.GetKeyAnchor(verifier, messages, isLeft);
            if (parent == null) return null;

            // Each layout field is validated against the source metadata, and only the source
            // paths it depends on that belong to the base anchor's top-level action are kept,
            // without repeats; the anchor returned is the common ancestor of those paths.
            var objectPaths = new ObjectPathDictionaryNoValue();
            var paths = Layout.Fields.Cast<BaseField>().Select(item => new ObjectPath(Layout, item.Name));
            foreach (var objectPath in paths)
            {
                objectPath.Validate(verifier.SourceMeta, verifier.SourceMeta.Name, true);
                objectPaths.AddIfNotPresent(verifier.GetDependsOnSetPaths(objectPath)
                    .Where(sourcePath => sourcePath.NonDefaultTopMetaName == parent.NonDefaultTopMetaName));
            }

            return ObjectPath.FindCommonAncestor(objectPaths.Values, true);
        }

        public virtual string GetSchemaForAction()
        {
            // Generated from JoinActionState, the same type GetState returns and SetState reads.
            var schema = JsonSchema.FromType<JoinActionState>();
            return schema.ToJson();
        }

        public virtual object GetState()
        {
            // Keys are copied into new JoinKey objects, so the returned state holds its own list
            // rather than JoinKeys itself.
            var jsonKeys = new List<JoinKey>();
            foreach (var key in JoinKeys)
            {
                jsonKeys.Add(new JoinKey
                {
                    LeftKey = key.LeftKey,
                    RightKey = key.RightKey
                });
            }

            var state = new JoinActionState
            {
                JoinType = JoinType,
                JoinInDatabase = JoinInDatabase,
                CaseSensitive = IsCaseSensitive,
                SortLeftInput = SortLeftInput,
                SortRightInput = SortRightInput,
                JoinKeys = jsonKeys
            };
            return state;
        }

        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON properties raise an exception, which the catch below reports as a
                // DeserializationError with the schema error type.
                var jsonSettings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                JoinActionState joinModel = null;
                // Null, empty or whitespace input, and a JSON literal null, all leave joinModel
                // null and fail as a schema error before anything changes.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    joinModel = JsonConvert.DeserializeObject<JoinActionState>(state, jsonSettings);
                }
                if (joinModel == null)
                {
                    return McpSetStateResponse.CreateFailure(
                        new { ErrorType = "ValidationError", Message = "SetState failed: The provided state does not follow the required schema.", Details = "State object is null or could not be deserialized" },
                        McpStateErrorType.Schema);
                }

                // These settings are assigned before the keys are checked, so they stay applied
                // even when the call later fails on a key.
                JoinType = joinModel.JoinType;
                JoinInDatabase = joinModel.JoinInDatabase;
                IsCaseSensitive = joinModel.CaseSensitive;
                SortLeftInput = joinModel.SortLeftInput;
                SortRightInput = joinModel.SortRightInput;

                // Existing keys are replaced only when every key of this call is valid.
                var errors = new List<string>();
                var validJoinKeysToAdd = new List<JoinMergeKey>();
                // A missing or null key list adds no keys and no errors, so the call succeeds and
                // clears the existing keys.
                if (joinModel.JoinKeys != null)
                {
                    foreach (var newJoinKey in joinModel.JoinKeys)
                    {
                        // Each key gets one message, for the first check it fails. Both names must
                        // be plain top-level Layout field names, and the last check compares them
                        // ordinally and case-sensitively: Id with Id is rejected.
                        if (string.IsNullOrWhiteSpace(newJoinKey.LeftKey) || string.IsNullOrWhiteSpace(newJoinKey.RightKey))
                        {
                            errors.Add($"Join key missing required fields: LeftKey: {newJoinKey.LeftKey}, RightKey: {newJoinKey.RightKey}. Please use only field names (not path) from the Join action Layout and names should be unique.");
                        }
                        else if (!Layout.Fields.Contains(newJoinKey.LeftKey) || !Layout.Fields.Contains(newJoinKey.RightKey))
                        {
                            errors.Add($"Join key fields not found in layout: LeftKey: {newJoinKey.LeftKey}, RightKey: {newJoinKey.RightKey}. Please use only field names (not path) from the Join action Layout and names should be unique.");
                        }
                        else if (string.Equals(newJoinKey.LeftKey, newJoinKey.RightKey))
                        {
                            errors.Add($"Join key fields cannot be the same: LeftKey: {newJoinKey.LeftKey}, RightKey: {newJoinKey.RightKey}. Please use only field names (not path) from the Join action Layout and names should be unique.");
                        }
                        else
                        {
                            var joinMergeKey = new JoinMergeKey
                            {
                                LeftKey = newJoinKey.LeftKey,
                                RightKey = newJoinKey.RightKey
                            };
                            validJoinKeysToAdd.Add(joinMergeKey);
                        }
                    }
                }

                // Any rejected key fails the call and leaves the existing keys in place.
                if (errors.Any())
                {
                    // The payload carries one message per rejected key, and the count in Message
                    // equals the length of ErrorDetails.
                    var payload = new
                    {
                        ErrorType = "ValidationError",
                        Message = $"SetState completed with {errors.Count} validation errors",
                        ErrorDetails = errors.ToArray()
                    };
                    return McpSetStateResponse.CreateFailure(payload, McpStateErrorType.Properties);

                }

                JoinKeys.Clear();
                JoinKeys.AddRange(validJoinKeysToAdd);
                return McpSetStateResponse.CreateSuccess(null);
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
    }
}
