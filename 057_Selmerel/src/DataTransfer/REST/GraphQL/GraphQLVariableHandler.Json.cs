using GraphQLParser.AST;
using Newtonsoft.Json.Linq;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST.GraphQL;

public partial class GraphQLVariableHandler
{
    /// <summary>
    /// Adds one variable to the JSON object under its name, with its default value converted for
    /// its type: a non-null or list type counts as NotNull or List, a named type by its name.
    /// </summary>
    private void AddToJson(JObject jToken, GraphQLVariableDefinition variable)
    {
        string typeName = variable.Type switch
        {
            GraphQLNonNullType => nameof(GraphQLVariableType.NotNull),
            GraphQLListType => nameof(GraphQLVariableType.List),
            GraphQLNamedType namedType => namedType.Name.StringValue,
            _ => string.Empty
        };

        jToken[variable.Variable.Name.StringValue] = GetValueWithType(typeName, variable.DefaultValue);
    }
}
