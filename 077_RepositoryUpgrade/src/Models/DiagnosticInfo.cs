/*
 * Collects what is known at the moment an upgrade fails (the database connection settings, the
 * config file paths that were found, the last exception and a message) and renders it as plain
 * text for copying or logging. BuildFullReport produces the whole text: a header, then the message
 * and the exception chain when they are set, then FormatDiagnosticInfo's sections on environment,
 * application context, paths, database and expected folders. FormatStackTrace gives only the
 * exception part. The path and expected-folder lookups go through SafeGetValue, so one failing
 * value is written as an error note and the rest of the report is still produced.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Selmerel.Core;

namespace RepositoryUpgrade.Models
{
    /// <summary>
    /// Contains diagnostic information collected during upgrade for error reporting.
    /// </summary>
    public class DiagnosticInfo
    {
        public DatabaseInfo DatabaseInfo { get; set; }
        public string ServerAdminConfigPath { get; set; }
        public string ServerDbInfoPath { get; set; }
        public string ConfigFilePath { get; set; }
        public Exception LastException { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Set once in local time when the object is created, so the report header shows creation
        /// time rather than the time the report is built.
        /// </summary>
        public DateTime Timestamp { get; set; } = DateTime.Now;

        /// <summary>
        /// Builds a comprehensive error report string for clipboard/logging.
        /// </summary>
        public string BuildFullReport()
        {
            var sb = new StringBuilder();

            sb.AppendLine("========================================");
            sb.AppendLine("SELMEREL REPOSITORY UPGRADE - ERROR REPORT");
            sb.AppendLine($"Generated: {Timestamp:yyyy-MM-dd HH:mm:ss}");
            sb.AppendLine("========================================");
            sb.AppendLine();

            // The message and exception sections are left out entirely when unset, but the
            // diagnostic section is written in every case.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                sb.AppendLine("ERROR MESSAGE:");
                sb.AppendLine(ErrorMessage);
                sb.AppendLine();
            }

            if (LastException != null)
            {
                sb.AppendLine("EXCEPTION DETAILS:");
                sb.AppendLine(FormatException(LastException));
                sb.AppendLine();
            }

            sb.AppendLine("DIAGNOSTIC INFORMATION:");
            sb.AppendLine(FormatDiagnosticInfo());

            return sb.ToString();
        }

        /// <summary>
        /// Formats just the detailed exception information.
        /// </summary>
        public string FormatStackTrace()
        {
            // Returns a fixed placeholder instead of an empty string when nothing was captured, so
            // a caller can display the result directly.
            if (LastException == null)
            {
                return "(No exception captured)";
            }

            return FormatException(LastException);
        }

        /// <summary>
        /// Formats exception with inner exception chain.
        /// </summary>
        private static string FormatException(Exception exception)
        {
            var sb = new StringBuilder();

            var current = exception;
            var depth = 0;

            // Walks the InnerException chain from outer to inner; an exception wrapping one inner
            // exception yields two blocks, the second headed "Inner Exception (Level 1)".
            while (current != null)
            {
                if (depth > 0)
                {
                    sb.AppendLine($"\n--- Inner Exception (Level {depth}) ---");
                }

                sb.AppendLine($"Type: {current.GetType().FullName}");
                sb.AppendLine($"Message: {current.Message}");
                sb.AppendLine("\nStack Trace:");
                // StackTrace is null for an exception that was created but never thrown, hence the
                // placeholder.
                sb.AppendLine(current.StackTrace ?? "(No stack trace available)");

                current = current.InnerException;
                depth++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Formats environment and path information for diagnostics.
        /// </summary>
        public string FormatDiagnosticInfo()
        {
            var sb = new StringBuilder();

            sb.AppendLine("=== ENVIRONMENT ===");
            sb.AppendLine($"OS Version: {Environment.OSVersion}");
            sb.AppendLine($"64-bit OS: {Environment.Is64BitOperatingSystem}");
            sb.AppendLine($"64-bit Process: {Environment.Is64BitProcess}");
            sb.AppendLine($".NET Version: {Environment.Version}");
            sb.AppendLine($"Machine Name: {Environment.MachineName}");
            sb.AppendLine($"User Name: {Environment.UserName}");
            sb.AppendLine($"Current Directory: {Environment.CurrentDirectory}");
            sb.AppendLine();

            sb.AppendLine("=== APPLICATION CONTEXT ===");
            sb.AppendLine($"Product Type: {JaldaLinContext.ProductType}");
            sb.AppendLine($"Is Server: {JaldaLinContext.IsServer}");
            sb.AppendLine($"Is Cloud Deployment: {JaldaLinContext.IsCloudDeployment}");
            sb.AppendLine($"Is Windows: {JaldaLinContext.IsWindows}");
            sb.AppendLine();

            sb.AppendLine("=== PATHS ===");
            // The null-conditional on Paths turns a missing paths object into "(null)", while
            // SafeGetValue catches anything the context property itself throws.
            sb.AppendLine($"SystemFilePath: {SafeGetValue(() => JaldaLinContext.Paths?.SystemFilePath)}");
            sb.AppendLine($"StagingDirectory: {SafeGetValue(() => JaldaLinContext.Paths?.StagingDirectory)}");
            sb.AppendLine($"CommonApplicationData: {SafeGetValue(() => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData))}");
            sb.AppendLine($"ApplicationData: {SafeGetValue(() => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))}");
            sb.AppendLine($"Entry Assembly: {SafeGetValue(() => Assembly.GetEntryAssembly()?.FullName)}");
            sb.AppendLine($"Entry Assembly Location: {SafeGetValue(() => Assembly.GetEntryAssembly()?.Location)}");
            sb.AppendLine();

            sb.AppendLine("=== DATABASE INFO ===");
            if (DatabaseInfo != null)
            {
                sb.AppendLine($"DataProvider: {DatabaseInfo.DataProvider}");
                sb.AppendLine($"Server: {DatabaseInfo.Server}");
                sb.AppendLine($"Port: {DatabaseInfo.Port}");
                sb.AppendLine($"Database: {DatabaseInfo.Database}");
                sb.AppendLine($"Schema: {DatabaseInfo.Schema}");
                sb.AppendLine($"UseWindowsAuth: {DatabaseInfo.UseWindowsAuthentication}");
                // Only whether the encrypted credentials are non-empty is written, so their
                // contents do not appear in the report.
                sb.AppendLine($"Has EncryptedUser: {!string.IsNullOrEmpty(DatabaseInfo.EncryptedUser)}");
                sb.AppendLine($"Has EncryptedPassword: {!string.IsNullOrEmpty(DatabaseInfo.EncryptedPassword)}");
            }
            else
            {
                sb.AppendLine("(Not available - failed before database info was loaded)");
            }
            sb.AppendLine();

            sb.AppendLine("=== CONFIG FILE PATHS ===");
            // Only null is replaced by a placeholder; an empty string prints as an empty value.
            sb.AppendLine($"ServerAdminConfig Path: {ServerAdminConfigPath ?? "(not found)"}");
            sb.AppendLine($"ServerDbInfo Path: {ServerDbInfoPath ?? "(not found)"}");
            sb.AppendLine($"Config File Used: {ConfigFilePath ?? "(not determined)"}");
            sb.AppendLine();

            sb.AppendLine("=== EXPECTED FOLDER LOCATIONS ===");
            // These mirror the folders that UpgradeService.GetPossibleConfigPaths and
            // SaveOrUpdateServerDbInfo build from the same app data directory and company name, so
            // the report shows where the configuration was expected.
            sb.AppendLine($"Data Services Server: {SafeGetValue(() => GetExpectedServerPath("Selmerel Data Services Server 11.2"))}");
            sb.AppendLine($"Integration Server: {SafeGetValue(() => GetExpectedServerPath("Selmerel Integration Server 11.2"))}");

            return sb.ToString();
        }

        private static string GetExpectedServerPath(string serverFolder)
        {
            return FilePath.Combine(
                Common.GetAppDataDirectory(),
                Common.GetCompanyName(),
                serverFolder);
        }

        /// <summary>
        /// Runs the getter inside the try so a throwing lookup becomes "(Error: message)" text and
        /// a null result becomes "(null)", which keeps the report building past any single failure.
        /// </summary>
        private static string SafeGetValue(Func<string> getValue)
        {
            try
            {
                return getValue() ?? "(null)";
            }
            catch (Exception ex)
            {
                return $"(Error: {ex.Message})";
            }
        }
    }
}
