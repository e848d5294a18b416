using System.IO;
using System.Net.Http;
using Microsoft.OpenApi;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Extensions;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Readers;
using Microsoft.OpenApi.Writers;
using Newtonsoft.Json.Linq;
using Selmerel.Core;
using Selmerel.Core.RestApi;

namespace Selmerel.Transfer.Rest;

/// <summary>
/// Reads an OpenAPI 3 or Swagger 2 document (JSON or YAML) and builds a RestApiSet from its
/// servers, paths, operations, parameters, bodies, responses, models and security schemes.
/// </summary>
public class OpenApiReader
{
    static readonly OperationType[] Methods = { OperationType.Get, OperationType.Put, OperationType.Post, OperationType.Delete, OperationType.Patch };

    /// <summary>
    /// With isFile the path is read from disk; otherwise it is downloaded, accepting any server
    /// certificate when ignoreCertificates is set.
    /// </summary>
    public RestApiSet BuildApiSet(string path, bool isFile, bool ignoreCertificates)
    {
        if (isFile)
        {
            using var fileStream = File.OpenRead(path);
            return BuildApiSet(fileStream, null);
        }

        using var handler = new HttpClientHandler();
        if (ignoreCertificates)
            handler.ServerCertificateCustomValidationCallback = (_, _, _, _) => true;
        using var client = new HttpClient(handler);
        var bytes = client.GetByteArrayAsync(path).GetAwaiter().GetResult();
        using var stream = new MemoryStream(bytes);
        return BuildApiSet(stream, path);
    }

    public RestApiSet BuildApiSet(Stream stream, string baseUrl)
    {
        var doc = ReadApiDocument(stream, baseUrl);
        var apiSet = new RestApiSet
        {
            Title = Common.MakeValidName(doc.Info?.Title),
            Description = doc.Info?.Description,
            BaseUrl = GetBaseUrl(doc, baseUrl),
            SecuritySchemes = GetSecuritySchemes(doc),
        };

        foreach (var model in doc.Components?.Schemas ?? new Dictionary<string, OpenApiSchema>())
        {
            if (Sample(model.Value, new HashSet<OpenApiSchema>()) is JObject sample)
                apiSet.Models.Add(new JsonTextMetaBuilder(sample.ToString(), Common.MakeValidName(model.Key), false, false).Build());
        }

        foreach (var pathItem in doc.Paths)
        {
            var restPath = apiSet.Paths.AddOrGet(pathItem.Key);
            foreach (var method in Methods)
            {
                if (pathItem.Value.Operations.TryGetValue(method, out var operation))
                    restPath.Operations.Add(BuildOperation(pathItem.Key, method, operation, pathItem.Value.Parameters));
            }
        }

        return apiSet;
    }

    /// <summary>
    /// Parses the document (Swagger 2 comes in the OpenAPI 3 model, references resolved). A
    /// document naming no server or host gets baseUrl as its server.
    /// </summary>
    public OpenApiDocument ReadApiDocument(Stream stream, string baseUrl)
    {
        var settings = new OpenApiReaderSettings { DefaultContentType = new List<string> { "application/json" } };
        if (Uri.TryCreate(baseUrl, UriKind.Absolute, out var documentUri))
            settings.BaseUrl = documentUri;
        var doc = new OpenApiStreamReader(settings).Read(stream, out var diagnostic);
        if (doc?.Paths == null)
            throw new InvalidDataException(diagnostic.Errors.FirstOrDefault()?.ToString() ?? "Not an OpenAPI document.");

        // Swagger 2 gives one server a scheme; https is taken first, and for a host named without schemes.
        if (diagnostic.SpecificationVersion == OpenApiSpecVersion.OpenApi2_0)
        {
            foreach (var server in doc.Servers.Where(s => s.Url.StartsWith("//")))
                server.Url = "https:" + server.Url;
            doc.Servers = doc.Servers.OrderBy(s => s.Url.StartsWith("https") ? 0 : 1).ToList();
        }
        if (!string.IsNullOrEmpty(baseUrl) && doc.Servers.Count == 0)
            doc.Servers.Add(new OpenApiServer { Url = baseUrl });
        return doc;
    }

    private static string GetBaseUrl(OpenApiDocument doc, string baseUrl)
    {
        var server = doc.Servers.FirstOrDefault();
        var url = server?.Url;
        foreach (var variable in server?.Variables ?? new Dictionary<string, OpenApiServerVariable>())
            url = url?.Replace("{" + variable.Key + "}", variable.Value.Default);

        // A relative server address is taken relative to the document's own location.
        if (url != null && !Uri.IsWellFormedUriString(url, UriKind.Absolute) && Uri.TryCreate(baseUrl, UriKind.Absolute, out var documentUri))
            url = new Uri(documentUri, url).ToString();
        return url?.TrimEnd('/');
    }

