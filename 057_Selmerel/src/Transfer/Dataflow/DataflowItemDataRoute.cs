using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

using Microsoft.Extensions.Logging;
using NJsonSchema;

using Newtonsoft.Json;

using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Dataflow Route Transformation
/// </summary>
[FlowTemplateName("Route")]
public class DataflowItemDataRoute : DataflowItemDataRecordTransformation, ISupportMcpTool
{
    public DataflowItemDataRoute() => Layout = new RecordLayout();

    /// <summary>
    /// Gets or sets a value indicating whether this route uses the PushdownCreateTempTable optimization.
    /// </summary>
    public bool PushdownCreateTempTable { get; set; }

    /// <summary>
    /// Gets the collection of route conditions, one for each outbound record layout.
    /// </summary>
    public DataflowRouteConditionList Conditions { get; } = new();

    /// <summary>
    /// Gets or sets a value indicating whether to return only the first condition where a match was found (the default),
    /// or to return every matching condition.
    /// </summary>
    [Browsable(false)]
    public bool ReturnOnlyFirstMatchedCondition { get; set; } = true;

    public override bool SupportsTreeLayout => true;

    /// <summary>
    /// Returns the name of the 'virtual' monitor that will be created by the GraphDocument and
    /// bound to the preceding node in the flow.
    /// </summary>
    public override string InboundPrefix => "Input";

    /// <inheritdoc/>
    public override FieldPropertyTypes[] SupportedFieldProperties => StandardFieldProperties;

    /// <summary>
    /// Name of condition when none are matched.  This is the reserved name for a route condition
    /// that will match any record
    /// </summary>
    public const string STR_DefaultConditionName = "Default";

    /// <summary>
    /// The three metas are built lazily and cached; RebuildMeta clears all three so the next read
    /// rebuilds them from the current conditions and layout.
    /// </summary>
    private MetaObject _DisplayMeta;
    private MetaObject _InboundMeta;
    private MetaObject _OutboundMeta;

