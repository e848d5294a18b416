using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DataQualityRule")]
    public class DataflowItemDataRules : DataflowItemDataExpressionListBase, ISupportMcpTool
    {
        public DataflowItemDataRules() => Layout = new RecordLayout();

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;
        /// <summary>
        /// Collection of rules that will be evaluated and if not true, will produce errors.
        /// </summary>
        public DataQualityRuleList RulesList { get; } = new DataQualityRuleList();

        [Browsable(false)]
        public bool CalculateForWeb { get; set; } = false;

        /// <inheritdoc/>
        public override FieldPropertyTypes[] SupportedFieldProperties => DataflowItemDataRecordTransformation.StandardFieldProperties;

        public override IEnumerable<ExpressionWithSetter> Expressions => base.Expressions
            .Concat(RulesList.Select((rule, _)
                => new ExpressionWithSetter(rule.ExpressionText, value => { rule.ExpressionText = value; })));

        /// <inheritdoc />
        public override bool CanAddElement(string objectPath) => true;

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            foreach (var rule in RulesList)
            {
                // Rename is applied to both the expression and the attached field path.
                rule.ExpressionText = RenameExpressionPaths(rule.ExpressionText, oldName, newName);

                //Both are of DependencyList type and by default they are not case-sensitive.
                //so when in this transformation "TestText" is renamed to "TestText1",
                //RenameExpressionPaths only moves on to replace the Old name with the New name for text only.
                //FieldName could be "TestText", so it remains "TestText". Hence need to rename it here.
                if (!string.IsNullOrEmpty(rule.FieldName) && rule.FieldName.StartsWith(oldName + "."))
                {
                    // Only the leading action name is replaced, keeping everything from the first
                    // dot on. For example, "A.Price" renamed from A to B becomes "B.Price".
                    rule.FieldName = newName + rule.FieldName.Substring(rule.FieldName.IndexOf(".", JaldaLinContext.Comparers.CaseSensitiveStringComparison));
                }
            }
        }

        /// <inheritdoc/>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            var interpreter = CreateInterpreter(verifier);
            RulesList.Verify(verifier, interpreter, this.Name);
            foreach (var rule in RulesList)
            {
                // Every rule's attached field is checked, and failures are recorded as verifier
                // messages instead of being thrown.
                MakeRelativeAndValidate(rule, verifier, interpreter);
            }
        }

        private void MakeRelativeAndValidate(ValidationRule rule, FlowDocumentVerifier verifier, NetInterpreter interpreter)
        {
            try
            {
                rule.ValidateAttachedFieldName(interpreter, this.Name);
            }
            catch (TransferException e)
            {
                verifier.AddMessage(Name, e.Message);
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context) => new RulesProcessor(context, this);

        /// <summary>
        /// Gets schema of the transformation action
        /// </summary>
        /// <returns>Schema of the action for GetState / SetState</returns>
        /// <remarks>
        /// <para><b>Template Pattern:</b> This method is part of the Template Method pattern for MCP tools.</para>
        /// <para>All MCP-enabled actions MUST use the following pattern:</para>
        /// <list type="number">
        /// <item>The action DTO must be defined in <c>DataflowItemDataSchema</c>, grouped under a <c>#region MCP</c> block</item>
        /// <item>Each action class contains a nested class that references the shared <c>DataflowItemDataSchema</c> type</item>
        /// <item>A single implementation of <c>GetSchemaForAction()</c> calls <c>JsonSchema.FromType&lt;T&gt;().ToJson()</c></item>
        /// </list>
        /// <para>DTO Classification:</para>
        /// <list type="bullet">
        /// <item><b>Unique types</b> (used by only one action): Define in <c>DataflowItemDataSchema.cs</c> under the <c>#region MCP</c> block, then alias in the action class</item>
        /// <item><b>Reusable types</b> (element-level config like validation rules): Move to a target-specific action (e.g. Database Destination)</item>
        /// </list>
        /// <para>Examples of the established standard pattern:</para>
        /// <list type="bullet">
        /// <item><c>DataQualityRulesActionState</c> - unique, defined in DataflowItemDataSchema</item>
        /// <item><c>RouteActionState</c> - unique, defined in DataflowItemDataSchema</item>
        /// <item><c>DatabaseDestinationActionState</c> - contains reusable <c>ValidationRuleState</c>, defined in DatabaseDestination.cs</item>
        /// </list>
        /// </remarks>
        public virtual string GetSchemaForAction()
        {
            JsonSchema schema = JsonSchema.FromType<DataQualityRulesActionState>();
            return schema.ToJson();
        }

        /// <summary>
        /// Gets state of the transformation action
        /// </summary>
        /// <returns>Returns the state of the action as a JSON string</returns>
        public virtual object GetState()
        {
            // With no rules, a single blank template rule is returned so that the caller sees the
            // expected shape.
            if (RulesList.Count == 0)
            {
                var emptyState = new DataQualityRulesActionState
                {
                    Rules = new List<DataQualityRulesActionState.ValidationRuleState>
                    {
                        new DataQualityRulesActionState.ValidationRuleState
                        {
                            Description = string.Empty,
                            ExpressionText = string.Empty,
                            ErrorMessage = string.Empty,
                            IsActive = true,
                            IsWarning = false,
                            FieldName = string.Empty
                        }
                    }
                };
                // This state is returned as a JSON string, while the route action returns an
                // object.
                return JsonConvert.SerializeObject(emptyState);
            }
            else
            {
                var state = new DataQualityRulesActionState
                {
                    Rules = RulesList.Select(rule => new DataQualityRulesActionState.ValidationRuleState
                    {
                        Description = rule.Description ?? string.Empty,
                        ExpressionText = rule.ExpressionText ?? string.Empty,
                        ErrorMessage = rule.ErrorMessage ?? string.Empty,
                        IsActive = rule.IsActive,
                        IsWarning = rule.IsWarning,
                        FieldName = rule.FieldName
                    }).ToList()
                };
                return JsonConvert.SerializeObject(state);
            }
        }

        /// <summary>
        /// Sets state of the transformation action
        /// </summary>
        /// <param name="state">The state content that the action is supposed to update itself with.</param>
        /// <returns>Response based on the result of the operation</returns>
        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                var settings = new JsonSerializerSettings
                {
                    // Ignores the property we added for LLM instructions while deserializing
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                // Deserialize the incoming state
                DataQualityRulesActionState incomingState = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    incomingState = JsonConvert.DeserializeObject<DataQualityRulesActionState>(state, settings);
                }

                if (incomingState == null)
                {
                    return McpSetStateResponse.CreateFailure(new
                    {
                        ErrorType = "ValidationError",
                        Message = "SetState failed: Invalid state provided.",
                        Details = "The state could not be deserialized."
                    }, McpStateErrorType.Schema);
                }

                // Reconstruct the DataflowQualityRuleList from the incoming state.
                var newRules = new List<ValidationRule>();

                // A null or empty rule list is accepted and leaves this action with no rules.
                if (incomingState.Rules != null && incomingState.Rules.Count > 0)
                {
                    foreach (var ruleState in incomingState.Rules)
                    {
                        // Validate required ExpressionText.
                        if (string.IsNullOrWhiteSpace(ruleState.ExpressionText))
                        {
                            // The first rule without an expression stops processing and returns
                            // immediately.
                            return McpSetStateResponse.CreateFailure(new
                            {
                                ErrorType = "ValidationError",
                                Message = "SetState failed: Expression is required for each rule.",
                                Details = $"Rule with description '{ruleState.Description}' has no expression text."
                            }, McpStateErrorType.Properties);
                        }

                        var newRule = new ValidationRule
                        {
                                                    Description = ruleState.Description ?? string.Empty,
                        ExpressionText = ruleState.ExpressionText,
                        ErrorMessage = ruleState.ErrorMessage ?? string.Empty,
                        IsActive = ruleState.IsActive,
                        IsWarning = ruleState.IsWarning,
                        FieldName = ruleState.FieldName ?? string.Empty
                        };

                        newRules.Add(newRule);
                    }
                }
                
                RulesList.Clear();
                RulesList.AddRange(newRules);

                return McpSetStateResponse.CreateSuccess(new
                {
                    Message = "State updated successfully",
                    RulesCount = RulesList.Count
                });
            }
            catch (Exception ex)
            {
                return McpSetStateResponse.CreateFailure(new
                {
                    ErrorType = "SetStateError",
                    Message = $"SetState failed: {ex.Message}",
                    Details = ex.ToString()
                }, McpStateErrorType.Schema);
            }
        }
    }
}
