/*
 * A dataflow item that builds embeddings keeps its batch size, parallel request count and options,
 * plus a vector database layout whose fields each carry a role. It hands its work to an
 * EmbeddingProcessor and exposes its settings as a BuildEmbeddingActionState: GetSchemaForAction
 * describes that shape as JSON Schema, GetState produces it, and SetState applies JSON of that
 * shape back. Verification adds errors to the verifier rather than stopping. SetState changes only
 * fields already in the layout, matched by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NJsonSchema;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("BuildEmbeddings")]
    public class DataflowItemDataBuildEmbedding : DataflowItemDataWithLayout
    {
        /// <summary>
        /// Every data type is accepted, and a new array is built on each access.
        /// </summary>
        public override IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes.ToArray();

        [Parameterize(19)] public int EmbeddingBatchSize { get; set; } = 100;
        [Parameterize(20)] public int MaxParallelRequestCount { get; set; } = 2;

        [ParameterContainer(27, IsExpanded = true)]
        public VectorEmbeddingOptions Options { get; set; } = new VectorEmbeddingOptions();

        public DataflowItemDataBuildEmbedding()
        {
            // The layout is a VectorDbLayout, and CreateField makes VectorDbLayoutField items,
            // which the casts in the other methods rely on.
            Layout = new VectorDbLayout();
        }

        public override bool CanAddElement(string objectPath) => true;
        public override FieldPropertyTypes[] SupportedFieldProperties =>
            new[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.VectorDatabaseFieldRole,
                FieldPropertyTypes.Description,
            };

        public override IProcessor CreateProcessor(DataflowRuntimeContext context) => new EmbeddingProcessor(context, this);
        protected override BaseField CreateField(IMetaElement template) => new VectorDbLayoutField(template);

        /// <summary>
        /// Paths that are not elements, or whose name is not in the layout, are used both ways.
        /// Otherwise the field's role decides: a role that maps both ways gives Both, a role that
        /// cannot map inbound gives Outbound, and any other role gives Inbound.
        /// </summary>
        public override MetaUsage GetPathUsage(ObjectPath objectPath)
        {
            if (!objectPath.IsElement || !Layout.Fields.TryGet(objectPath.MetaElement.Name, out var field))
                return MetaUsage.Both;

            var vectorField = (VectorDbLayoutField)field;

            if (vectorField.VectorFieldRole.CanMapInbound() && vectorField.VectorFieldRole.CanMapOutbound())
                return MetaUsage.Both;

            return !vectorField.VectorFieldRole.CanMapInbound() ? MetaUsage.Outbound : MetaUsage.Inbound;
        }
        
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // Base checks run first, then the shared web connection check, then the layout checks,
            // and errors from all of them accumulate.
            base.Verify(name, verifier);
            verifier.VerifySharedWebConnection(name, Options.ConnectionName, nameof(Options.ConnectionName));
            VerifyLayoutAndFields(name, verifier);
        }

        private void VerifyLayoutAndFields(string name, FlowDocumentVerifier verifier)
        {
            // Only the first InputText field is found and type-checked, and any further InputText
            // fields are not examined.
            var inputTextField = Layout.Fields.Cast<VectorDbLayoutField>().FirstOrDefault(field => field.VectorFieldRole == VectorDbFieldRole.InputText);
                
            if (inputTextField == null)
            {
                verifier.AddError(name, "Input text field is required.");
            }
            else if (inputTextField.DataType != DataType.String)
            {
                verifier.AddError(name, "Input text field data type must be string.");
            }
            
            // Only the count matters here, so zero embedding fields gives one error.
            var embeddingFields = Layout.Fields.Cast<VectorDbLayoutField>().Where(field => field.VectorFieldRole == VectorDbFieldRole.Embedding).ToList();
            
            if (embeddingFields.Count == 0)
            {
                verifier.AddError(name, "At least one embedding field is required.");
            }
        }
        
        public string GetSchemaForAction()
        {
            // The schema comes from the same class that SetState deserializes, so the two describe
            // the same shape.
            var schema = JsonSchema.FromType<BuildEmbeddingActionState>();
            return schema.ToJson();
        }
        
        public object GetState()
        {
            // Each layout field becomes a name, type and role entry, and descriptions are not
            // included.
            var fields = Layout.Fields.Cast<VectorDbLayoutField>().Select(f => new EmbeddingFieldState
            {
                Name = f.Name,
                DataType = f.DataType,
                Role = f.VectorFieldRole
            }).ToList();
            
            return new BuildEmbeddingActionState
            {
                EmbeddingBatchSize = EmbeddingBatchSize,
                MaxParallelRequestCount = MaxParallelRequestCount,
                Options = Options,
                Fields = fields
            };
        }

        public McpSetStateResponse SetState(string state)
        {
            try
            {
                BuildEmbeddingActionState? actionState = null;
                // Blank or whitespace input skips deserialization and ends up in the null branch
                // below, as does the JSON literal null.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    actionState = JsonConvert.DeserializeObject<BuildEmbeddingActionState>(state);
                }
                
                if (actionState == null)
                {
                    var error = new
                    {
                        ErrorCode = "ValidationError",
                        Message = "SetState failed: The provided state does not follow the required schema.",
                        Details = "State object is null or could not be deserialized"
                    };

                    return McpSetStateResponse.CreateFailure(error, McpStateErrorType.Schema);
                }

                // The scalar settings are applied before the fields are checked, so they stay
                // changed even when field errors produce a failure.
                EmbeddingBatchSize = actionState.EmbeddingBatchSize;
                MaxParallelRequestCount = actionState.MaxParallelRequestCount;
                // An explicit null for options in the JSON is replaced by default options.
                Options = actionState.Options ?? new VectorEmbeddingOptions();
                
                var errors = new List<string>();
                // A null field list leaves every layout field unchanged.
                if (actionState.Fields != null)
                {
                    foreach (var field in actionState.Fields)
                    {
                        // Names are compared exactly and case-sensitively. Layout fields not
                        // listed stay as they are, and unknown names are collected rather than
                        // added.
                        var existingField = Layout.Fields.Cast<VectorDbLayoutField>().FirstOrDefault(f => f.Name == field.Name);
                        if (existingField == null)
                        {
                            errors.Add($"Field '{field.Name}' not found in layout.");
                            continue;
                        }
                        // Only type and role are copied, so a field's name cannot be changed
                        // through SetState.
                        existingField.DataType = field.DataType;
                        existingField.VectorFieldRole = field.Role;
                    }
                }

                // Failure is reported after matching fields were already updated. For example,
                // with two entries and one unknown name, one field changes and the response lists
                // 1 error.
                if (errors.Any())
                {
                    var validationError = new
                    {
                        ErrorCode = "ValidationError",
                        Message = $"SetState completed with {errors.Count} validation errors",
                        Errors = errors.ToArray()
                    };

                    return McpSetStateResponse.CreateFailure(validationError, McpStateErrorType.Properties);
                }

                return McpSetStateResponse.CreateSuccess(null);
            }
            catch (Exception ex)
            {
                // Any exception, such as malformed JSON, is reported as a schema failure with its
                // message and full text.
                var error = new
                {
                    ErrorCode = "DeserializationError",
                    Message = $"SetState failed: The provided state does not follow the required schema. {ex.Message}",
                    Details = ex.ToString()
                };

                return McpSetStateResponse.CreateFailure(error, McpStateErrorType.Schema);
            }
        }
    }
    
    /// <summary>
    /// Initializers give Options and Fields defaults when the JSON omits them, but an explicit null
    /// still overwrites them, which SetState checks for.
    /// </summary>
    public class BuildEmbeddingActionState
    {
        public int EmbeddingBatchSize { get; set; }
        public int MaxParallelRequestCount { get; set; }
        public VectorEmbeddingOptions Options { get; set; } = new VectorEmbeddingOptions();
        public List<EmbeddingFieldState> Fields { get; set; } = new List<EmbeddingFieldState>();
    }
    
    public class EmbeddingFieldState
    {
        /// <summary>
        /// The name is the key SetState uses to find the layout field.
        /// </summary>
        public string Name { get; set; } = string.Empty;
        public DataType DataType { get; set; }
        public VectorDbFieldRole Role { get; set; }
    }
}
