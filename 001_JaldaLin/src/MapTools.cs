/*
 * Helpers for naming maps: a default name from the map count, and a popup that returns the entered
 * name.
 */
using System.Threading.Tasks;

namespace JaldaLin;

public static class MapTools
{
    /// <summary>
    /// With three maps this gives "Map 4"; if Maps is null the lifted count is null and the name
    /// reads "Map ".
    /// </summary>
    public static string GenerateMapName() => $"Map {MapService.Instance.Maps?.Count + 1}";

    public static async Task<string?> GetName(string? name = null)
    {
        if (string.IsNullOrEmpty(name))
            name = GenerateMapName();
        var popup = new TextEntryPopup(true)
        {
            Title = "Enter map name",
            Text  = name,
        };
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        // Any result other than OK, such as a cancel, returns null; an OK with a cleared field
        // returns an empty string.
        if (result != PopupResult.OK)
            return null;

        return popup.Text;
    }
}
