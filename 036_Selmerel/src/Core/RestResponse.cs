/*
 * Describes one REST response: its status code, format and body as a MetaObject, with Description
 * doubling as Name. Setting ResponseBody converts an AObject's Top into ResponseMeta, and reading
 * it always gives null.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace Selmerel.Core;

public class RestResponse : INamed
{
    public string Description { get; set; }
    public int HttpCode { get; set; }

    public AObject ResponseBody
    {
        get
        {
            return null;
        }
        set
        {
            if (value != null)
            {
                ResponseMeta = value.Top.ToMeta();
            }
        }
    }
    public RestFormatType ResponseFormat { get; set; }
    public MetaObject ResponseMeta { get; set; }

    public string Name
    {
        get => Description;
        set => Description = value;
    }
}
