using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using MultitenantRepositoryBuilder = Selmerel.DataTransfer.MultitenantRepositoryBuilder;
using RepositoryUpgrade.Models;

namespace RepositoryUpgrade.Services
{
    /// <summary>
    /// Service layer that contains all business logic for the upgrade process.
    /// </summary>
    public class UpgradeService
    {
        /// <summary>
        /// Loads database connection information from the server configuration file.
        /// </summary>
        /// <returns>Tuple containing the database info and the config file path used.</returns>
        public (DatabaseInfo DatabaseInfo, string ConfigFilePath) LoadDatabaseInfo()
        {
            // Stays null when the lookup throws, so the fallback search below gets a chance to
            // fill it in.
            string serverAdminConfigFilePath = null;

            try
            {
                serverAdminConfigFilePath = DbConnectionManager.GetServerAdminConfigFilePath();
            }
            catch (Exception)
            {
                // Not critical - just for diagnostics
            }

            // Not wrapped in a try, so a failure to read connection info propagates to the caller
            // while the path lookups around it cannot.
            var dbInfo = DbConnectionManager.GetDbInfo();

            // If config path is null/empty, try to find it from known paths
            if (string.IsNullOrEmpty(serverAdminConfigFilePath))
            {
                try
                {
                    // Takes the first existing file in the order GetPossibleConfigPaths yields, so
                    // Data Services Server paths win over Integration Server ones; null if none
                    // exist.
                    serverAdminConfigFilePath = GetPossibleConfigPaths()
                        .FirstOrDefault(p => Selmerel.Core.FilePath.FileExists(p, null));
                }
                catch (Exception)
                {
                    // Not critical - just for diagnostics
                }
            }

            // The path may still be null here; callers must handle a missing config path.
            return (dbInfo, serverAdminConfigFilePath);
        }

        /// <summary>
        /// Runs the repository upgrade or build operation with progress reporting.
        /// </summary>
        /// <param name="dbInfo">Database connection information.</param>
        /// <param name="progress">Progress reporter for updating UI.</param>
        /// <param name="isUpgrade">True for upgrade operation, false for build operation.</param>
        /// <returns>Result indicating success or failure.</returns>
        public async Task<UpgradeResult> RunUpgradeAsync(DatabaseInfo dbInfo, IProgress<UpgradeProgress> progress, bool isUpgrade = true)
        {
            var operationType = isUpgrade ? "upgrade" : "build";
            var operationTypeCapitalized = isUpgrade ? "Upgrade" : "Build";

            try
            {
                progress.Report(new UpgradeProgress(10, $"Initializing {operationType} process...", UpgradeStep.Initializing));

                // Gives the UI time to render the first progress message before work starts.
                await Task.Delay(300); // Brief delay for UI update

                // The returned script text is not used further here, but loading it still throws
                // if the resource assembly cannot be loaded, which aborts before any database
                // work.
                var scripts = GetRepositoryScriptStreams(dbInfo.DataProvider);

                progress.Report(new UpgradeProgress(30, "Building multi-tenant database...", UpgradeStep.BuildingMultiTenantDatabase));

                // The builder calls are synchronous, so they run on the thread pool to keep the UI
                // thread responsive.
                await Task.Run(() =>
                {
                    var repoBuilder = new MultitenantRepositoryBuilder(dbInfo, new AppConfig(), null);
                    repoBuilder.BuildMultiTenantDb(isUpgrade);
                });

                // Runs only after the multi-tenant database step has finished, since each step is
                // awaited in turn.
                progress.Report(new UpgradeProgress(60, "Building tenant repository...", UpgradeStep.BuildingTenantRepository));

                await Task.Run(() =>
                {
                    // A fresh builder is created for each step, so no state carries over from the
                    // previous builder instance.
                    var repoBuilder = new MultitenantRepositoryBuilder(dbInfo, new AppConfig(), null);
                    repoBuilder.BuildTenantRepoAndAddToMultiTenantDb(isUpgrade);
                });

                progress.Report(new UpgradeProgress(85, "Updating server configuration...", UpgradeStep.UpdatingServerConfiguration));

                // Configuration files are rewritten only after both database steps succeed; a
                // failure in either leaves them untouched.
                await Task.Run(() => SaveOrUpdateServerDbInfo(dbInfo));

                progress.Report(new UpgradeProgress(100, $"{operationTypeCapitalized} completed successfully!", UpgradeStep.Completed));

                return UpgradeResult.Successful(
                    "Repository and server connection properties updated successfully.\n\n" +
                    "Please restart the server.");
            }
            catch (Exception ex)
            {
                // Percent is reset to 0 on failure, so the bar empties rather than freezing at the
                // last step.
                progress.Report(new UpgradeProgress(0, $"{operationTypeCapitalized} failed", UpgradeStep.Failed));
                return UpgradeResult.Failed(GetFriendlyErrorMessage(ex), ex);
            }
        }

