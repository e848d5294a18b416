/*
 * Provides the variable-list flow action. DataflowItemDataParameter only fixes the Context
 * template type, while DataflowItemDataParameterBase holds the behaviour shared with derived
 * actions. The base class sets parameter values by name, lists output parameters, checks them
 * during verification and applies modified values from an ActionParameterInfo. Through its MCP
 * members it also reads or replaces the whole list as JSON state. Value changes made here are
 * followed by ResetDataObject, and at run time CreateProcessor returns a ParameterProcessor
 * working on the shared runtime parameter object.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Newtonsoft.Json;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using NJsonSchema.Generation;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    [DebuggerTypeProxy(typeof(ParameterBaseDebugView))]
    [FlowTemplateName("Parameters")]
    public class DataflowItemDataParameter : DataflowItemDataParameterBase
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Context;
    }

    public class DataflowItemDataParameterBase : DataflowItemDataValuesBase, ISupportMcpTool
    {
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new ParameterProcessor(context, this);
        }

        internal void SetParameterValue(string name, object value)
        {
            // An unknown name is ignored silently and does not reset the data object.
            if (!Parameters.TryGet(name, out var parameter))
                return;

            parameter.SetCurrentValue(value);
            ResetDataObject();
        }

        public override ActionParameterInfo GetParameters()
        {
            var info = new ActionParameterInfo { Name = Name };
            info.Parameters.AddRange(Parameters);
            return info;
        }

        public IEnumerable<ParameterInfoSingleValue> GetOutputParameters()
        {
            // This is a lazy sequence, so Parameters is read when the result is enumerated, not
            // when this method is called.
            return Parameters.OfType<ParameterInfoSingleValue>().Where(value => value.Direction == ParameterDirection.Output);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // The output meta is built from the document once, before the loop, and every output
            // path is checked against it.
            var meta = new OutputParameterMetaBuilder(verifier.Document);
            var builtMeta = meta.BuildMeta();

            foreach (var p in Parameters)
            {
                if (p.Direction == ParameterDirection.Output && p is ParameterInfoSingleValue spv)
                {
                    // Only types IsValueType accepts, plus String, may be outputs; a parameter of
                    // any other type is reported but its path is still checked below.
                    if (!spv.DataType.IsValueType() && spv.DataType != DataType.String)
                    {
                        verifier.AddMessage(name, string.Format(Localization.Localizable.Messages.ParameterP0InActionP1CannotBeDesignatedAsOutputParameter_OnlyNumericBooleanAndStringsCanBeDesignatedAsOutputParameters.Text, p.Name, name));
                    }

                    if (!string.IsNullOrWhiteSpace(spv.ParameterPath))
                    {
                        var path = new ObjectPath(spv.ParameterPath);
                        if (!path.IsValid(builtMeta, builtMeta.Name))
                        {
                            // The message is added only for a DataflowVerifier whose IsPreview is
                            // false; for any other verifier the null-conditional gives null, which
                            // is not equal to false, so nothing is added.
                            if ((verifier as DataflowVerifier)?.IsPreview == false)
                                verifier.AddMessage(name, string.Format(Localization.Localizable.Messages.ParameterPathP1IsNotValidForVariableP0.Text, spv.Name, spv.ParameterPath));
                        }
                    }
                }
            }

        }

        public override void UpdateParameters(ActionParameterInfo parameters)
        {
            foreach (var parameter in parameters.ModifiedParameters)
            {
                var name = parameter.Name;
                var value = parameter.NewValue;

                // A null new value is skipped entirely: it neither changes the parameter nor
                // appears in the trace.
                if (value != null)
                {
                    // Each applied value triggers its own ResetDataObject through
                    // SetParameterValue.
                    SetParameterValue(name, value);
                    parameters.AddTrace(name, value);
                }
            }
        }

        #region MCP Server Implementation

        /// <summary>
        /// Gets the JSON schema for GetState() response
        /// </summary>
        public virtual string GetSchemaForAction()
        {
            // Virtual so derived actions can publish their own schema; the base one is generated
            // from VariablesActionState.
            var schema = NJsonSchema.JsonSchema.FromType<VariablesActionState>();
            return schema.ToJson();
        }

        /// <summary>
        /// Gets the current execution state as a strongly-typed object
        /// </summary>
        public virtual object GetState()
        {
            var parameters = new List<VariableParameter>();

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
        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                VariablesActionState variablesState = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    // Default Json.NET settings ignore unknown properties, unlike the stricter
                    // override in DataflowItemDataConstantList.
                    variablesState = JsonConvert.DeserializeObject<VariablesActionState>(state);
                }

                // Blank input or a JSON null gives a Schema failure before anything is changed.
                if (variablesState == null)
                    return McpSetStateResponse.CreateFailure(
                        new { ErrorType = "ValidationError", Message = "SetState failed: The provided state does not follow the required schema.", Error = "State object is null or could not be deserialized" },
                        McpStateErrorType.Schema);

                // From here the old list is replaced: an entry with a blank name is dropped and a
                // missing Parameters array leaves the list empty, both still ending in success.
                // For example, an entry with Name "A", DataType "Bogus" and Value "1" yields
                // parameter A with ParameterInfoSingleValue's initial DataType and value "1".
                Parameters.Clear();

                if (variablesState.Parameters != null)
                {
                    foreach (var param in variablesState.Parameters)
                    {
                        if (!string.IsNullOrWhiteSpace(param.Name))
                        {
                            var parameter = new ParameterInfoSingleValue { Name = param.Name };

                            if (Enum.TryParse<DataType>(param.DataType, out var dataType))
                            {
                                parameter.DataType = dataType;
                            }
                            parameter.SetCurrentValue(param.Value);
                            Parameters.Add(parameter);
                        }
                    }
                }

                ResetDataObject();
                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception ex)
            {
                // Malformed JSON and any other exception come back as Schema failures carrying the
                // exception text.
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
}
