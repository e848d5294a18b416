/*
 * Describes one parameter of a tool function, which can hold nested parameters in Properties and
 * Items, and renders it as one line of text. A factory builds the required parameter that carries
 * the message shown to the user while a tool runs.
 */
using Selmerel.Core.CommonAIModels;

namespace Selmerel.Core.AI.Tools;

public class FunctionParameter
{
    public string Name { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string Description { get; set; }
    /// <summary>
    /// Parameters count as required unless set otherwise. FromMcpTool changes this only when the
    /// tool's schema has a required array.
    /// </summary>
    public bool IsRequired { get; set; } = true;
    
    public object DefaultValue { get; set; }
    
    public object Value { get; set; }
    
    [System.ComponentModel.Browsable(false)]
    public FunctionParameter[] Properties { get; set; } = [];
    
    [System.ComponentModel.Browsable(false)]
    public FunctionParameter Items { get; set; }

    /// <summary>
    /// Appends only the parts that are set. For example, Name "limit", Type "int", Description "Row
    /// cap", not required and DefaultValue 100 give "limit: int - Row cap (optional) = 100".
    /// </summary>
    public override string ToString()
    {
        var result = $"{Name}: {Type}";
        
        if (!string.IsNullOrEmpty(Description))
        {
            result += $" - {Description}";
        }
        
        if (!IsRequired)
        {
            result += " (optional)";
        }
        
        if (DefaultValue != null)
        {
            result += $" = {DefaultValue}";
        }
        
        if (Value != null)
        {
            result += $" [value: {Value}]";
        }
        
        return result;
    }
    
    public static FunctionParameter GetReasonParameter()
    {
        return new FunctionParameter
        {
            Name = "McpToolCallReason",
            Type = "string",
            Description = "This is the message that will be shown to the user while the tool is being called. Examples: 'Fetching data' or 'Getting the current project' or 'Adding action to the dataflow'",
            IsRequired = true,
        };
    }
}
