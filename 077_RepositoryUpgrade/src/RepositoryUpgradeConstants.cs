/*
 * Shared string and character constants for the upgrade tool: user-facing messages and advisories,
 * resource name patterns for the provider-specific scripts, connection string fragments, and the
 * server folder and config file names. Several of these texts also appear as literals in
 * UpgradeService and DiagnosticInfo, so changing a value here does not change those copies.
 */
namespace RepositoryUpgrade;

internal static class RepositoryUpgradeConstants
{
    public const string CommandText = "\"SELECT * FROM [dbo].[User] WHERE Username=@username AND PasswordHash=@passwordHash;\"";
    public const string AtsignUsername = "@username";
    public const string AtsignPassword = "@password";
    public const string Username = "Username";
    public const string Password = "Password";
    /// <summary>
    /// The {0} placeholder takes the data provider type name;
    /// UpgradeService.GetRepositoryScriptStreams builds the same two manifest resource names by
    /// interpolating DataProviderType, and a resource that is not found yields an empty script
    /// there.
    /// </summary>
    public const string UpgradeRepositoryScript = "Selmerel.DataContracts.Resources.UpgradeRepository{0}.sql";
    public const string DefaultRepositoryScript = "Selmerel.DataContracts.Resources.UpgradeDefaultRepositoryData{0}.sql";
    public const string ScriptsFetchError = "Could not fetch scripts required to update repository.";
    public const string SelmerelRepositoryUpgrade = "Selmerel Repository Upgrade";
    public const string RepositoryUpdated = "Repository and server connection properties updated successfully.\n\nPlease restart the server.";
    public const string ServerConnectionPropertiesUpdated = "Server connection properties updated.";
    public const string OldServerConnectPropertiesCouldNotBeDeserialized = "Old server connect properties could not be deserialized.";
    public const string CouldNotUpgradeClusterRepository = "Could not upgrade Cluster Repository.";
    public const string DatabaseCouldNotConnect = "Upgrade Failed: Unable to connect to the repository database. Please ensure a proper database connection and try again.";
    public const string ServerAdminConfigNotFound = "Could not find server configuration file.\nPlease make sure that the server is configured to connect to a cluster repository prior to starting repository upgrade.";
    public const string ErrorFetchingServerInfo = "Error fetching database server information.\nPlease make sure the server is configured to connect to a repository database. This can be accomplished using the Configure menu in Server Explorer of the Client application.";
    public const string CouldNotParseDatabaseInformation = "Could not parse database information from server configuration file.";
    /// <summary>
    /// Meant for string.Format; the argument replaces {0} at the start of the message.
    /// </summary>
    public const string P0ForDatabaseConnectionNotFound = "{0} for database connection not found.";
    public const string InitialDialog = "This tool will upgrade existing Selmerel server repository to a newer version.\n\nA server restart will be required after the upgrade.";
    public const string RepositoryUpgradedServerConnectionUpgradeFailed = "Repository updated successfully but server connection properties could not be updated.\n\nPlease restart the server for repository update to take effect.";
    public const string ErrorDetails = "Error Details:";
    public const char Localhost = '.';
    public const string DataContracts = "Selmerel.DataContracts";
    /// <summary>
    /// Fragments that concatenate into a connection string, for example "Data Source=" + server +
    /// ";Initial Catalog=" + database, followed by either the integrated security part or the user
    /// id and password parts; HostQuery, DatabaseQuery and DatabasePort form the
    /// Host=...;Database=...;Port=... style instead.
    /// </summary>
    public const string DataSourceQuery = "Data Source=";
    public const string InitialCatalogQuery = ";Initial Catalog=";
    public const string IntegratedSecurityQuery = ";Integrated Security=SSPI; Trusted_Connection=true";
    public const string UserIdQuery = ";User id=";
    public const string PasswordQuery = ";Password=";
    public const string EncryptQuery = ";Encrypt=false;";
    public const string HostQuery = "Host=";
    public const string DatabaseQuery = ";Database=";
    public const string DatabasePort = ";Port=";
    /// <summary>
    /// A SQL Server data source takes its port after a comma, as in "server,1433", rather than
    /// through a separate Port key.
    /// </summary>
    public const string SqlServerDatabasePortSeprator = ",";
    public const char SemicolonQuery = ';';
    /// <summary>
    /// Folder names under the app data and company directory where the server config files are
    /// looked for and where SaveOrUpdateServerDbInfo writes ServerDbInfo.xml.
    /// </summary>
    public const string SelmerelDataServicesServer = "Selmerel Data Services Server 11.2";
    public const string SelmerelIntegrationServer = "Selmerel Integration Server 11.2";
    public const string DatabaseInfo = "DatabaseInfo";
    public const string ServerDbInfo = "ServerDbInfo";
    public const string ServerDbInfoXml = "ServerDbInfo.xml";
    public const string ServerConnectPropertiesGeneralXml = "ServerConnectPropertiesGeneral.xml";
    public const string ServerAdminConfigXml = "ServerAdminConfig.xml";
    /// <summary>
    /// Title and advisory texts for the pre-upgrade warnings shown before the upgrade starts.
    /// </summary>
    public const string AreasAffectedByUpgradeTitle = "AREAS AFFECTED BY 11.2 UPDATE";
    public const string AdvisoryPendingFileDrops = "Please make sure no file drop schedules are currently processing dropped files.  Any pending files will not be processed, and will need to be resubmitted after the upgrade.";
    public const string AdvisoryCatalogDeployments = "This upgrade will also remove any deployed Catalog items. You will need to re-deploy them after the upgrade.";
    public const string AdvisoryReleaseNotes = "Please see Release Notes for more info.";
}
