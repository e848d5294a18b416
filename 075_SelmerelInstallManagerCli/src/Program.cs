/*
 * Runs a prerequisite install, update or uninstall from the command line. Arguments are parsed
 * into an operation and two component switches, which fill an InstallationManagerOptions handed to
 * a PackageInstallProcessor. Main builds the package list, returns early when it holds no
 * operations, and otherwise awaits the run while console handlers print download and
 * per-prerequisite progress. Ctrl+C cancels a shared token instead of ending the process, and each
 * outcome maps to exit code 0, 1 or 2.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.AnalyticsInstallManager;

namespace Selmerel.InstallManager.Cli;

/// <summary>
/// CLI entry point for installing or uninstalling prerequisites without the UI.
/// </summary>
internal static class Program {
    /// <summary>
    /// Exit codes returned by Main. 0 also covers help output and a run with nothing to do, 1
    /// covers argument errors and any caught exception, and 2 covers a run cancelled from the
    /// console.
    /// </summary>
    private const int ExitSuccess = 0;
    private const int ExitFailure = 1;
    private const int ExitCancelled = 2;

    public static async Task<int> Main(string[] args) {
        // Help is checked before any other parsing. --help, -h or -? in any position prints usage
        // and exits with 0, even when other flags are present.
        if (ParseHelp(args)) {
            PrintUsage();
            return ExitSuccess;
        }

        (Operation? operation, bool reportMinerOcr, bool pythonAi) = ParseArgs(args);
        if (operation == null) {
            Console.Error.WriteLine("Specify --install or --uninstall. Use --help for usage.");
            return ExitFailure;
        }

        LogManager.Initialize(true);
        LogManager.Log($"CLI started: operation={operation}, reportminer-ocr={reportMinerOcr}, python-ai={pythonAi}");

        using CancellationTokenSource cts = new CancellationTokenSource();
        Console.CancelKeyPress += (_, e) => {
            // Setting Cancel keeps the process alive after Ctrl+C, so the token cancels and Main
            // can still close the log and return 2.
            e.Cancel = true;
            LogManager.Log("Cancellation requested (Ctrl+C)");
            cts.Cancel();
        };

        try {
            // The Python server component is always off here; only the two switches parsed from
            // the arguments are set.
            InstallationManagerOptions options = new InstallationManagerOptions {
                IsPythonServerInstallerChecked = false,
                IsReportMinerInstallerChecked = reportMinerOcr,
                IsPythonAIInstallerChecked = pythonAi
            };

            PackageInstallProcessor processor = new PackageInstallProcessor(cts);

            // Handlers are attached before the run starts so that progress raised during
            // RunProcessorAsync reaches the console.
            SubscribeProgress(processor, options);

            processor.BuildPackages(options, operation.Value);

            // TotalOperations is read after BuildPackages. A value of zero, for example from
            // --no-reportminer-ocr --no-python-ai, ends with success and runs nothing.
            if (options.TotalOperations == 0) {
                Console.Out.WriteLine("No packages to process. Enable at least one component (e.g. --reportminer-ocr).");
                LogManager.Close();
                return ExitSuccess;
            }

            await processor.RunProcessorAsync(operation.Value);

            // Cancellation is judged by the token rather than by the awaited result, so a Ctrl+C
            // that arrives late in the run still yields exit code 2.
            if (cts.Token.IsCancellationRequested) {
                Console.Out.WriteLine("Operation cancelled.");
                LogManager.Close();
                return ExitCancelled;
            }

            // Only Uninstall has its own message, so Update reports as an install.
            Console.Out.WriteLine(operation == Operation.Uninstall ? "Uninstall completed successfully." : "Install completed successfully.");
            LogManager.Close();
            return ExitSuccess;
        }
        catch (Exception ex) {
            LogManager.Log("CLI failed", ex);
            Console.Error.WriteLine($"Error: {ex.Message}");
            LogManager.Close();
            return ExitFailure;
        }
    }

    /// <summary>
    /// Subscribes to download progress and per-package completion for console logging.
    /// </summary>
    private static void SubscribeProgress(PackageInstallProcessor processor, InstallationManagerOptions options) {
        // ProgressChanged is a static event, so this handler sees every DownloadProgress report,
        // not only those tied to this processor.
        DownloadProgress.ProgressChanged += (_, e) => Console.Out.WriteLine($"[Download] {e.FileName} - {e.FormattedProgress}");
        // Handlers attach only to prerequisites present in Manager.Packages at the time of this
        // call.
        foreach (IPrerequisite prereq in processor.Manager.Packages.SelectMany(p => p.PreRequisites)) {
            prereq.DownloadStarted += (sender, _) => Console.Out.WriteLine($"[Download started] {sender}");
            prereq.InstallationStarted += (sender, _) => Console.Out.WriteLine($"[Installing] {sender}");
            prereq.UninstallationStarted += (sender, _) => Console.Out.WriteLine($"[Uninstalling] {sender}");
            prereq.SubProcessCompleted += (sender, _) => Console.Out.WriteLine($"[Completed] {sender}");
        }
    }

    private static bool ParseHelp(string[] args) {
        foreach (string arg in args) {
            if (arg is "--help" or "-?" or "-h") {
                return true;
            }
        }

        return false;
    }

    private static (Operation? operation, bool reportMinerOcr, bool pythonAi) ParseArgs(string[] args) {
        Operation? operation = null;
        // Both components default to on and are turned off only by the --no- flags.
        bool reportMinerOcr = true;
        bool pythonAi = true;

        // Flags are applied left to right and the last one wins. --install --uninstall gives
        // Uninstall, and --no-python-ai --python-ai leaves Python AI on. Unrecognised arguments
        // are ignored.
        for (int i = 0; i < args.Length; i++) {
            switch (args[i]) {
                case "--install":
                    operation = Operation.Install;
                    break;
                case "--uninstall":
                    operation = Operation.Uninstall;
                    break;
                case "--update":
                    operation = Operation.Update;
                    break;
                case "--reportminer-ocr":
                    reportMinerOcr = true;
                    break;
                case "--no-reportminer-ocr":
                    reportMinerOcr = false;
                    break;
                case "--python-ai":
                    pythonAi = true;
                    break;
                case "--no-python-ai":
                    pythonAi = false;
                    break;
            }
        }

        if (operation == null && args.Length > 0) {
            if (args[0] == "--uninstall") {
                operation = Operation.Uninstall;
            }
            else {
                operation = Operation.Install;
            }
        }

        // With no operation flag, including an empty argument list, the operation falls back to
        // Install.
        operation ??= Operation.Install;

        return (operation, reportMinerOcr, pythonAi);
    }

    private static void PrintUsage() {
        // The usage text lists --help and -?, while ParseHelp also accepts -h.
        Console.Out.WriteLine(@"Selmerel Install Manager CLI - Install or uninstall prerequisites from the command line.

Usage:
  Selmerel.InstallManager.Cli [options]

Operations:
  --install       Install prerequisites (default).
  --uninstall     Uninstall prerequisites.
  --update        Same as install (product update flow).

Components (default: all enabled for install):
  --reportminer-ocr     Include ReportMiner OCR prerequisites.
  --no-reportminer-ocr  Exclude ReportMiner OCR.
  --python-ai           Include Python AI prerequisites.
  --no-python-ai        Exclude Python AI.

Other:
  --help, -?      Show this help.

Logs are written to %TEMP%\SelmerelInstallManager\ and to the console.
Product type is read from ProductType.txt next to the executable.
");
    }
}
