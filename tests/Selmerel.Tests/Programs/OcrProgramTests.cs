using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.Programs;

/// <summary>
/// The OCR program (Selmerel.OCR, part 032) started as a process with its own switches: -I the image, -O the
/// converted file, -S the scaling factor, -P the minimum PPI. The engine writes a searchable PDF, so the test
/// reads the converted file's text with pdftotext, as the engine's PdfToTextConverter reads PDFs. The program runs
/// with TMPDIR set to the test's folder: the engine keeps its results under the temp path, named after the source
/// file and its write time, and reuses one it finds there.
/// </summary>
[TestClass]
public class OcrProgramTests
{
    private string _dir;

    /// <summary>The program's build output: same configuration and framework as this test assembly.</summary>
    private static bool OnPath(string name) =>
        (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
            .Any(dir => dir.Length > 0 && File.Exists(Path.Combine(dir, name)));

    private (int ExitCode, string Output) Run(string fileName, params string[] args)
    {
        var start = new ProcessStartInfo(fileName) { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["TMPDIR"] = _dir;
        foreach (var arg in args)
            start.ArgumentList.Add(arg);
        using var process = Process.Start(start)!;
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        Assert.IsTrue(process.WaitForExit(120000), $"{fileName} did not end");
        return (process.ExitCode, output + error.Result);
    }

    private (int ExitCode, string Output) RunOcr(string source, string converted)
    {
        var dll = ServerTests.ProgramDll("Selmerel.OCR");
        Assert.IsTrue(File.Exists(dll), $"Selmerel.OCR is not built: {dll}");
        return Run("dotnet", dll, "-I", source, "-O", converted, "-S", "1", "-P", "300");
    }

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-ocr-").FullName;

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    [TestMethod]
    public void AnImageWithPrintedTextBecomesItsText()
    {
        if (!OnPath("tesseract"))
            Assert.Inconclusive("tesseract is not on PATH (Debian package tesseract-ocr).");
        var image = Path.Combine(ServerTests.RepositoryRoot, "tests", "Selmerel.Tests", "Programs", "Data", "printed-text.png");
        var converted = Path.Combine(_dir, "printed-text.pdf");

        var (exitCode, output) = RunOcr(image, converted);

        Assert.AreEqual(0, exitCode, output);
        Assert.IsTrue(File.Exists(converted), "The program wrote no converted file. " + output);
        var (_, text) = Run("pdftotext", converted, "-");
        StringAssert.Contains(Regex.Replace(text, @"\s+", " "), "Selmerel reads this");
    }

    [TestMethod]
    public void AMissingImageGivesTheEnginesErrorAndNoConvertedFile()
    {
        if (!OnPath("tesseract"))
            Assert.Inconclusive("tesseract is not on PATH (Debian package tesseract-ocr).");
        var converted = Path.Combine(_dir, "missing.pdf");

        var (exitCode, output) = RunOcr(Path.Combine(_dir, "missing.png"), converted);

        Assert.AreNotEqual(0, exitCode, output);
        StringAssert.Contains(output, "cannot read input file");
        Assert.IsFalse(File.Exists(converted));
    }

    [TestMethod]
    public void AFailedRunLeavesNoResultForTheNextRun()
    {
        if (!OnPath("tesseract"))
            Assert.Inconclusive("tesseract is not on PATH (Debian package tesseract-ocr).");
        var converted = Path.Combine(_dir, "missing.pdf");
        RunOcr(Path.Combine(_dir, "missing.png"), converted);

        var (exitCode, output) = RunOcr(Path.Combine(_dir, "missing.png"), converted);

        Assert.AreNotEqual(0, exitCode, output);
        Assert.IsFalse(File.Exists(converted), "The second run served the failed run's file. " + output);
    }
}
