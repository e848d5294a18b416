/*
 * Marks components that need a separate Configure step.
 */
namespace Selmerel.AnalyticsInstallManager;

internal interface IRequiresConfiguration
{
    void Configure();
}
