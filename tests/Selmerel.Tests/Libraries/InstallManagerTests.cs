using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.Libraries;

[TestClass]
public class InstallManagerTests
{
    // Off Windows the manager installs under /Applications and downloads to <temp>/Selmerel (the test runs as root).
    private const string InstallRoot = "/Applications/Selmerel Software";
    private const string PackagePath = "/Downloads/InstallManager/Installers/Python311.zip";
    private static readonly string Python = Path.Combine(InstallRoot, "Softwares/Python/bin/python3");

    private HttpListener _listener;
    private string _host;

    [TestInitialize]
    public void StartPackageServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _host = $"http://127.0.0.1:{port}";
        _listener = new HttpListener();
        _listener.Prefixes.Add(_host + "/");
        _listener.Start();
    }

    [TestCleanup]
    public void StopPackageServerAndDeleteInstall()
    {
        _listener.Close();
        // <temp>/Selmerel is also the product's own temp folder, which other tests keep using: only the download goes.
        File.Delete(Path.Combine(Path.GetTempPath(), "Selmerel", "Python311.zip"));
        foreach (var dir in new[] { InstallRoot, Path.Combine(Path.GetTempPath(), "SelmerelInstallManager") })
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
    }

    // Serves the package folder: one path, answered by the given writer; anything else is 404.
    private void Serve(Action<Stream> writeBody, long length)
    {
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                try
                {
                    if (context.Request.Url.AbsolutePath != PackagePath)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.ContentLength64 = length;
                        if (context.Request.HttpMethod != "HEAD")
                            writeBody(context.Response.OutputStream);
                    }
                    context.Response.Close();
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        });
    }

    private static byte[] PythonPackage()
    {
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(archive.CreateEntry("Python/bin/python3").Open()))
            writer.Write("#!/bin/sh\necho Python 3.11.0\n");
        return zip.ToArray();
    }

    private Process StartInstallManager(string operation)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Selmerel.InstallManager.Cli.dll"));
        start.ArgumentList.Add(operation);
        start.ArgumentList.Add("--no-reportminer-ocr");
        start.Environment["SELMEREL_INSTALLER_HOST"] = _host;
        return Process.Start(start);
    }

    private (int ExitCode, string Out, string Error) Run(string operation)
    {
        using var process = StartInstallManager(operation);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        Assert.IsTrue(process.WaitForExit(60_000), "the install manager did not end");
        return (process.ExitCode, output, error.Result);
    }

    [TestMethod]
    public void APackageFromTheLocalPackageFolderIsInstalledAndUninstalled()
    {
        var package = PythonPackage();
        Serve(body => body.Write(package), package.Length);

        var (exitCode, output, error) = Run("--install");

        Assert.AreEqual(0, exitCode, output + error);
        StringAssert.Contains(output, "Install completed successfully.");
        Assert.AreEqual("#!/bin/sh\necho Python 3.11.0\n", File.ReadAllText(Python));

        (exitCode, output, error) = Run("--uninstall");

        Assert.AreEqual(0, exitCode, output + error);
        StringAssert.Contains(output, "Uninstall completed successfully.");
        Assert.IsFalse(File.Exists(Python));
    }

    [DllImport("libc", SetLastError = true)]
    private static extern int kill(int pid, int signal);

    private const int SIGINT = 2;

    [TestMethod]
    public void CtrlCDuringTheDownloadCancelsTheInstall()
    {
        // A slow package: 64 pieces of 16 KB, one every 100 ms.
        var piece = new byte[16 * 1024];
        Serve(body =>
        {
            for (var i = 0; i < 64; i++)
            {
                body.Write(piece);
                body.Flush();
                Thread.Sleep(100);
            }
        }, 64L * piece.Length);

        using var process = StartInstallManager("--install");
        var error = process.StandardError.ReadToEndAsync();
        var output = new List<string>();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null)
        {
            output.Add(line);
            if (line.StartsWith("[Download]"))
                break;
        }
        Assert.IsNotNull(line, string.Join("\n", output));

        Assert.AreEqual(0, kill(process.Id, SIGINT));
        output.Add(process.StandardOutput.ReadToEnd());
        Assert.IsTrue(process.WaitForExit(30_000), "the install manager did not end");

        Assert.AreEqual(2, process.ExitCode, string.Join("\n", output) + error.Result);
        StringAssert.Contains(string.Join("\n", output), "Operation cancelled.");
        Assert.IsFalse(File.Exists(Python));
    }
}
