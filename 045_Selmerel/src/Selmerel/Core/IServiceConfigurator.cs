/*
 * Lets a component add its own registrations to a Microsoft.Extensions.DependencyInjection service
 * collection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.Core;

public interface IServiceConfigurator
{
    void ConfigureServices(IServiceCollection services);
}