    private static List<RestApiSecurity> GetSecuritySchemes(OpenApiDocument doc)
    {
        var schemes = new List<RestApiSecurity>();
        foreach (var definition in doc.Components?.SecuritySchemes ?? new Dictionary<string, OpenApiSecurityScheme>())
        {
            var scheme = definition.Value;
            var security = new RestApiSecurity
            {
                Name = definition.Key,
                ApiSecuritySchemeTypeString = scheme.Type.GetDisplayName(),
                Type = scheme.Type switch
                {
                    SecuritySchemeType.ApiKey => ApiSecuritySchemeType.ApiKey,
                    SecuritySchemeType.OAuth2 => ApiSecuritySchemeType.OAuth2,
                    SecuritySchemeType.OpenIdConnect => ApiSecuritySchemeType.OpenIdConnect,
                    _ when string.Equals(scheme.Scheme, "bearer", StringComparison.OrdinalIgnoreCase) => ApiSecuritySchemeType.BearerToken,
                    _ => ApiSecuritySchemeType.Http
                },
                In = scheme.Type == SecuritySchemeType.ApiKey ? scheme.In.GetDisplayName() : null,
                Scheme = scheme.Scheme,
                BearerFormat = scheme.BearerFormat,
                OpenIdConnectUrl = scheme.OpenIdConnectUrl?.ToString(),
            };

            // Swagger 2's single flow comes in its OpenAPI 3 place.
            if (security.Type == ApiSecuritySchemeType.OAuth2 && scheme.Flows != null)
            {
                var flows = new[]
                {
                    ("implicit", OAuthFlowObjectType.Implicit, scheme.Flows.Implicit),
                    ("password", OAuthFlowObjectType.password, scheme.Flows.Password),
                    ("clientCredentials", OAuthFlowObjectType.client_credentials, scheme.Flows.ClientCredentials),
                    ("authorizationCode", OAuthFlowObjectType.authorization_code, scheme.Flows.AuthorizationCode),
                };
                security.Flows = flows.Where(f => f.Item3 != null).Select(f => new OAuthFlowObject
                {
                    OAuthFlowObjectTypeString = f.Item1,
                    OAuthFlowObjectType = f.Item2,
                    AuthorizationUrl = f.Item3.AuthorizationUrl?.ToString(),
                    TokenUrl = f.Item3.TokenUrl?.ToString(),
                    RefreshUrl = f.Item3.RefreshUrl?.ToString(),
                }).ToList();
            }
            schemes.Add(security);
        }
        return schemes;
    }