        /// <summary>
        /// Converts technical exceptions into user-friendly error messages.
        /// </summary>
        private static string GetFriendlyErrorMessage(Exception ex)
        {
            // Check for common error patterns
            if (ex.Message.Contains("path1") || ex.Message.Contains("path"))
            {
                // Checked first because "path" also matches messages containing "path1"; any
                // message mentioning "path" is reported as a missing config file, even when the
                // real cause is different.
                return "Could not find server configuration file.\n" +
                       "Please make sure that the server is configured to connect to a cluster repository " +
                       "prior to starting repository upgrade.";
            }

            if (ex is FileNotFoundException)
            {
                return "Could not find server configuration file.\n" +
                       "Please make sure that the server is configured to connect to a cluster repository " +
                       "prior to starting repository upgrade.";
            }

            // Case-insensitive match; any message mentioning a connection or database falls here,
            // even when the real cause is different.
            if (ex.Message.Contains("connection", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains("database", StringComparison.OrdinalIgnoreCase))
            {
                return "Upgrade Failed: Unable to connect to the repository database. " +
                       "Please ensure a proper database connection and try again.";
            }

            // Generic error message for unhandled exceptions
            return "Could not upgrade Cluster Repository.";
        }

        /// <summary>
        /// Saves the upgraded database connection info to the server configuration file.
        /// Creates the directory if it doesn't exist (required for upgrade scenarios).
        /// </summary>
        private static void SaveOrUpdateServerDbInfo(DatabaseInfo dbInfo)
        {
            // Ensure directory exists before saving config files.
            // This is required for upgrade scenarios where the directory may not exist.
            string dataPath = null;
            // A throw here is swallowed and handled by the fallback path below.
            try
            {
                dataPath = FilePath.GetDirectoryName(DbConnectionManager.GetServerAdminConfigFilePath(), true);
            }
            catch
            {
                // Directory doesn't exist - we'll create it below
            }

            // Falls back to the Integration Server folder only, never the Data Services Server
            // one.
            if (string.IsNullOrEmpty(dataPath))
            {
                // Construct path manually for upgrade scenarios
                dataPath = FilePath.Combine(
                    Common.GetAppDataDirectory(),
                    Common.GetCompanyName(),
                    "Selmerel Integration Server 11.2");
            }

            if (!Directory.Exists(dataPath))
            {
                // Needed so the config files can be written into a folder that may not exist yet.
                Directory.CreateDirectory(dataPath);
            }

            var serverDbInfoFileName = FilePath.Combine(dataPath, "ServerDbInfo.xml");

            // Set up tenant DB info with updated connection details
            var multiTenantDbBuilder = new MultitenantRepositoryBuilder(dbInfo, new AppConfig(), null);
            // Connection info files are generated for the default tenant only.
            var defaultTenant = TenantInfo.CreateDefaultTenant(new AppConfig());
            var tenantDbInfo = multiTenantDbBuilder.SetupTenantDbInfo(defaultTenant.Name);

            ServerConnectionInfoArchitectureUpgradeManager.CreateServerConnectionInfoFiles(
                tenantDbInfo, serverDbInfoFileName);
        }

        /// <summary>
        /// Gets the list of possible server config file paths for diagnostics.
        /// </summary>
        private static IEnumerable<string> GetPossibleConfigPaths()
        {
            var basePath = FilePath.Combine(
                Common.GetAppDataDirectory(),
                Common.GetCompanyName());

            // Check both Data Services Server and Integration Server paths
            yield return FilePath.Combine(basePath, "Selmerel Data Services Server 11.2", "ServerAdminConfig.xml");
            // Both file names are checked per server folder, so a folder holding only
            // ServerDbInfo.xml still counts as found.
            yield return FilePath.Combine(basePath, "Selmerel Data Services Server 11.2", "ServerDbInfo.xml");
            yield return FilePath.Combine(basePath, "Selmerel Integration Server 11.2", "ServerAdminConfig.xml");
            yield return FilePath.Combine(basePath, "Selmerel Integration Server 11.2", "ServerDbInfo.xml");
        }

        /// <summary>
        /// Reads the SQL scripts for repository upgrade based on the database provider.
        /// </summary>
        private static IEnumerable<string> GetRepositoryScriptStreams(DataProviderType type)
        {
            List<string> scripts = new List<string>();
            List<string> scriptStrings = new List<string>();

            // Resource names are formed from the provider enum name, so they must match the
            // embedded resource names exactly.
            scripts.Add($"Selmerel.DataContracts.Resources.UpgradeRepository{type}.sql");
            scripts.Add($"Selmerel.DataContracts.Resources.UpgradeDefaultRepositoryData{type}.sql");

            var scriptStreams = new List<Stream>();
            // The scripts are embedded in the library assembly (Selmerel), which holds Selmerel.DataContracts.
            var resourceAssembly = typeof(Repository).Assembly;

            if (resourceAssembly != null)
            {
                scripts.ForEach(script =>
                {
                    // A missing resource gives a null stream, which BuildScriptString turns into
                    // an empty string instead of throwing.
                    scriptStreams.Add(resourceAssembly.GetManifestResourceStream(script));
                });

                scriptStreams.ForEach(stream =>
                {
                    scriptStrings.Add(BuildScriptString(stream));
                });
            }

            return scriptStrings;
        }

        /// <summary>
        /// Builds a SQL script string from a stream.
        /// </summary>
        private static string BuildScriptString(Stream scriptStream)
        {
            // Null comes from a resource name that was not found.
            if (scriptStream == null)
            {
                return string.Empty;
            }

            return ReadScript(scriptStream);
        }

        /// <summary>
        /// Reads all content from a stream and returns as string.
        /// </summary>
        private static string ReadScript(Stream scriptStream)
        {
            // Disposes the passed-in stream, so callers must not reuse it after reading.
            using (var stream = scriptStream)
            using (var streamReader = new StreamReader(stream))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
