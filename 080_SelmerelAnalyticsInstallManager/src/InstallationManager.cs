/*
 * Builds and runs install or uninstall jobs over a list of packages chosen by option flags.
 * Options must be set before BuildPackage, which appends one package per checked flag in a fixed
 * order and stores an operation count in Options.TotalOperations. InstallPackagesAsync finishes
 * the download pass before installing any package. Each loop sets CurrentPackage as it goes and
 * stops before the next package once the token is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.AnalyticsInstallManager
{
    public class InstallationManager
    {
        private readonly CancellationToken _cancelToken;
        public InstallationManagerOptions Options { get; set; }

        public List<Package> Packages = new();
        public Package CurrentPackage { get; private set; }
        /// <summary>
        /// Holds the prerequisites already counted. Like Packages, it persists across BuildPackage
        /// calls, and membership follows whatever equality the prerequisite types define.
        /// </summary>
        private readonly HashSet<IPrerequisite> _prereqsSet = new();

        public InstallationManager(CancellationToken cancelToken)
        {
            _cancelToken = cancelToken;
        }

        public void BuildPackage(Operation selectedOperation)
        {
            // Without options nothing is built and TotalOperations keeps its old value.
            if (Options == null)
                return;

            var packageBuilder = new PackageBuilder() { Options = Options };
            if (Options.IsPythonServerInstallerChecked)
                Packages.Add(packageBuilder.BuildPythonServerPackage(_cancelToken));

            if (Options.IsReportMinerInstallerChecked)
                Packages.Add(packageBuilder.BuildReportMinerOCRPackage(_cancelToken));

            if (Options.IsPythonAIInstallerChecked)
                Packages.Add(packageBuilder.BuildPythonAIPackage(_cancelToken));

            Options.TotalOperations = ComputeOperations();
        }

        private int ComputeOperations()
        {
            var totalOperationCount = 0;

            // A new prerequisite costs 2 operations, or 4 if it needs libraries; a repeat adds 2
            // more only if it needs libraries. For example, two packages that both list library
            // prerequisite P, plus Q without libraries in the first package, give 4 + 2 + 2 = 8.
            foreach (var prerequisite in Packages.SelectMany(package => package.PreRequisites))
            {
                if (_prereqsSet.Contains(prerequisite))
                {
                    totalOperationCount += prerequisite is IRequiresLibraries ? 2 : 0;
                    continue;
                }

                totalOperationCount += (prerequisite is IRequiresLibraries) ? 4 : 2;
                _prereqsSet.Add(prerequisite);
            }

            return totalOperationCount;
        }

        public async Task InstallPackagesAsync()
        {
            // Only Windows downloads here; on other platforms installation starts directly.
            if (PlatformDetector.IsWindows)
                await DownloadAllAsync();

            // Cancelling during the downloads skips installation entirely.
            if (_cancelToken.IsCancellationRequested)
                return;

            InstallAll();
        }

        private async Task DownloadAllAsync()
        {
            foreach (var package in Packages)
            {
                if (_cancelToken.IsCancellationRequested)
                    return;

                CurrentPackage = package;
                await package.DownloadItemsAsync(_cancelToken);
            }
        }

        private void InstallAll()
        {
            foreach (var package in Packages)
            {
                if (_cancelToken.IsCancellationRequested)
                    return;

                CurrentPackage = package;
                package.InstallItems(_cancelToken);
            }
        }

        public void UninstallPackages()
        {
            foreach (var package in Packages)
            {
                if (_cancelToken.IsCancellationRequested)
                    return;

                CurrentPackage = package;
                package.UninstallItems(_cancelToken);
            }
        }
    }
}
