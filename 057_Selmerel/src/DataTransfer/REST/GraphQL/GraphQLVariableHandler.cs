/*
 * Reads the variable definitions of a GraphQL query and renders them as one JSON object. The query
 * is parsed, the first operation definition's variables are taken, and each definition is handed
 * to AddToJson to add its entry. GetValueWithType turns a type name and a default value into a
 * typed JValue through the conversion table built by GetGraphQLVariableTypes.
 */
using System.Collections.Generic;
using System.Globalization;
using GraphQLParser;
using GraphQLParser.AST;
using Newtonsoft.Json.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.DataTransfer.REST.GraphQL;

public partial class GraphQLVariableHandler
{
    public string GetGraphQLVariablesAsJSON(string query)
    {
        GraphQLDocument ast = global::GraphQLParser.Parser.Parse(query);

        // Only the first operation counts. A query without operations, or whose first operation
        // declares no variables, gives null here.
        GraphQLVariablesDefinition variables = ast.Definitions.OfType<GraphQLOperationDefinition>().FirstOrDefault()
            ?.Variables;

        return GenerateJson(variables);
    }

    private string GenerateJson(GraphQLVariablesDefinition variables)
    {
        var jToken = new JObject();

        // With no variables the result is an empty object.
        if (variables == null)
            return jToken.ToString();

        foreach (var value in variables)
        {
            AddToJson(jToken, value);
        }


        return jToken.ToString(Newtonsoft.Json.Formatting.None);
    }

    private JValue GetValueWithType(string variable, GraphQLValue variableDefaultValue)
    {
        var variableValues = GetGraphQLVariableTypes(variableDefaultValue);

        // If the name is not a member of the enum, TryParse leaves variableType at the enum's
        // default value, and the lookup uses that.
        Enum.TryParse(variable, out GraphQLVariableType variableType);

        return variableValues.TryGetValue(variableType, out var value) ? new JValue(value) : new JValue((object?)null);
    }

    /// <summary>
    /// Maps each variable type to the default value converted to the matching .NET type; every
    /// conversion runs when the table is built, so the numeric and boolean ones parse the literal
    /// text and give 0 or false when it does not parse or is absent.
    /// </summary>
    private Dictionary<GraphQLVariableType, object?> GetGraphQLVariableTypes(GraphQLValue variableDefaultValue)
    {
        // For a default written as 42, literal is the text "42". Int then maps it to 42 and Float
        // to 42.0, while Boolean gets false because "42" does not parse as a bool.
        var literal = (variableDefaultValue as IHasValueNode)?.Value.ToString();
        return new Dictionary<GraphQLVariableType, object?>
        {
            { GraphQLVariableType.Object, Convert.ToString(variableDefaultValue) },
            { GraphQLVariableType.Interface, Convert.ToString(variableDefaultValue) },
            { GraphQLVariableType.Int, int.TryParse(literal, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intValue) ? intValue : 0 },
            { GraphQLVariableType.Float, double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out var floatValue) ? floatValue : 0d },
            { GraphQLVariableType.Boolean, bool.TryParse(literal, out var boolValue) && boolValue },
            { GraphQLVariableType.Union, Convert.ToString(variableDefaultValue) },
            { GraphQLVariableType.NotNull, Convert.ToString(variableDefaultValue) },
            { GraphQLVariableType.List, Convert.ToString(variableDefaultValue) },
        };
    }
}
