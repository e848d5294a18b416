/*
 * Gets or sets the database provider manager an object uses.
 */
namespace Selmerel.Core;

public interface IHasDbProviderManager
{
    IDbProviderManager DbProviders { get; set; }
}
