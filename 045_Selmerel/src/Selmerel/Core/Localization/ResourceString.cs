/*
 * Holds a source text with its translations and the places it occurs.
 */
namespace Selmerel.Core.Localization;

/// <summary>
/// Represents a Translatable String
/// </summary>
public class ResourceString
{
    private readonly object _Locker = new object();
    public List<CultureString> CultureStrings = new List<CultureString>();
    public List<ResourceLocation> Locations = new List<ResourceLocation>();

    public string Text;

    internal void AddLocation(ResourceLocation location)
    {
        // The lock lets several callers add locations to one entry at once.
        lock (_Locker)
        {
            Locations.Add(location);
        }
    }
}
