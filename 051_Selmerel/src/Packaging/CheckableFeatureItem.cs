/*
 * A feature list entry with a display name, a checked state and its package module.
 */
namespace Selmerel.Packaging;

public record CheckableFeatureItem
{
    public string Name { get; set; }

    public bool IsChecked { get; set; }

    internal IPackageFeatureGroup Package { get; set; }
}
