/*
 * Models one REST operation: method, resource path, request and response body descriptions as
 * MetaObjects, parameters, sample texts and pagination data. Constructors build it empty, with
 * Body placeholders when the response count is zero, from a Postman request and one of its
 * responses, or from given responses and request meta. AObject bodies are turned into MetaObjects
 * on assignment.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using Selmerel.DataContracts;

namespace Selmerel.Core;

public class RestOperation : INamed
{
    [XmlIgnore]
    public Endpoint Endpoint;
    public string ResourcePath { get; set; }
    public string Method { get; set; }
    public List<RestResponse> Responses { get; set; } = new List<RestResponse>();
    public PaginationInfoBase PaginationInfo { get; set; }
    private string _Description;
    public string Description
    {
        get => _Description;
        set => _Description = GetValidDescription(value);
    }

    /// <summary>
    /// Flattens line feeds: "a\nb" becomes "a b", null becomes empty, and a "\r\n" pair leaves the
    /// "\r" behind.
    /// </summary>
    private static string GetValidDescription(string value)
    {
        return value?.Replace("\n", " ") ?? string.Empty;
    }

    public string Summary { get; set; }
    public RestFormatType RequestFormat { get; set; }
    public bool Deprecated { get; set; }
    public string OperationId { get; set; }

    public RestParameterPropertiesList RestParameterPropertiesList { get; set; } = new RestParameterPropertiesList();
    
    /// <summary>
    /// A non-null AObject is stored as its Top converted with ToMeta into RequestMeta, and null
    /// leaves RequestMeta as it was; reading always gives null.
    /// </summary>
    public AObject RequestBody 
    { 
        get 
        {
            return null;
        }
        set 
        {
            if (value != null)
            {
                RequestMeta = value.Top.ToMeta();
            }
        }
    }
    public MetaObject RequestMeta { get; set; }
    public string NextPageHeader { get; set; }
    public List<string> ResponseHeaders { get; set; }
    public string[] HeaderNames { get; set; }

    public string InputText { get; set; }
    public string ResponseText { get; set; }
    public string InputContentType { get; set; }
    public string InputRawContentType { get; set; }
    public string OutputContentType { get; set; }
    public string GraphQLQuery { get; set; }
    public string InputRawContent { get; set; }

    /// <summary>
    /// Falls back to Method when OperationId is null; assignments are discarded.
    /// </summary>
    public string Name
    {
        get => OperationId ?? Method;
        set { }
    }

    /// <summary>
    /// Zero responses means one "Body" placeholder response plus a "Body" request placeholder;
    /// RequestMeta is still null here, so both are always created.
    /// </summary>
    public RestOperation(long ResponsesCount)
    {
        if (ResponsesCount == 0)
        {
            AddPlaceHolders();
        }
    }

    public RestOperation()
    {
    }

    public RestOperation(PostmanRequest request, PostmanResponse[] responses)
    {
        PopulateRequest(request);
        PopulateResponse(responses.GetOne());
    }
    
    public RestOperation(List<RestResponse> responses, MetaObject request)
    {
        Responses = responses;
        RequestMeta = request;
    }
    
    /// <summary>
    /// A null response still adds an entry, with a "Body" placeholder meta and a null ResponseText.
    /// </summary>
    private void PopulateResponse(PostmanResponse response)
    {
        ResponseText = response?.body;
        Responses.Add(new RestResponse
        {
            ResponseMeta = response?.GetBodyMeta() ?? RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body")
        });
    }

    private void PopulateRequest(PostmanRequest request)
    {
        ResourcePath = request.Resource;
        Method = request.GetRestMethod();
        Description = request.Name;
        Summary = request.Name;
        InputContentType = request.GetContentType();
        RequestMeta = request.GetBody(InputContentType);
        RestParameterPropertiesList = request.GetParams();
        InputText = request.body?.raw;
        OperationId = request.Name;
    }
    
    private void AddPlaceHolders()
    {
        Responses.Add(new RestResponse{ResponseMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body"),});
        if (RequestMeta == null)
        {
            RequestMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
        }
    }

    /// <summary>
    /// Equality ignores case on Name, ResourcePath and Method; a null value equals only another null
    /// value. GetHashCode stays reference-based, so equal operations can hash
    /// differently.
    /// </summary>
    public override bool Equals(object obj)
    {
        var otherRestOperation = obj as RestOperation;
        if (otherRestOperation == null)
        {
            return false;
        }
        
        if (string.Equals(otherRestOperation.Name, Name, StringComparison.OrdinalIgnoreCase)
            && string.Equals(otherRestOperation.ResourcePath, ResourcePath, StringComparison.OrdinalIgnoreCase)
            && string.Equals(otherRestOperation.Method, Method, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
