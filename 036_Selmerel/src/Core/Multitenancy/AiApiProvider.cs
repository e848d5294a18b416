/*
 * Immutable configuration records for the relational and vector stores, the service bus, metrics
 * ports and a certificate. RepoDbInfo pairs the two store configs, which share connection fields
 * through BaseRepoConfig.
 */
namespace Selmerel.Core.Multitenancy;

public record RepoDbInfo(LorlaviaRepoConfig Lorlavia, VectorRepoConfig Vector);

public abstract record BaseRepoConfig(string Server, string User, string Password, string DataProvider);

/// <summary>
/// Parameters named like BaseRepoConfig's are forwarded to its constructor, so each reuses the
/// inherited property instead of getting a new one.
/// </summary>
public record LorlaviaRepoConfig(
    string Server,
    string User,
    string Password,
    string LandlordDatabase,
    string DataProvider,
    string Schema,
    string TenantDefaultDbName,
    int TenantLimitPerDb,
    TenantIsolation DefaultTenantIsolation,
    string TenantDbAdditionalConnectionString)
    : BaseRepoConfig(Server, User, Password, DataProvider);

public record VectorRepoConfig(
    string Server,
    string User,
    string Password,
    string DefaultDbName,
    string DataProvider)
    : BaseRepoConfig(Server, User, Password, DataProvider);

public record AzureServiceBusConfig(string ConnectionString)
{
    /// <summary>
    /// Lets the record be created without arguments, with an empty connection string.
    /// </summary>
    public AzureServiceBusConfig() : this(string.Empty) {}
}

public record PrometheusConfiguration(
    int ListenerPort,
    int WorkerPort,
    int LandlordPort,
    int JobsorchestratorPort,
    int AIServicePort,
    int PrometheusPort);

public record CertificateSettings(string FileName, string Password)
{
    /// <summary>
    /// Redeclaring the properties with setters makes them mutable, unlike the init-only properties
    /// of other positional records here.
    /// </summary>
    public string FileName { get; set; } = FileName;
    public string Password { get; set; } = Password;
}
