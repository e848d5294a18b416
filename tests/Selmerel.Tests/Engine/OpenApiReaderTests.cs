using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.GraphQL;
using Selmerel.Transfer.Rest;

namespace Selmerel.Tests.Engine;

/// <summary>
/// An OpenAPI 3 document imported as the designer's API import does: OpenApiReader (057) reads it through
/// OpenAPI.NET and builds the RestApiSet with its base URL, paths, operations and parameters.
/// </summary>
[TestClass]
public class OpenApiReaderTests
{
    private const string Document = """
        openapi: 3.0.1
        info:
          title: Pet Store
          version: 1.0.0
        servers:
          - url: http://127.0.0.1:5050/api/
        paths:
          /pets:
            get:
              operationId: listPets
              parameters:
                - name: limit
                  in: query
                  required: true
                  schema:
                    type: integer
              responses:
                '200':
                  description: The pets
                  content:
                    application/json:
                      schema:
                        type: array
                        items:
                          type: object
                          properties:
                            name:
                              type: string
        """;

    [TestMethod]
    public void BuildApiSet_ReadsServerPathAndParameter()
    {
        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(Document));
        var apiSet = new OpenApiReader().BuildApiSet(stream, "http://127.0.0.1:5050/openapi.yaml");

        Assert.AreEqual("http://127.0.0.1:5050/api", apiSet.BaseUrl);
        var operation = apiSet.Paths["/pets"].Operations.Single();
        Assert.AreEqual("listPets", operation.OperationId);
        Assert.AreEqual("application/json", operation.OutputContentType);
        var parameter = operation.RestParameterPropertiesList.Single();
        Assert.AreEqual("limit", parameter.ParameterKey);
        Assert.AreEqual(RestParameterLocationType.Query, parameter.ParameterType);
        Assert.AreEqual(DataType.Integer, parameter.DataType);
        Assert.IsTrue(parameter.IsRequired);
    }

    [TestMethod]
    public void ImplicitFlowWithoutAccessToken_IsInvalidForTheSharedConnectionCheck()
    {
        const string secured = Document + "\n" + """
            components:
              securitySchemes:
                petAuth:
                  type: oauth2
                  flows:
                    implicit:
                      authorizationUrl: http://127.0.0.1:5050/authorize
                      scopes: {}
            """;
        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(secured));
        var apiSet = new OpenApiReader().BuildApiSet(stream, "http://127.0.0.1:5050/openapi.yaml");

        var flow = apiSet.SecuritySchemes.Single().Flows.Single();
        var authInfo = new Selmerel.Core.RestApi.OAuthTokenParam { oAuthFlowObjectType = flow.OAuthFlowObjectType };

        Assert.IsTrue(Selmerel.Core.RestApi.RestApiSecurityExtensionMethods.IsInvalid(authInfo));
    }

    /// <summary>
    /// A sample JSON response, as the designer's REST layout is built from one (MetaBuilderRestFactory): an array
    /// whose elements repeat a nested object keeps in that object's type the fields that only a later element has.
    /// </summary>
    [TestMethod]
    public void ASampleArrayKeepsTheNestedObjectsFieldsOfItsLaterElements()
    {
        const string sample = """[{"name":"Rex","owner":{"first":"Ada"}},{"name":"Tom","owner":{"first":"Alan","last":"Turing"}}]""";

        var aObject = MetaBuilderRestFactory.CreateInstance(RestFormatType.Json).Build(sample, "Body");

        var owner = aObject.Types["owner"];
        CollectionAssert.AreEqual(new[] { "first", "last" }, owner.columns.Select(column => column.name).ToArray());
    }

    /// <summary>
    /// A GraphQL query whose variable has a default value, as the designer builds the request layout from its
    /// variables (GraphQLLayoutBuilder): the default value comes out as the variable's sample value.
    /// </summary>
    [TestMethod]
    public void AGraphQLVariableWithADefaultValueGivesThatValue()
    {
        var json = new GraphQLVariableHandler().GetGraphQLVariablesAsJSON("query Pets($limit: Int = 5) { pets { name } }");

        Assert.AreEqual("{\"limit\":5}", json);
    }
}
