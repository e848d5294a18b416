/*
 * Persisted Tenant row that holds connection, database, vector database and license data as XML
 * columns, plus storage and directory paths. AppConfig and CloudResource stay out of persistence.
 * AppConfig only supplies the default isolation when ServerDbInfo is absent. CreateDefaultTenant
 * builds an active tenant named default.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Newtonsoft.Json;

namespace Selmerel.DataContracts;

[PersistableTable("Tenant")]
public class TenantInfo : PersistableTableBase
{
    [PersistableColumnIgnore]
    public AppConfig AppConfig { get; set; }
    
    [PersistableColumnIgnore]
    public CloudResource CloudResource { get; set; }

    public string Description { get; set; }

    public long CurrentWorkerServerId { get; set; }

    /// <summary>
    /// Hidden from XML, JSON and column mapping, so its value lives only inside ServerDbInfo. The
    /// getter prefers ServerDbInfo.Isolation. With no ServerDbInfo it falls back to the configured
    /// default, and with no AppConfig it falls back to TenantIsolation.Database. A tenant built
    /// with the parameterless constructor therefore reads Database. Assigning requires ServerDbInfo
    /// to be set, because the value is written there.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    [PersistableColumnIgnore]
    public TenantIsolation Isolation
    {
        get => ServerDbInfo != null
            ? ServerDbInfo.Isolation
            : AppConfig?.RepoDbInfo.Lorlavia.DefaultTenantIsolation ?? TenantIsolation.Database;

        set => ServerDbInfo.Isolation = value;
    }

    public long CurrentListenerServerId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public ServerConnectProperties ServerConnectProperties { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public DatabaseInfo ServerDbInfo { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public DatabaseInfo VectorDbInfo { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public License License { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public LicenseTracker LicenseActivationTracking { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
    public Guid? OrganizationId { get; set; }

    [PersistableColumn]
    public string StorageContainer { get; set; }

    [PersistableColumn]
    public string DeploymentDirectory { get; set; }

    [PersistableColumn]
    public string StagingDirectory { get; set; }

    public TenantInfo()
    {
    }

    /// <summary>
    /// Creates empty connection properties and database info, so Isolation reads and writes through
    /// ServerDbInfo.
    /// </summary>
    public TenantInfo(UserSignUpDTO userSignUpDTO)
    {
        ServerConnectProperties = new ServerConnectProperties();
        ServerDbInfo = new();
    }

    public TenantInfo(AppConfig appConfig)
    {
        AppConfig = appConfig;
    }

    /// <summary>
    /// Builds an active tenant linked to the organization, with an empty description. ServerDbInfo
    /// and AppConfig stay null, so Isolation reads Database.
    /// </summary>
    public TenantInfo(Organization organization, string tenantName)
    {
        Name = tenantName;
        Description = "";
        ServerConnectProperties = new ServerConnectProperties();
        OrganizationId = organization.Id;
        IsActive = true;
    }

    public static TenantInfo CreateDefaultTenant(AppConfig appConfig)
    {
        return new TenantInfo(appConfig)
        {
            CreateDtTm = DateTime.Now,
            IsActive = true,
            Name = "default",
            ServerConnectProperties = new ServerConnectProperties(),
            DeploymentDirectory = null,
            StagingDirectory = null
        };
    }
}
