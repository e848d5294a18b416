/*
 * Carries a REST operation and its connection as one payload, together with input and output
 * content types, request and response text, a summary, a GraphQL query and raw input. Method turns
 * the operation's method text into a RestMethod.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Rest;

public class ApiBrowserTreeRestOperationDragData : RestConnectionAndOperation
{
    public string InputContentType { get; set; }

    public string OutputContentType { get; set; }
    
    public string ApiSharedConnection { get; set; }

    public bool IsReadOnlyMode { get; set; } = false;

    public RestMethod Method
    {
        get
        {
            // A missing operation, or an empty or null method, gives Get; so does any text
            // ParseOrDefault cannot map.
            if (string.IsNullOrEmpty(RestOperation?.Method)) return RestMethod.Get;
            return EnumProcessor.ParseOrDefault(RestOperation.Method, RestMethod.Get);
        }
    }

    public string InputText { get; set; }

    public string ResponseText { get; set; }

    public string Summary { get; set; }

    public string GraphQLQuery { get; set; }

    public string InputRawContent { get; set; }

    public string InputRawContentType { get; set; }
}
