using Selmerel.Core;
using Selmerel.Transfer;
using System.Data;

namespace Selmerel.TransferControls;

/// <summary>
/// Provides information related to raw text. This class holds text, related data, resource details, request parameters, headers, and other related details.
/// </summary>
public class RawTextInfo
{
    /// <summary>
    /// Defaults to the current server URI, read when the instance is created.
    /// </summary>
    public string BaseUrl { get; set; } = JaldaLinContext.Client.Servers.CurrentServerUri;
    public string Resource { get; set; }
    public RecordLayout Parameters { get; set; }
    /// <summary>
    /// Name and Value rows that supply parameter and header values.
    /// </summary>
    public DataTable ParamsData { get; set; }
    /// <summary>
    /// Name and Value rows written between the headers and the body.
    /// </summary>
    public DataTable Info { get; set; }
    public string Text { get; set; }
    public bool IsRequest { get; set; }
    public RestMethod Method { get; set; }
    public string ContentType { get; set; }
    public string HttpStatus { get; set; }
}
