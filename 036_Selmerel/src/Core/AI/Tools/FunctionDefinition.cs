using System.Diagnostics;
using System.Text.Json;
using ModelContextProtocol.Protocol;

namespace Selmerel.Core.AI.Tools
{
    /// <summary>
    /// Model to represent Tool Function description.
    /// </summary>
    [DebuggerDisplay("{Name}")]
    public class FunctionDefinition
    {
        /// <summary>
        /// Gets or sets the name of the function.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the category of the function.
        /// </summary>
        public string Category { get; set; }
        
        /// <summary>
        /// Gets or sets the display name of the function.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description of the function.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the icon of the function.
        /// </summary>
        public string Icon { get; set; }
        
        /// <summary>
        /// Indicates whether the function is a client function or not.
        /// </summary>
        public bool IsClientFunction { get; set; }
        
        /// <summary>
        /// Indicates whether the function is for internal use only or not.
        /// </summary>
        public bool IsForInternalUseOnly { get; set; }

        /// <summary>
        /// Gets or sets the parameters of the function.
        /// </summary>
        public List<FunctionParameter> Parameters { get; set; } = new List<FunctionParameter>();

        /// <summary>
        /// Parameter Values that AI sends. They may be slightly different from parameters (e.g. Duplicate vs Duplicate_1)
        /// </summary>
        public string ParameterValuesRaw { get; set; } = string.Empty;


        /// <summary>
        /// Gets or sets the parameters schema of the function.
        /// Should follow Draft 7 JSON schema format
        /// </summary>
        public string ParametersSchema { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the return type of the function.
        /// </summary>
        public string ReturnType { get; set; } = DataType.Null.ToString();
        
        /// <summary>
        /// Gets or sets the MCP Tool Used in Function Calling
        /// </summary>
        public Guid ToolCallId { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Creates an FunctionDefinition from an MCP tool definition, which is necessary for tools originating from MCP.
        /// </summary>
        /// <param name="tool">The MCP tool to convert.</param>
        /// <returns>An FunctionDefinition initialized from the MCP tool.</returns>
        public static FunctionDefinition FromMcpTool(Tool tool)
        {
            var parameters = new List<FunctionParameter>();

            // Parse parameters from the InputSchema if available
            if (tool.InputSchema.TryGetProperty("properties", out var propsElement))
            {
                foreach (var property in propsElement.EnumerateObject())
                {
                    var description = string.Empty;
                    var type = string.Empty;

                    if (property.Value.TryGetProperty("type", out var typeElement))
                    {
                        type = typeElement.GetString();
                    }

                    if (property.Value.TryGetProperty("description", out var descElement))
                    {
                        description = descElement.GetString();
                    }

                    var parameter = new FunctionParameter
                    {
                        Name = property.Name,
                        Type = type,
                        Description = description,
                    };

                    // Determine if parameter is required
                    if (tool.InputSchema.TryGetProperty("required", out var requiredElement))
                    {
                        parameter.IsRequired = requiredElement.EnumerateArray().Any(r => r.GetString() == parameter.Name);
                    }

                    parameters.Add(parameter);
                }
            }

            return new FunctionDefinition
            {
                Name = tool.Name,
                Description = tool.Description,
                Parameters = parameters
            };
        }

        /// <summary>
        /// Returns a string representation of the function signature.
        /// </summary>
        /// <returns>A string representing the function signature with parameters and return type.</returns>
        public override string ToString()
        {
            var result = $"{Name}(";

            if (Parameters.Count > 0)
            {
                result += string.Join(", ", Parameters.Select(p => p.ToString()));
            }

            result += ")";

            if (!string.IsNullOrEmpty(ReturnType) && ReturnType != DataType.Null.ToString())
            {
                result += $" -> {ReturnType}";
            }

            if (!string.IsNullOrEmpty(Description))
            {
                result += $"\nDescription: {Description}";
            }

            return result;
        }
    }
}
