/*
 * Configures a Filter step whose boolean condition decides which records pass on. The condition
 * text is reachable through Expression for parameterization and through Expressions for editors
 * that rewrite it. Verify type-checks it as Boolean. CreateProcessor builds a FilterProcessor that
 * evaluates it per record. GetState and SetState copy Expression and DoNotProcessRecordsWithErrors
 * to and from a FilterActionState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using NJsonSchema;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Defines a Filter action that filters records from data pipeline based on a filter criteria
    /// </summary>
    [FlowTemplateName("Filter")]
    public class DataflowItemDataFilter : DataflowItemDataSingleConditionBase, ISupportDoNotProcessRecordsWithErrors, ISupportsScope, IPreservesRecordOrder, ISupportMcpTool
    {
        public override bool SupportsTreeLayout => true;

        /// <summary>
        /// Verify checks the condition against this type.
        /// </summary>
        protected override DataType DataType => DataType.Boolean;

        public override FieldPropertyTypes[] SupportedFieldProperties =>
            DataflowItemDataRecordTransformation.StandardFieldProperties;

        /// <summary>
        /// The condition is appended to the base expressions, and its setter writes edited text
        /// back into Condition.
        /// </summary>
        public override IEnumerable<ExpressionWithSetter> Expressions =>
            base.Expressions.Concat(new[]
            {
                new ExpressionWithSetter(Condition.ExpressionText, text => Condition.ExpressionText = text),
            });

		public bool DoNotProcessRecordsWithErrors { get; set; }

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);
			// The condition must type-check as Boolean.
			VerifyExpression(name, verifier, Condition.ExpressionText, DataType);
		}

		public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrOnePerSource;

		public override IProcessor CreateProcessor(DataflowRuntimeContext context) => new FilterProcessor(context, this);

		[ParameterizeAttribute(ParameterizeOption.Global | ParameterizeOption.LookupCatch)]
        public string Expression
        {
            get => Condition.ExpressionText;
            set => Condition.ExpressionText = value;
        }

        protected override NetInterpreter CreateInterpreter()
        {
            var interpreter = base.CreateInterpreter();
            // A new options object is assigned here, and the only option set explicitly is
            // AllowChildrenInPaths = false.
            interpreter.Options = new InterpreterOptions
            {
                AllowChildrenInPaths = false
            };

            return interpreter;
        }

		public virtual string GetSchemaForAction()
		{
			var extensionSchema = NJsonSchema.JsonSchema.FromType<FilterActionState>();
			var baseActionSchema = extensionSchema.ToJson();

			return baseActionSchema;
		}

		public virtual object GetState()
		{
			var state = new FilterActionState
			{
				Expression = this.Expression,
				DoNotProcessRecordsWithErrors = this.DoNotProcessRecordsWithErrors
			};

			return state;
		}

		public virtual McpSetStateResponse SetState(string state)
		{
			try
			{
				var settings = new JsonSerializerSettings
				{
					MissingMemberHandling = MissingMemberHandling.Error
				};

				FilterActionState filterState = null;
				if (!string.IsNullOrWhiteSpace(state))
				{
					filterState = JsonConvert.DeserializeObject<FilterActionState>(state, settings);
				}

				// An empty or whitespace expression is rejected before anything is assigned, so
				// the action is left unchanged.
				if (filterState == null || string.IsNullOrWhiteSpace(filterState.Expression))
				{
					return McpSetStateResponse.CreateFailure(
						new
						{
							Error = "ValidationError",
							Message = "SetState failed: The provided state does not follow the required schema (Expression is required)."
						},
						McpStateErrorType.Properties);
				}

				// Both values are applied only after validation passes.
				this.Expression = filterState.Expression;
				this.DoNotProcessRecordsWithErrors = filterState.DoNotProcessRecordsWithErrors;

				return McpSetStateResponse.CreateSuccess();
			}
			catch (Exception ex)
			{
				// Deserialization errors, including unknown JSON properties, come back as a Schema
				// failure.
				return McpSetStateResponse.CreateFailure(
					new
					{
						Error = "SetStateError",
						Message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}",
						Details = ex.ToString()
					},
					McpStateErrorType.Schema);
			}
		}
	}
}
