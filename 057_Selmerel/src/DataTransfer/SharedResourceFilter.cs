/*
 * Selects which connection sources GetConnections loads and merges.
 */
namespace Selmerel.DataTransfer;

public class SharedResourceFilter
{
    public bool DocumentConnections { get; set; }
    public bool ProjectConnections { get; set; }
    public bool CatalogConnections { get; set; }

    /// <summary>
    /// Builds a new instance with every source enabled on each access.
    /// </summary>
    public static SharedResourceFilter NoFilter =>
        new()
        {
            DocumentConnections = true,
            ProjectConnections = true,
            CatalogConnections = true
        };
}
