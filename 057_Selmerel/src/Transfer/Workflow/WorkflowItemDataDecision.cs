/*
 * Defines a workflow decision item and the processor that evaluates it. At design time the item
 * checks ExpressionText as a Boolean expression and, on full verification, requires at least one
 * following item; it also exposes its expression through a JSON schema and GetState/SetState for
 * tool access. At run time CreateTaskProcessor builds a DecisionProcessor, whose OnInitialize
 * binds the expression to the document's runtime decision interpreter. Nothing happens when the
 * task starts; the branch result is produced only when GetValue is called with a document
 * instance, which copies that instance's interpreter context, runs the expression and records the
 * final status.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Transfer.Dataflow;
using Selmerel.RulesEngine;
using System.ComponentModel;
using Newtonsoft.Json;
using NJsonSchema;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("Decision")]
public class WorkflowItemDataDecision : WorkflowItemDataBase, IHasExpression, ISupportMcpTool
{
    public WorkflowItemDataDecision()
    {
        // Clearing OutboundType matches CreateOutput returning null: the decision yields no output
        // object.
        OutboundType = null;
    }

    public string ExpressionText { get; set; }

    /// <summary>
    /// Wraps the single expression with a setter so callers that rewrite expressions can write the
    /// result back into ExpressionText; a new list is built on every access.
    /// </summary>
    public IEnumerable<ExpressionWithSetter> Expressions => new List<ExpressionWithSetter>
    {
        new(ExpressionText, value => ExpressionText = value),
    };

    public override object CreateOutput(ITaskMonitoringInfo info)
    {
        return null;
    }

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new DecisionProcessor(context, this);
    }

    /// <summary>
    /// Only a DesignerContext carries a document with a decision interpreter; any other context, or
    /// null, gives null.
    /// </summary>
    public override NetInterpreter CreateInterpreter(IFlowContext context)
    {
      var designerContext = context as DesignerContext;

      return designerContext?.Document.WorkflowDecisionInterpreter;
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        // The expression must type-check as Boolean against the design-time decision interpreter,
        // since GetValue later treats its result as a bool.
        VerifyExpression(name, verifier, ExpressionText, DataType.Boolean, verifier.DocumentContext.WorkflowDecisionInterpreter);

            // The following-items check runs only on full verification, for either a workflow or a
            // dataflow verifier; a decision with no successors gets one message, and other
            // verifier types skip the check.
            if (verifier is WorkflowDocumentVerifier workflowDocumentVerifier && workflowDocumentVerifier.IsFullVerify)
            {
                var followingItems = workflowDocumentVerifier.GetFollowingItems(name);
                if (followingItems.Length == 0)
                {
                    verifier.AddMessage(name, Localizable.Messages.DecisionMustBeFollowedByAtLeastOneItem.Text);
                }
            }
            else if (verifier is RtDataflowVerifier dataflowVerifier && dataflowVerifier.IsFullVerify)
            {
                var followingItems = dataflowVerifier.GetFollowingItems(name);
                if (followingItems.Length == 0)
                {
                    verifier.AddMessage(name, Localizable.Messages.DecisionMustBeFollowedByAtLeastOneItem.Text);
                }
            }
        }

        /// <summary>
        /// Gets the JSON schema for the action.
        /// </summary>
        /// <returns><see cref="DecisionActionState"/> schema.</returns>
        public virtual string GetSchemaForAction()
        {
            var jsonSchema = JsonSchema.FromType<DecisionActionState>();
            return jsonSchema.ToJson();
        }

        /// <summary>
        /// Gets the current state of the action.
        /// </summary>
        /// <returns>Current state of the action.</returns>
        public virtual object GetState()
        {
            return new DecisionActionState
            {
                ExpressionText = ExpressionText
            };
        }

        /// <summary>
        /// Sets the specified state to the action.
        /// </summary>
        /// <param name="state">JSON string representing the state.</param>
        /// <returns>The state that was applied to the action.</returns>
        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // MissingMemberHandling.Error makes any JSON property other than ExpressionText
                // throw, for example {"Expr":"x"}, and the catch turns that into a Schema failure.
                var settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                DecisionActionState stateRecord;
                // Blank input and the JSON literal null both leave stateRecord null and end in a
                // ValidationError failure without touching the item.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    stateRecord = JsonConvert.DeserializeObject<DecisionActionState>(state, settings);
                }
                else
                {
                    stateRecord = null;
                }

                if (stateRecord == null)
                {
                    return McpSetStateResponse.CreateFailure(
                        new { Error = "ValidationError", Message = "SetState failed: The provided state is null or invalid." },
                        McpStateErrorType.Schema);
                }

                var previousState = GetState();
                // A JSON null ExpressionText becomes an empty string, so {"ExpressionText":null}
                // clears the expression instead of failing.
                ExpressionText = stateRecord.ExpressionText ?? string.Empty;

                return McpSetStateResponse.CreateSuccess(null);
            }
            catch (Exception ex)
            {
                return McpSetStateResponse.CreateFailure(
                    new { Error = "SetStateError", Message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}", Details = ex.ToString() },
                    McpStateErrorType.Schema);
            }
        }
    }

    /// <summary>
    /// Runtime counterpart of the decision item: the constructor only creates the expression,
    /// OnInitialize binds it, and GetValue evaluates it on demand.
    /// </summary>
    internal class DecisionProcessor : TaskProcessorBase
    {
        public DecisionProcessor(WorkflowRuntimeContext context, WorkflowItemDataDecision decision)
            : base(context, decision.Name)
        {
            Decision = decision;
            // The expression is built from the text as it stands when the processor is created;
            // only the name, that text and the context are passed in.
            Expression = new ExpressionTransformation(decision.Name, decision.ExpressionText, Context);
            // Starts as Queued; it moves to Completed or TerminatedDueToError only inside
            // GetValue.
            TaskMonitoringInfo.Status = JobStatus.Queued;
        }

        protected WorkflowItemDataDecision Decision { get; set; }
        
        internal ExpressionTransformation Expression { get; }

        public bool IsComplete { get; set; }

        public bool ExpressionValue { get; set; }

        /// <summary>
        /// Nothing runs on start: the decision is evaluated when the work item asks for it through GetValue.
        /// </summary>
        protected override void StartTask()
        {
        }

        protected override void OnInitialize()
        {
            // A LangException from setting the context or initializing the expression is reported
            // through RaiseUnhandledException instead of being thrown; other exception types
            // propagate to the caller.
            try
            {
                //must be called before Expression.Initialize()
                var workflowDecisionRunTimeInterpreter = Context.DocumentContext.WorkflowDecisionRunTimeInterpreter;
                Context.SetContext(workflowDecisionRunTimeInterpreter, true);

                Expression.Initialize(workflowDecisionRunTimeInterpreter);
            }
            catch (LangException ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        public bool GetValue(DocumentInstance instance)
        {
            try
            {
                // Each call uses a fresh RuntimeInterpreter that receives a copy of the instance
                // interpreter's entries before the processor context is applied to it.
                var interpreter = new RuntimeInterpreter();

                AddToInterpreter(instance.Interpreter, interpreter);

                Context.SetContext(interpreter);

                // IsComplete is set before the expression runs, so it is true even when the
                // evaluation then throws.
                IsComplete = true;

                // Result mapping: null gives false; a string goes through bool.Parse, so "True" or
                // " false " work but "yes" throws FormatException; any other value is cast to bool
                // and throws InvalidCastException if it is not one.
                var value = Expression.Run(interpreter);
                if (value is null)
                {
                    ExpressionValue = false;
                }
                else if (value is string stringValue)
                {
                    ExpressionValue = bool.Parse(stringValue);
                }
                else
                {
                    ExpressionValue = (bool)value;
                }

                // End runtime monitoring for decision branch
                TaskMonitoringInfo.StartTime = DateTime.UtcNow;
                TaskMonitoringInfo.Status = JobStatus.Completed;

                return ExpressionValue;
            }
            catch (Exception ex)
            {
                // Any failure, including the parse and cast errors above, marks the task
                // TerminatedDueToError with the exception details and is rethrown wrapped in a
                // TransferException.
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;

                throw new TransferException(ex);
            }
        }

        /// <summary>
        /// Copies the entries one by one into the target; the source collection itself is not
        /// changed.
        /// </summary>
        private static void AddToInterpreter(IRuntimeInterpreter sourceInterpreter, RuntimeInterpreter targetInterpreter)
        {
            foreach (NetContextEntry entry in sourceInterpreter.Context)
            {
                targetInterpreter.Context.Add(entry);
            }
        }
    }

    /// <summary>
    /// State shape exchanged by GetState, SetState and the generated schema; ExpressionText is its
    /// only property, which is why SetState rejects any other member.
    /// </summary>
    public class DecisionActionState
    {
        public string ExpressionText { get; set; }
    }