    /// <summary>
    /// The Display Meta is the Inboundmeta + the _DisplayMeta
    /// </summary>
    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta == null)
            {
                // Referenced metas are added in a fixed order: the input monitor first, then one
                // per named condition, then the default last.
                _DisplayMeta = new MetaObject(Name);
                AddConditionMeta(_DisplayMeta, "Input");
                BuildConditionMetas(_DisplayMeta);
            }

            return _DisplayMeta;
        }
    }

    /// <summary>
    /// This 'InboundMeta' is a special case.  It only contains the input monitor.
    /// </summary>
    public override IMetaObject InboundMeta
    {
        get
        {
            if (_InboundMeta == null)
            {
                _InboundMeta = new MetaObject(Name);
                AddConditionMeta(_InboundMeta, "Input");
            }

            return _InboundMeta;
        }
    }

    /// <summary>
    /// Outbound Metadata
    /// </summary>
    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta == null)
            {
                // Each condition contributes a referenced meta, so the outbound index of a
                // condition matches its position in the referenced list, with the default one past
                // the last condition.
                var meta = new RouterMetaObject { Name = Name };
                BuildConditionMetas(meta);
                _OutboundMeta = meta;
            }

            return _OutboundMeta;
        }
    }

    /// <inheritdoc/>
    public override void ActionModified(DesignerContext context) => RebuildMeta();

    /// <inheritdoc/>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        var dc = verifier.Document.GetDesignerContext(name);
        var dependsOn = ((DataflowVerifier)verifier).GetDependsOnSetActions(name);

        // A router needs exactly one upstream set action; zero or several inputs stop verification
        // here.
        if (dependsOn.Length != 1)
        {
            verifier.AddMessage(name, Localizable.Messages.RouterTransformationMustBeDependentOnNonsingletonSourceSetTransformationOrDestination.Text);
            return;
        }

        if (Conditions.Count == 0)
        {
            verifier.AddMessage(name, Localizable.Messages.RouterDoesNotHaveAnyConditionsDefined.Text);
            return;
        }

        var activeConditions = 0;
        var interpreter = CreateInterpreter(verifier);

        // Only active conditions are verified and counted; inactive ones are skipped, and when
        // none are active that gives a warning, not an error.
        foreach (var condition in Conditions.Where(condition => condition.IsActive))
        {
            condition.Verify(verifier, name, interpreter);
            activeConditions++;
        }

        if (activeConditions == 0)
        {
            verifier.AddMessage(Name, Localizable.Messages.RouterDoesNotHaveAnyActiveConditions.Text, messageType: MessageType.Warning);
        }
    }
    public bool IsUsingMirrorLayouts => true;

    /// <summary>
    /// A transformation containing multiple expressions must override this
    /// property to indicate the expressions it contains.  This allows the definition
    /// of hierarchical expression contexts
    /// </summary>
    public override IEnumerable<ExpressionWithSetter> Expressions => base.Expressions
        .Concat(Conditions.Select((condition, _) => new ExpressionWithSetter(condition.ExpressionText, value =>
            {
                condition.ExpressionText = value;
            })));


    /// <summary>
    /// Gets the number of records that can be output for any valid source record)
    /// </summary>
    public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrOnePerSource;

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        RebuildMeta();

        foreach (var condition in Conditions)
        {
            // Condition expressions can name paths under this action, so they are rewritten to the
            // new name after the metas are dropped.
            condition.ExpressionText =
                RenameExpressionPaths(condition.ExpressionText, oldName, newName);
        }
    }

    public void RebuildMeta() => _DisplayMeta = _InboundMeta = _OutboundMeta = null;

    /// <inheritdoc/>
    public override MetaUsage GetPathUsage(ObjectPath path) => GetSingleInputMultiOutputPathUsage(path);

    /// <summary>
    /// Conditions whose description turns into a blank name get no output meta, which shifts the
    /// position of every later condition's meta.
    /// </summary>
    private void BuildConditionMetas(MetaObject meta)
    {
        foreach (var name in Conditions
                    .Select(condition => Common.MakeValidName(condition.Description))
                    .Where(name => !string.IsNullOrWhiteSpace(name)))
        {
            AddConditionMeta(meta, name);
        }

        // The default meta is always appended last, so the outbound list holds at least one entry
        // even when there are no conditions.
        AddConditionMeta(meta, STR_DefaultConditionName);
    }

    private void AddConditionMeta(MetaObject addTo, string name)
    {
        // Every output shares the same element layout as the input, built again for each
        // condition.
        var meta = MetaObjectBuilder.Build(Layout.Meta, null, true);
        meta.Name = name;
        addTo.Referenced.Add(meta);
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context) => new RouterProcessor(context, this);

    public override bool CanAddElement(string objectPath)
    {
        return IsInboundPath(objectPath);
    }

    public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
    {
        // The path is trimmed by one node before delegating, because paths here carry an extra
        // input or condition node in front of the layout path.
        var newElement = base.AddElement(objectPath.RemoveNode(), template, prefix);
        RebuildMeta();
        return newElement;
    }

    public override void RemoveElement(string elementPath)
    {
        base.RemoveElement(elementPath.RemoveNode());
        RebuildMeta();
    }

    public override void RemoveObject(string objectPath)
    {
        base.RemoveObject(objectPath.RemoveNode());
        RebuildMeta();
    }

    /// <inheritdoc/>
    public override BaseLayout GetLayout(string objectPath) => GetLayoutWithExtraIONodes(objectPath);

    public override bool CanAddObject(string containerPath)
    {
        // Objects can only be added below the input node, at a depth of more than two nodes.
        return containerPath.GetNodeCount() > 2
               && IsInboundPath(containerPath);
    }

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
    /// <item><b>Unique types</b> (used by only one action): Define directly in <c>DataflowItemDataSchema.cs</c></item>
    /// <item><b>Reusable types</b> (element-level config like validation rules): Move to a target-specific action (e.g. Database Destination)</item>
    /// </list>
    /// <para>Examples of the established standard pattern:</para>
    /// <list type="bullet">
    /// <item><c>DataQualityRulesActionState</c> - unique, defined in DataflowItemDataSchema</item>
    /// <item><c>RouteActionState</c> - unique, defined in DataflowItemDataSchema</item>
    /// <item><c>DatabaseDestinationActionState</c> - contains reusable <c>ValidationRuleState</c>, defined in DatabaseDestination.cs</item>
    /// </list>
    /// </remarks>
    public virtual string GetSchemaForAction() => NJsonSchema.JsonSchema.FromType<RouteActionState>().ToJson();

    /// <summary>
    /// Gets state of the transformation action
    /// </summary>
    /// <returns>Returns the state of the action</returns>
    public virtual object GetState()
    {
        var routeConditions = new List<RouteCondition>();
        foreach (var item in this.Conditions)
        {
            routeConditions.Add(new RouteCondition
            {
                Description = item.Description,
                ExpressionText = item.ExpressionText,
                IsActive = item.IsActive,
                IsDefault = item.IsDefault
            });
        }

        return new RouteActionState
        {
            Conditions = routeConditions,
            ReturnOnlyFirstMatchedCondition = this.ReturnOnlyFirstMatchedCondition
        };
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
            // Unknown JSON members raise an error, which the catch turns into a schema failure.
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Error
            };

            // A blank or whitespace-only string is never deserialized and falls through to the
            // failure below as a null state.
            RouteActionState IncomingState = null;
            if (!string.IsNullOrWhiteSpace(state))
            {
                IncomingState = JsonConvert.DeserializeObject<RouteActionState>(state, settings);
            }

            if (IncomingState == null || IncomingState.Conditions == null || IncomingState.Conditions.Count == 0)
            {
                return McpSetStateResponse.CreateFailure(new
                {
                    ErrorType = "ValidationError",
                    Message = "SetState failed: The provided state does not follow the required schema (at least one condition is required)."
                }, McpStateErrorType.Properties);
            }

            // The current conditions are captured before the list is cleared.
            var previousConditions = Conditions.ToList();

            // The existing conditions are cleared before the incoming ones are checked, and are put
            // back if any entry is rejected.
            Conditions.Clear();

            List<string> errors = new List<string>();
            
            foreach (var incomingCondition in IncomingState.Conditions)
            {
                // A condition with a bad name is skipped and recorded; the loop goes on so that
                // every error is reported in one response.
                if (string.IsNullOrWhiteSpace(incomingCondition.Description))
                {
                    errors.Add("Condition description cannot be empty.");
                    continue;
                }

                if (!Common.IsValidName(incomingCondition.Description, false))
                {
                    errors.Add(string.Format(Localizable.Messages.ConditionNameP0IsInvalid_AConditionNameMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, incomingCondition.Description));
                    continue;
                }
                
                var newCondition = new DataflowRouteCondition
                {
                    Description = incomingCondition.Description,
                    ExpressionText = incomingCondition.ExpressionText,
                    IsActive = incomingCondition.IsActive,
                    IsDefault = incomingCondition.IsDefault
                };
                Conditions.Add(newCondition);
            }

            if (errors.Any())
            {
                Conditions.Clear();
                Conditions.AddRange(previousConditions);

                var message = "SetState failed: Validation error.";

                return McpSetStateResponse.CreateFailure(
                    new { ErrorType = "SetStateError", Message = message, Details = errors },
                    McpStateErrorType.Properties);
            }

            // The match mode is applied only when every condition was accepted.
            ReturnOnlyFirstMatchedCondition = IncomingState.ReturnOnlyFirstMatchedCondition;

            return McpSetStateResponse.CreateSuccess(new { Message = "State updated successfully" });
        }
        catch (Exception ex)
        {
            return McpSetStateResponse.CreateFailure(new
            {
                ErrorType = "SetStateError",
                Message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}",
                Details = ex.ToString()
            }, McpStateErrorType.Schema);
        }
    }
}

public class RouterMetaObject : MetaObject
{
    public RouterMetaObject() : base()
    {
    }

    /// <summary>
    /// Each referenced output can carry a different number of records than its parent.
    /// </summary>
    public override bool IsReferencedCardinalityDifferent => true;
}
