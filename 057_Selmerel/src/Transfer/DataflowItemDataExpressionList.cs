/*
 * Defines an expression step in which each layout field carries a name, a data type and an
 * expression; ExpressionListProcessor evaluates these at run time. The step also exposes its
 * configuration as JSON. GetSchemaForAction describes the ExpressionActionState shape, GetState
 * exports every layout field into that shape, and SetState applies such a document back onto the
 * layout, creating or updating fields by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;
using Selmerel.Transfer.Actions;

namespace Selmerel.Transfer
{
    [FlowTemplateName("Expression")]
    [PreviousType(typeof(DataflowItemDataExpressionMap), typeof(ExpressionConverter), false)]
    public class DataflowItemDataExpressionList : DataflowItemDataExpressionListBaseSingle,
                                                  IElementLevelPassthruSingleTransformation, IDeterminesProcessorType,
                                                  ISupportMcpTool
    {
        internal const string OutputPrefix = "$Out_";

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;
        public override bool ISupportUniqueHeaders => false;

        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.Input,
            FieldPropertyTypes.Output,
            FieldPropertyTypes.Variable,
            FieldPropertyTypes.Expression
        };


        [System.Xml.Serialization.XmlIgnore]
        public bool IsSingleProcessor => Layout.HasReadableElements();

        public override Selmerel.Core.IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new ExpressionListProcessor(context, this);
        }

        public virtual string GetSchemaForAction()
        {
            var schema = NJsonSchema.JsonSchema.FromType<ExpressionActionState>();
            return schema.ToJson();
        }

        public virtual object GetState()
        {
            // All layout fields are exported, and UseExpressionGenerator is always set to true.
            var outputFields = Layout.Fields
                .OfType<BaseField>();

            var state = new ExpressionActionState()
            {
                UseExpressionGenerator = true,
                Fields = outputFields.Select(field => new BaseFieldState()
                {
                    Name = field.Name,
                    DataType = field.DataType,
                    Description = field.Description,
                    ExpressionText = field.Expression
                }).ToList()
            };

            return state;
        }

        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON members raise a deserialization error, which the catch below turns
                // into a Schema failure.
                var settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                ExpressionActionState s = null;
                // Null or whitespace input leaves s null and is reported as a Properties failure,
                // as is a document without Fields.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    s = JsonConvert.DeserializeObject<ExpressionActionState>(state, settings);
                }

                if (s == null || s.Fields == null)
                {
                    return McpSetStateResponse.CreateFailure(new { Code = "ValidationError", Message = "SetState failed: The provided state does not follow the required schema.", Details = "State object is null or Fields is null" }, McpStateErrorType.Properties);
                }

                // A lazy query over Layout.Fields, so fields added in this loop are found by later
                // lookups. If a name is repeated in the state, the same field is updated twice and
                // the last entry wins.
                var outputFields = Layout.Fields.OfType<BaseField>();

                var errors = new List<string>();

                // Create/update output fields
                foreach (var field in s.Fields)
                {
                    // Invalid names are recorded and skipped, while the valid fields are still
                    // applied.
                    if (!Selmerel.Core.Common.IsValidName(field.Name))
                    {
                        errors.Add(string.Format(Localizable.Messages.ConditionNameP0IsInvalid_AConditionNameMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, field.Name));
                        continue;
                    }

                    var existingField = outputFields.FirstOrDefault(f => f.Name == field.Name);

                    // Unknown names create a new field. Existing fields that are missing from the
                    // state are left unchanged, so SetState never removes a field.
                    if (existingField == null)
                    {
                        existingField = Layout.CreateField();
                        existingField.Name = field.Name;
                        Layout.Fields.Add(existingField);
                    }

                    existingField.DataType = field.DataType;

                    if (existingField is BaseField baseField)
                    {
                        baseField.Expression = field.ExpressionText;
                    }
                }

                // Changes for the valid fields are already on the layout when the validation
                // errors are returned.
                if (errors.Any())
                {
                    return McpSetStateResponse.CreateFailure(new { Code = "ValidationError", Message = "SetState failed: Validation failed for fields.", Errors = errors }, McpStateErrorType.Properties);
                }

                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception ex)
            {
                // Any exception, including a deserialization error, is reported as a Schema
                // failure carrying the exception text.
                return McpSetStateResponse.CreateFailure(new { Code = "DeserializationError", Message = "SetState failed: The provided state does not follow the required schema. " + ex.Message, Details = ex.ToString() }, McpStateErrorType.Schema);
            }
        }

    }
}
