/*
 * Assembles the named prerequisite groups, creating each installer through InstallerFactory with
 * the shared cancellation token. The order of the AddPrereq calls is the order in which Package
 * later downloads and installs the items.
 */
using System.Threading;

namespace Selmerel.AnalyticsInstallManager;

internal class PackageBuilder
{
    public InstallationManagerOptions? Options { get; set; }

    public Package BuildPythonServerPackage(CancellationToken cancelToken)
    {
        var package = new Package { PrerequisiteGroupDisplayName = "Prerequisites for Python Server" };

        package.AddPrereq(InstallerFactory.CreatePyServerInstaller(cancelToken));
        package.AddPrereq(InstallerFactory.CreateTesseractInstaller(cancelToken));
        package.AddPrereq(InstallerFactory.CreateImageMagickInstaller(cancelToken));
        package.AddPrereq(InstallerFactory.CreateFfmpegInstaller(cancelToken));            

        return package;
    }

    public Package BuildReportMinerOCRPackage(CancellationToken cancelToken)
    {
        var package = new Package { PrerequisiteGroupDisplayName = "Prerequisites for ReportMiner OCR" };
        package.AddPrereq(InstallerFactory.CreateFfmpegInstaller(cancelToken));

        // Only the Python installer in this group gets a libraries script: Windows picks
        // OCRPackages_311.py and any other platform picks OCRPackages_Mac.py. Both come from the
        // same ReportMiner libraries URL.
        var pythonLibsFileName = PlatformDetector.IsWindows ? "OCRPackages_311.py" : "OCRPackages_Mac.py";
        var pythonInstaller = InstallerFactory.CreatePyInstaller(cancelToken, InstallerUrls.PythonLibrariesRm, pythonLibsFileName);
        package.AddPrereq(pythonInstaller);

        package.AddPrereq(InstallerFactory.CreateTesseractInstaller(cancelToken));
        package.AddPrereq(InstallerFactory.CreateImageMagickInstaller(cancelToken));

        return package;
    }

    public Package BuildPythonAIPackage(CancellationToken cancelToken)
    {
        // The AI Python installer is created without a libraries URL or file name, so both stay
        // null.
        var package = new Package { PrerequisiteGroupDisplayName = "Prerequisites for Python AI" };

        package.AddPrereq(InstallerFactory.CreatePyAIInstaller(cancelToken));

        return package;
    }
}