    private static RestOperation BuildOperation(string resource, OperationType method, OpenApiOperation operation, IList<OpenApiParameter> pathParameters)
    {
        var restOperation = new RestOperation
        {
            ResourcePath = resource,
            Method = Selmerel.DataContracts.WsdlReader.GetRestMethod(method.GetDisplayName()),
            OperationId = operation.OperationId,
            Summary = operation.Summary,
            Description = operation.Description,
            Deprecated = operation.Deprecated,
        };

        foreach (var parameter in pathParameters.Concat(operation.Parameters))
        {
            // Operation-level parameters follow path-level ones and replace them by name and place.
            var restParameter = BuildParameter(parameter);
            var existing = restOperation.RestParameterPropertiesList.FirstOrDefault(p => p.Name == restParameter.Name && p.ParameterType == restParameter.ParameterType);
            if (existing != null)
                restOperation.RestParameterPropertiesList.Remove(existing);
            restOperation.RestParameterPropertiesList.Add(restParameter);
        }

        // Swagger 2's body and form parameters come as the request body.
        var requestType = PickContent(operation.RequestBody?.Content);
        if (requestType != null)
            SetRequestBody(restOperation, requestType.Value.Key, requestType.Value.Value.Schema);

        foreach (var response in operation.Responses)
        {
            var contentType = PickContent(response.Value.Content);
            var schema = contentType?.Value.Schema;
            var sample = schema == null ? null : Sample(schema, new HashSet<OpenApiSchema>());
            int.TryParse(response.Key, out var code);
            var restResponse = new RestResponse
            {
                HttpCode = code,
                Description = response.Value.Description ?? response.Key,
                ResponseMeta = sample is JContainer
                    ? new JsonTextMetaBuilder(sample.ToString(), "Body", false, false).Build()
                    : RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body"),
            };
            restOperation.Responses.Add(restResponse);

            if (code >= 200 && code < 300 && restOperation.OutputContentType == null)
            {
                restOperation.OutputContentType = contentType?.Key;
                restOperation.ResponseText = sample?.ToString();
            }
        }
        if (restOperation.Responses.Count == 0)
            restOperation.Responses.Add(new RestResponse { ResponseMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body") });

        return restOperation;
    }

    private static RestParameterProperties BuildParameter(OpenApiParameter parameter)
    {
        return new RestParameterProperties
        {
            Name = parameter.Name.MakeValidName(),
            ParameterKey = parameter.Name,
            Description = parameter.Description,
            IsRequired = parameter.Required,
            DataType = GetDataType(parameter.Schema?.Type, parameter.Schema?.Format),
            Format = parameter.Schema?.Format,
            Value = ToJson(parameter.Schema?.Default)?.ToString(),
            ParameterType = parameter.In switch
            {
                ParameterLocation.Path => RestParameterLocationType.Url,
                ParameterLocation.Header => RestParameterLocationType.Header,
                ParameterLocation.Cookie => RestParameterLocationType.Cookie,
                _ => RestParameterLocationType.Query
            },
        };
    }

    private static void SetRequestBody(RestOperation operation, string contentType, OpenApiSchema schema)
    {
        var sample = schema == null ? null : Sample(schema, new HashSet<OpenApiSchema>());
        operation.InputContentType = contentType;
        if (sample == null)
            return;
        operation.InputText = sample.ToString();
        operation.RequestMeta = sample is JContainer
            ? new JsonTextMetaBuilder(operation.InputText, "Body", false, false).Build()
            : RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
    }

    /// <summary>
    /// JSON content is preferred; otherwise the first content type listed.
    /// </summary>
    private static KeyValuePair<string, OpenApiMediaType>? PickContent(IDictionary<string, OpenApiMediaType> content) =>
        content?.Where(p => p.Key.Contains("json")).Concat(content).Select(p => (KeyValuePair<string, OpenApiMediaType>?)p).FirstOrDefault();

    private static DataType GetDataType(string type, string format) => type switch
    {
        "integer" => DataType.Integer,
        "number" => DataType.Real,
        "boolean" => DataType.Boolean,
        "string" when format == "date" => DataType.Date,
        "string" when format == "date-time" => DataType.TimeStamp,
        "string" when format == "uuid" => DataType.Guid,
        "string" when format == "byte" => DataType.Base64,
        _ => DataType.String
    };

    private static JToken ToJson(IOpenApiAny value)
    {
        if (value == null)
            return null;
        var text = new StringWriter();
        value.Write(new OpenApiJsonWriter(text), OpenApiSpecVersion.OpenApi3_0);
        return JToken.Parse(text.ToString());
    }

    /// <summary>
    /// A sample value for a schema, from which the body layouts are built like those of sample
    /// bodies elsewhere. A schema that refers back to itself gives null there; nesting stops at a
    /// fixed depth.
    /// </summary>
    private static JToken Sample(OpenApiSchema schema, HashSet<OpenApiSchema> visiting)
    {
        if (schema == null || visiting.Count > 8 || !visiting.Add(schema))
            return null;
        try
        {
            return SampleOf(schema, visiting);
        }
        finally
        {
            visiting.Remove(schema);
        }
    }

    private static JToken SampleOf(OpenApiSchema schema, HashSet<OpenApiSchema> visiting)
    {
        if (schema.Example != null)
            return ToJson(schema.Example);

        if (schema.AllOf.Count > 0)
        {
            var merged = new JObject();
            foreach (var part in schema.AllOf.Select(s => Sample(s, visiting)).OfType<JObject>())
                merged.Merge(part);
            return merged;
        }
        var choice = schema.OneOf.Count > 0 ? schema.OneOf : schema.AnyOf;
        if (choice.Count > 0)
            return Sample(choice[0], visiting);

        if (schema.Type == "object" || (schema.Type == null && schema.Properties.Count > 0))
        {
            var result = new JObject();
            foreach (var property in schema.Properties)
                result[property.Key] = Sample(property.Value, visiting) ?? JValue.CreateNull();
            return result;
        }
        if (schema.Type == "array")
        {
            var item = Sample(schema.Items, visiting);
            return item == null ? new JArray() : new JArray(item);
        }

        var value = ToJson(schema.Default ?? schema.Enum.FirstOrDefault());
        if (value != null)
            return value;
        return schema.Type switch
        {
            "integer" => new JValue(0),
            "number" => new JValue(0.0),
            "boolean" => new JValue(false),
            "string" when schema.Format == "date-time" => new JValue("2000-01-01T00:00:00Z"),
            "string" when schema.Format == "date" => new JValue("2000-01-01"),
            "string" => new JValue("string"),
            _ => null
        };
    }
}
