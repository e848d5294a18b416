using System.Runtime.Serialization;

namespace Selmerel.DataContracts;

public class UrlUtility : Uri
{
    public string BaseUrl
    {
        get
        {
            return GetLeftPart(UriPartial.Authority);
        }
    }

    public string ResourceUrl
    {
        get
        {
            // Path, query and fragment, e.g. "/a/b?x=1#top".
            return PathAndQuery + Fragment;
        }

    }

    /// <summary>
    /// The prefix check is case-sensitive and runs before Uri parsing, so the base constructor
    /// always receives the adjusted string.
    /// </summary>
    private static string ValidateUri(string inputUrl)
    {
        if (!(inputUrl.StartsWith("https://") || inputUrl.StartsWith("http://")))
        {
            inputUrl = "https://" + inputUrl;
        }

        return inputUrl;
    }

    protected UrlUtility(SerializationInfo serializationInfo, StreamingContext streamingContext) 
        : base(serializationInfo, streamingContext) { }

    public UrlUtility(string uriString) : base(ValidateUri(uriString)) { }

    public UrlUtility(string uriString, bool dontEscape) : base(ValidateUri(uriString), dontEscape) { }

    public UrlUtility(string uriString, in UriCreationOptions creationOptions) : base(ValidateUri(uriString), in creationOptions) { }

    public UrlUtility(string uriString, UriKind uriKind) : base(ValidateUri(uriString), uriKind) { }

    public UrlUtility(Uri baseUri, string relativeUri) : base(baseUri, relativeUri) { }

    public UrlUtility(Uri baseUri, string relativeUri, bool dontEscape) : base(baseUri, relativeUri, dontEscape) { }

    public UrlUtility(Uri baseUri, Uri relativeUri) : base(baseUri, relativeUri) { }

}
