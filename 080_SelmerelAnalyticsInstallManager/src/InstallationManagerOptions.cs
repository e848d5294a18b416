/*
 * Holds the user's component choices and the run's operation total, and on construction sets
 * ProductName from a text file beside the executing assembly. The installer paths under the temp
 * folder are rebuilt from Path.GetTempPath on each access.
 */
using System;
using System.IO;
using System.Reflection;

namespace Selmerel.AnalyticsInstallManager
{
    public class InstallationManagerOptions
    {
        public bool IsReportMinerInstallerChecked { get; set; }
        public bool IsPythonServerInstallerChecked { get; set; }
        public bool IsPythonAIInstallerChecked { get; set; }
        public bool IsAutoMlInstallerChecked { get; set; }
        /// <summary>
        /// Set by InstallationManager.BuildPackage from the chosen packages' prerequisites.
        /// </summary>
        public int TotalOperations { get; set; }
        public ProductType ProductName { get; set; }
        /// <summary>
        /// Both paths share one temp subfolder, and FullInstallerPath is the fixed installer file
        /// inside DownloadedInstallerPath.
        /// </summary>
        public string DownloadedInstallerPath => Path.Combine(Path.GetTempPath(), "SelmerelUpdates");
        private string InstallerName => "Dataprep.exe";
        public string FullInstallerPath => Path.Combine(Path.GetTempPath(), "SelmerelUpdates", InstallerName);

        public InstallationManagerOptions()
        {
            // Construction logs through LogManager, which opens the log with console output off if
            // nothing has initialized it yet.
            this.ProductName = AssignProductType();
        }

        private ProductType AssignProductType()
        {
            var productType = ReadFile();

            // The whole file text must equal a case exactly. A missing file yields an empty
            // string, and extra whitespace or a trailing newline also fall through to
            // ProductType.None.
            return productType switch
            {
                "Lorlavia" => ProductType.LorlaviaIntegrator,
                "Lorlavia Full" => ProductType.LorlaviaFull,
                "ReportMiner" => ProductType.ReportMiner,
                "ReportMiner Express" => ProductType.ReportMinerExpress,
                "Data Warehousing" => ProductType.DataWarehousing,
                "Integration Server" => ProductType.IntegrationServer,
                "Data Services Server" => ProductType.DataServices,
                "DataPrep" => ProductType.DataPrep,
                "DataPrepCloud_Production" => ProductType.DataPrepCloud_Production,
                "DataPrepCloud_Testing" => ProductType.DataPrepCloud_Testing,
                "DataPrepCloud_Staging" => ProductType.DataPrepCloud_Staging,
                "ReportMinerCloud" => ProductType.ReportMinerCloud,
                "DataPrep Express" => ProductType.DataPrepExpress,
                _ => ProductType.None,
            };
        }

        private string ReadFile()
        {
            var executablePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // If the assembly has no directory, Combine yields the bare file name, which resolves
            // against the current working directory.
            string productTypeFilePath = Path.Combine(executablePath ?? string.Empty, "ProductType.txt");
            LogManager.Log($"Looking for ProductType.txt at: {productTypeFilePath}");
            LogManager.Log($"Executable directory: {executablePath}");
            LogManager.Log($"Current working directory: {Environment.CurrentDirectory}");

            if (File.Exists(productTypeFilePath))
            {
                string productType = File.ReadAllText(productTypeFilePath);
                LogManager.Log($"Found ProductType.txt with content: {productType}");
                return productType;
            }
            else
            {
                LogManager.Log($"ProductType.txt not found at: {productTypeFilePath}");
                return string.Empty;
            }
        }
    }
}
