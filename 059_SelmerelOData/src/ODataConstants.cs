/*
 * Names used in OData payloads and requests: the value and @odata.context/@odata.nextLink
 * properties, the $metadata segment, the OData-Version header with its 4.0 value, and the path
 * separator.
 */
namespace Selmerel.OData;

public static class ODataConstants
{
    public const string value                        = "value";
    public const string OdataContext                 = "@odata.context";
    public const string NextLink                     = "@odata.nextLink";
    public const string Metadata                     = "$metadata";
    public const string QueryId                      = "qi";
    public const string ODataVersion                 = "OData-Version";
    public const string ODataVersionNumber           = "4.0";
    public const string EntitySet                    = "EntitySet";

    public const char Slash = '/';
}
