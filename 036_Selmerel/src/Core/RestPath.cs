/*
 * Holds a URL template and its operations; Name mirrors UrlTemplate and ignores writes, so
 * CanCompare only needs a non-blank template.
 */
namespace Selmerel.Core;

public class RestPath : INamed
{
    public string UrlTemplate { get; set; }
    public bool CanCompare => !string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(UrlTemplate);
    public string Name
    {
        get => UrlTemplate;
        set { }
    }
    public NamedObjectList<RestOperation> Operations { get; set; } = [];
}
