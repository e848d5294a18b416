using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;

namespace Selmerel.AI.Tools;

/// <summary>
/// Service for generating tool specifications with user-provided enhancements
/// </summary>
public class LlmToolGenerator
{
    /// <summary>
    /// Generates a tool specification for the LLM from a function definition
    /// </summary>
    /// <param name="function">The function definition</param>
    /// <returns>Tool specification object</returns>
    public static object GenerateToolSpecification(FunctionDefinition function)
    {
        // Prefer the pre-built schema when present; otherwise build one from the parameters.
        var parameters = !string.IsNullOrEmpty(function.ParametersSchema)
            ? JsonSerializer.Deserialize<object>(function.ParametersSchema)!
            : function.Parameters.ToArray().BuildSchemaForParameters();

        // Missing descriptions become an empty string so the description field is never null.
        return new
        {
            type = "function",
            function = new
            {
                name = function.Name,
                description = function.Description ?? "",
                parameters = parameters
            }
        };
    }
    
    /// <summary>
    /// Generates tool specifications for multiple functions
    /// </summary>
    /// <param name="functions">Collection of function definitions</param>
    /// <returns>Collection of tool specifications</returns>
    public static IEnumerable<object> GenerateToolsSpecification(IEnumerable<FunctionDefinition> functions)
    {
        // Lazy: each specification is built when the result is enumerated, so later changes to the
        // definitions show up, and enumerating twice builds the specifications twice.
        return functions.Select(f => GenerateToolSpecification(f));
    }
    
    /// <summary>
    /// Enriches function definitions with user-provided descriptions and parameter descriptions
    /// </summary>
    /// <param name="functions">Function definitions to enrich</param>
    /// <param name="descriptions">User-provided descriptions keyed by function name</param>
    /// <param name="parameterDescriptions">User-provided parameter descriptions keyed by function name and parameter name</param>
    /// <returns>Enriched function definitions</returns>
    public List<FunctionDefinition> EnrichFunctionDefinitions(
        List<FunctionDefinition> functions,
        Dictionary<string, string> descriptions,
        Dictionary<(string functionName, string paramName), string> parameterDescriptions)
    {
        // Only descriptions present in the dictionaries are applied; empty dictionaries leave
        // every definition unchanged.
        foreach (var function in functions)
        {
            // Add function description
            if (descriptions.TryGetValue(function.Name, out var description))
            {
                // Overwrites any existing description; functions with no entry keep theirs.
                function.Description = description;
            }
            
            // Add parameter descriptions
            foreach (var param in function.Parameters)
            {
                // Lookup uses the function name paired with the parameter name, so parameters with
                // the same name in different functions can get different descriptions.
                if (parameterDescriptions.TryGetValue((function.Name, param.Name), out var paramDesc))
                {
                    param.Description = paramDesc;
                }
            }
        }
        
        // The same list is returned, not a copy: definitions are changed in place, so callers
        // holding the input list see the new descriptions too.
        return functions;
    }
}
