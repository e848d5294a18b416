/*
 * Defines a flow action that holds a fixed list of named constants. It reads and replaces that
 * list as JSON state, builds a runtime data object from it, and upgrades the older single-value
 * constant action into list form. SetState parses JSON into VariablesActionState and validates
 * every entry. It then either commits the new parameters and calls ResetDataObject, or puts back
 * the previous list. At run time CreateProcessor hands the item to ConstantListProcessor, which
 * replaces the shared runtime parameter object with one of its own. ConstantConverter turns a
 * DataflowItemDataConstantValueMap into a list with one String parameter.
 */
using System.Collections;
using System.Diagnostics;
using Selmerel.Core;
using Newtonsoft.Json;
using NJsonSchema.Generation;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    [DebuggerTypeProxy(typeof(ParameterBaseDebugView))]
    [PreviousType(typeof(DataflowItemDataConstantValueMap), typeof(ConstantConverter))]
    [FlowTemplateName("ConstantValue")]
    public class DataflowItemDataConstantList : DataflowItemDataParameterBase, ISupportMcpTool
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Context;
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // Although ConstantListProcessor derives from ParameterProcessor, its constructor
            // gives it a data object built from this item rather than the shared one.
            return new ConstantListProcessor(context, this);
        }

        #region MCP Server Implementation

        /// <summary>
        /// Gets the JSON schema for GetState() response
        /// </summary>
        public override string GetSchemaForAction()
        {
            // The schema is generated from VariablesActionState on every call, so it describes the
            // same shape GetState returns and SetState parses.
            var schema = NJsonSchema.JsonSchema.FromType<VariablesActionState>();
            return schema.ToJson();
        }

        /// <summary>
        /// Gets the current execution state as a strongly-typed object
        /// </summary>
        public override object GetState()
        {
            var parameters = new List<VariableParameter>();

            // Only single-value parameters are reported; any other parameter kind in the list does
            // not appear in the state.
            foreach (var param in Parameters.OfType<ParameterInfoSingleValue>())
            {
                parameters.Add(new VariableParameter
                {
                    Name = param.Name,
                    Value = param.GetCurrentValue()?.ToString() ?? string.Empty,
                    DataType = param.DataType.ToString()
                });
            }

            return new VariablesActionState
            {
                Parameters = parameters
            };
        }

        /// <summary>
        /// Sets the execution state from a JSON string
        /// </summary>
        public override McpSetStateResponse SetState(string state)
        {
            try
            {
                // With MissingMemberHandling.Error an unknown JSON property throws, and the catch
                // below turns that into a Schema failure instead of ignoring the property.
                var deserializationSettings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };

                VariablesActionState variablesState = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    variablesState = JsonConvert.DeserializeObject<VariablesActionState>(state, deserializationSettings);
                }

                // Blank input, a JSON null, and a missing or empty Parameters array all end here
                // with a Properties failure, before the current parameters are touched.
                if (variablesState == null || variablesState.Parameters == null || variablesState.Parameters.Count == 0)
                    return McpSetStateResponse.CreateFailure(
                        new
                        {
                            ErrorType = "ValidationError",
                            Message = "SetState failed: The provided state does not follow the required schema (at least one parameter is required).",
                            Error = "At least one parameter is required but none were provided"
                        },
                        McpStateErrorType.Properties);

                // The old parameters are cleared before validation and put back if any entry is
                // rejected.
                var previousParameters = Parameters.ToList();
                Parameters.Clear();

                // Errors are collected for every entry instead of stopping at the first, so one
                // response lists all problems.
                var validationErrors = new List<string>();

                foreach (var param in variablesState.Parameters)
                {
                    if (string.IsNullOrWhiteSpace(param.Name))
                    {
                        validationErrors.Add("Parameter name cannot be empty.");
                        continue;
                    }

                    if (!Common.IsValidName(param.Name))
                    {
                        validationErrors.Add(string.Format(Localization.Localizable.Messages.ConditionNameP0IsInvalid_AConditionNameMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, param.Name));
                        continue;
                    }

                    var parameter = new ParameterInfoSingleValue { Name = param.Name };

                    // This Enum.TryParse overload is case-sensitive: "String" parses to
                    // DataType.String, but "string" fails and is reported together with the list
                    // of valid names.
                    if (Enum.TryParse<DataType>(param.DataType, out var dataType))
                    {
                        parameter.DataType = dataType;
                    }
                    else
                    {
                        var validValues = string.Join(", ", Enum.GetNames(typeof(DataType)));
                        validationErrors.Add($"Invalid DataType value: {param.DataType}. Valid options: {validValues}");
                        continue;
                    }

                    parameter.SetCurrentValue(param.Value);
                    Parameters.Add(parameter);
                }

                // Example: two entries where the second has DataType "Foo" add one parameter and
                // one error; the list is then reset to the saved copy, so nothing from this call
                // survives and the message reports 1 validation error.
                if (validationErrors.Any())
                {
                    Parameters.Clear();
                    Parameters.AddRange(previousParameters);

                    return McpSetStateResponse.CreateFailure(
                        new
                        {
                            ErrorType = "ValidationError",
                            Message = $"SetState completed with {validationErrors.Count} validation errors",
                            Errors = validationErrors.ToArray()
                        },
                        McpStateErrorType.Properties);
                }

                // ResetDataObject runs only on this success path; every failure path returns
                // before it.
                ResetDataObject();
                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception ex)
            {
                // Malformed JSON and unknown members are reported as Schema errors, with the
                // exception message appended.
                return McpSetStateResponse.CreateFailure(
                    new
                    {
                        ErrorType = "DeserializationError",
                        Message = "SetState failed: The provided state does not follow the required schema. " + ex.Message,
                        Error = ex.ToString()
                    },
                    McpStateErrorType.Schema);
            }
        }

        #endregion
    }

    /// <summary>
    /// The base ParameterProcessor constructor first points Data at the shared runtime parameter
    /// object, and this constructor then replaces it with the object the item builds.
    /// </summary>
    internal class ConstantListProcessor : ParameterProcessor
    {
        public ConstantListProcessor(DataflowRuntimeContext context, DataflowItemDataConstantList data) : base(context, data)
        {
            this.Data = data.BuildDataObject();
        }

        /// <summary>
        /// Builds a fresh CDataObject from the item's Meta and its GetParameters list, copying each
        /// single-value parameter's current value by name; a parameter whose value is null is not
        /// set at all rather than set to null.
        /// </summary>
        protected override void BuildDataObject(DataflowRuntimeContext context, DataflowItemDataValuesBase itemData)
        {
            var data = new CDataObject(itemData.Meta);

            var parameters = itemData.GetParameters();

            foreach (var param in parameters.Parameters.OfType<ParameterInfoSingleValue>())
            {
                var value = param.GetCurrentValue();

                if (value != null)
                    data.SetValue(param.Name, value);
            }

            Data = data;
        }
    }

    /// <summary>
    /// Convert casts its input to DataflowItemDataConstantValueMap, so it must be given an item of
    /// that type or it throws InvalidCastException.
    /// </summary>
    public class ConstantConverter : IActionConverter
    {
        public bool CanConvert(DataflowItemDataValuesBase data)
        {
            return data is DataflowItemDataConstantList;
        }

        public bool MapsNeedConverting => true;

        public IFlowItemData Convert(IFlowItemData data)
        {
            var constants = new DataflowItemDataConstantList();

            var oldData = (DataflowItemDataConstantValueMap)data;
            constants.Name = oldData.Name;

            // The old item's single value becomes one String parameter named "Value", e.g. an old
            // item C1 with Value "abc" becomes list C1 holding Value = "abc".
            var parameter = new ParameterInfoSingleValue
            {
                Name = "Value",
                DataType = DataType.String
            };

            parameter.SetCurrentValue(oldData.Value);

            constants.Parameters.Add(parameter);

            return constants;
        }

        public IEnumerable<FlowDocumentItemMap> Convert(IFlowItemData newData, IEnumerable<FlowDocumentItemMap> maps)
        {
            // Existing item maps are passed back as they are, with no renaming.
            return maps;
        }
    }
}
