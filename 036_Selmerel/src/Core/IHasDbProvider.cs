/*
 * Gets or sets which database provider type an object targets.
 */
namespace Selmerel.Core;

public interface IHasDbProvider
{
    DataProviderType DbProviderType { get; set; }
}
