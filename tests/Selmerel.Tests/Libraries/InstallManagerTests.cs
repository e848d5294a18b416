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
    private const string Packages = "/Downloads/InstallManager/";
    private const string PackagePath = Packages + "Installers/Python311.zip";
    private static readonly string Python = Path.Combine(InstallRoot, "Softwares/Python/bin/python3");

    private HttpListener _listener;
    private string _host;
    private readonly Dictionary<string, (Action<Stream> Write, long Length)> _files = new();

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
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                try
                {
                    if (!_files.TryGetValue(context.Request.Url.AbsolutePath, out var file))
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.ContentLength64 = file.Length;
                        if (context.Request.HttpMethod != "HEAD")
                            file.Write(context.Response.OutputStream);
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

    [TestCleanup]
    public void StopPackageServerAndDeleteInstall()
    {
        _listener.Close();
        // <temp>/Selmerel is also the product's own temp folder, which other tests keep using: only the downloads go.
        foreach (var path in _files.Keys)
            File.Delete(Path.Combine(Path.GetTempPath(), "Selmerel", Path.GetFileName(path)));
        foreach (var dir in new[] { InstallRoot, Path.Combine(Path.GetTempPath(), "SelmerelInstallManager") })
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
    }

    // Serves a file of the package folder, answered by the given writer; a path not served is 404.
    private void Serve(string path, Action<Stream> writeBody, long length) => _files[path] = (writeBody, length);

    private void Serve(string path, byte[] file) => Serve(path, body => body.Write(file), file.Length);

    // A zip of one program, stored as a Unix zip tool stores it: a regular file with mode 755.
    private static byte[] Zip(string entryName, string text)
    {
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        {
            var entry = archive.CreateEntry(entryName);
            entry.ExternalAttributes = Convert.ToInt32("100755", 8) << 16;
            using var writer = new StreamWriter(entry.Open());
            writer.Write(text);
        }
        return zip.ToArray();
    }

    private Process StartInstallManager(string operation, string component = "--no-reportminer-ocr")
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Selmerel.InstallManager.Cli.dll"));
        start.ArgumentList.Add(operation);
        start.ArgumentList.Add(component);
        start.Environment["SELMEREL_INSTALLER_HOST"] = _host;
        return Process.Start(start);
    }

    private (int ExitCode, string Out, string Error) Run(string operation, string component = "--no-reportminer-ocr")
    {
        using var process = StartInstallManager(operation, component);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        Assert.IsTrue(process.WaitForExit(60_000), "the install manager did not end");
        return (process.ExitCode, output, error.Result);
    }

    [TestMethod]
    public void APackageFromTheLocalPackageFolderIsInstalledAndUninstalled()
    {
        Serve(PackagePath, Zip("Python/bin/python3", "#!/bin/sh\necho Python 3.11.0\n"));

        var (exitCode, output, error) = Run("--install");

        Assert.AreEqual(0, exitCode, output + error);
        StringAssert.Contains(output, "Install completed successfully.");
        Assert.AreEqual("#!/bin/sh\necho Python 3.11.0\n", File.ReadAllText(Python));

        (exitCode, output, error) = Run("--uninstall");

        Assert.AreEqual(0, exitCode, output + error);
        StringAssert.Contains(output, "Uninstall completed successfully.");
        Assert.IsFalse(File.Exists(Python));
    }

    [TestMethod]
    public void APackageTheServerDoesNotHaveFailsTheInstallBeforeItIsInstalled()
    {
        // Nothing is served: the package's download is answered 404.
        var (exitCode, output, error) = Run("--install");

        Assert.AreEqual(1, exitCode, output + error);
        StringAssert.Contains(error, "404");
        Assert.IsFalse(output.Contains("Step: Installation"), output);
    }

    [TestMethod]
    public void TheOcrComponentsFfmpegKeepsTheModeItsZipGivesIt()
    {
        // Tesseract is skipped: /usr/local/bin/tesseract is there. The libraries script and ImageMagick's installer are run.
        var script = "#!/bin/sh\n"u8.ToArray();
        Serve(Packages + "Installers/ffmpeg-7.0.2-macosx10.9.zip", Zip("ffmpeg-7.0.2-essentials_build/bin/ffmpeg", "#!/bin/sh\n"));
        Serve(PackagePath, Zip("Python/bin/python3", "#!/bin/sh\n"));
        Serve(Packages + "Python-Libraries/OCRPackages_Mac.py", script);
        Serve(Packages + "Installers/ImageMagick-7.1.0-40-Q16-HDRI-x64-dll.dmg", script);

        var (exitCode, output, error) = Run("--install", "--no-python-ai");

        Assert.AreEqual(0, exitCode, output + error);
        var ffmpeg = Path.Combine(InstallRoot, "Softwares/ffmpeg-7.0.2-essentials_build/bin/ffmpeg");
        Assert.AreEqual((UnixFileMode)Convert.ToInt32("755", 8), File.GetUnixFileMode(ffmpeg));
    }

    [DllImport("libc", SetLastError = true)]
    private static extern int kill(int pid, int signal);

    private const int SIGINT = 2;

    [TestMethod]
    public void CtrlCDuringTheDownloadCancelsTheInstall()
    {
        // A slow package: 64 pieces of 16 KB, one every 100 ms.
        var piece = new byte[16 * 1024];
        Serve(PackagePath, body =>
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
