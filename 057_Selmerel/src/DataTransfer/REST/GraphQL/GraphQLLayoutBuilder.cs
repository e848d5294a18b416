/*
 * Builds the request layout of a REST item from its GraphQL query. The query's variables become a
 * JSON object, and JsonTextMetaBuilder turns that JSON into metadata named by the item's input top
 * meta name. The result, wrapped in a RecordLayout, replaces RequestLayout before
 * BuildInputLayout(true) runs.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.DataTransfer.REST.GraphQL;

public class GraphQLLayoutBuilder
{
    private DataflowItemDataRestOpenApi ItemData { get; set; }

    public GraphQLLayoutBuilder(DataflowItemDataRestOpenApi itemData)
    {
        ItemData = itemData;
    }

    public void GenerateGraphQLLayout()
    {
        DataflowItemDataRestOpenApi restOpenApi = ItemData;

        BuildGraphQLLayout(restOpenApi);
    }

    private void BuildGraphQLLayout(DataflowItemDataRestOpenApi restOpenApi)
    {
        var content = new GraphQLVariableHandler().GetGraphQLVariablesAsJSON(restOpenApi.GraphQLQuery);

        var metaBuilder = new JsonTextMetaBuilder(content, ItemData.GetInputTopMetaName());
        var metaObject = metaBuilder.Build();
        restOpenApi.RequestLayout = new RecordLayout(metaObject);
        restOpenApi.BuildInputLayout(true);
    }
}
