
namespace Selmerel.Transfer.Dataflow.Tests;

/// <summary>
/// Base class for all tests.
/// </summary>
public abstract class BaseTester
{
    private readonly string _testDirectory;

    /// <summary>
    /// Resolves to the folder above the build output, so test data is found beside the project
    /// rather than in bin.
    /// </summary>
    static string BaseDirectory => GetUntilBin(AppDomain.CurrentDomain.BaseDirectory);

    /// <summary>
    /// The target directory for the tests.
    /// </summary>
    protected string TestDataDirectory
    {
        get => Path.Combine(BaseDirectory, _testDirectory);
        init => _testDirectory = value;
    }

    /// <summary>
    /// Returns the part of the path before "bin".
    /// </summary>
    protected static string GetUntilBin(string path)
    {
        // The first "bin" in the path wins, even inside a folder name; with no match IndexOf
        // returns -1 and Substring throws.
        var index = path.IndexOf("bin", StringComparison.OrdinalIgnoreCase);
        return path.Substring(0, index);
    }
    protected static Stream CreateReadStream(string filePath, Selmerel.Core.IFileContext? context)
    {
        return Selmerel.Core.CPFileStream.CreateRead(filePath, context);
    }
}
