/*
 * Works out, per operating system, where the Python interpreter, its shared library, the
 * dependency folder, the virtual environment, the shared assets and the package cache live. The
 * bundled scripts folder sits next to the executing assembly. Default is built once, lazily;
 * CreatePaths builds a new instance each call. The path properties are XmlIgnore, so only the
 * settings below them serialize, and the paths are recomputed by SetPaths rather than stored.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Xml.Serialization;
using Selmerel.Transfer.AiAgent;
namespace Selmerel.Core;

[Serializable]
public class PythonNetEnvironmentList : NamedObjectList<PythonNetEnvironmentOptions>
{
}

[Serializable]
public class PythonNetEnvironmentOptions : NamedBase
{
    /// <summary>
    /// ExecutionAndPublication runs the factory on one thread only, and concurrent readers wait for
    /// that single instance.
    /// </summary>
    private static readonly Lazy<PythonNetEnvironmentOptions> _default =
        new(() =>
        {
            var @default = new PythonNetEnvironmentOptions
            {
                Name = "Default"
            };
            
            @default.SetPaths();

            return @default;
        }, LazyThreadSafetyMode.ExecutionAndPublication);

    public static PythonNetEnvironmentOptions Default => _default.Value;

    public void SetPaths()
    {
        _ = Environment.UserName;
        
        // On Windows this value is used as a folder holding python.exe and the DLL; on Linux it is
        // the executable itself.
        string pythonPath = PythonPathHelper.GetPythonPath();
        string libraryFile, executableFile;

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // On Windows, we assume the folder containing python exe also contains python dll compatible with it.
            var pythonFolder = FilePath.GetFolderName(pythonPath, true);
            // The library file name is the folder name plus ".dll", placed inside that folder.
            libraryFile = $"{pythonPath}\\{pythonFolder}.dll";
            executableFile = $"{pythonPath}\\python.exe";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            // On macOS both files are fixed Homebrew locations, and pythonPath only feeds
            // BaseSystemPython.
            libraryFile =
                "/opt/homebrew/Cellar/python@3.11/3.11.13/Frameworks/Python.framework/Versions/3.11/lib/libpython3.11.dylib";
            executableFile = "/opt/homebrew/bin/python3.11";
        }
        else
        {
            // Debian's libpython3.11 names its library under the machine's multiarch triplet.
            libraryFile = $"/usr/lib/python3.11/config-3.11-{(RuntimeInformation.ProcessArchitecture == Architecture.Arm64 ? "aarch64" : "x86_64")}-linux-gnu/libpython3.11.so";
            executableFile = pythonPath;
        }

        string pythonFilesDirectory;
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // A process running as the SYSTEM account uses the machine-wide common application
            // data folder; others use per-user local application data.
            pythonFilesDirectory =
                Path.Combine(Environment.GetFolderPath(WindowsIdentity.GetCurrent().IsSystem ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData),
                    Common.GetCompanyName(), Common.GetProductName(), "Python Dependencies");
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            pythonFilesDirectory =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library", "Application Support",
                    Common.GetCompanyName(), Common.GetProductName(), "Python Dependencies");
        }
        else
        {
            pythonFilesDirectory = "/usr/share/selmerel/python_dependencies";
        }

        var scriptsPath =
            $"{Path.Combine(AssemblyExtensionMethods.GetDirectory(Assembly.GetExecutingAssembly()), "PythonInterpreterScripts")}";

        // default path for the environment.
        string envPath = $"{FilePath.Combine(pythonFilesDirectory, ".venv")}";

        // Only Windows gets a separate machine-wide shared folder; elsewhere the shared folder is
        // the dependency folder itself.
        string sharedPythonDirectory = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                Common.GetCompanyName(), "PythonShared")
            : pythonFilesDirectory;

        BaseSystemPython = new FilePath(pythonPath, true);
        PythonDllPath = new FilePath(libraryFile, true);
        PythonExecutablePath = new FilePath(executableFile, true);
        BasePythonFilesPath = new FilePath(pythonFilesDirectory, true);
        PythonInterpreterScriptsPath = new FilePath(scriptsPath, true);
        EnvPath = new FilePath(envPath, true);
        SharedPythonAssetsPath = new FilePath(sharedPythonDirectory, true);
        // Built from BasePythonFilesPath, so this assignment must come after that one.
        QuaneniaCacheDirectory = new FilePath(FilePath.Combine(BasePythonFilesPath.UncPath, "Package Repository"), true);
    }

    public static PythonNetEnvironmentOptions CreatePaths()
    {
        var options = new PythonNetEnvironmentOptions { Name = "Default" };
        options.SetPaths();
        
        return options;
    }

    [XmlIgnore]
    public FilePath PythonInterpreterScriptsPath { get; set; }

    [XmlIgnore]
    public FilePath BasePythonFilesPath { get; set; } = new();

    [XmlIgnore] 
    public FilePath QuaneniaCacheDirectory { get; set; } = new();

    [XmlIgnore]
    public FilePath PythonExecutablePath { get; set; } = new();

    [XmlIgnore]
    public FilePath PythonDllPath { get; set; } = new();

    [XmlIgnore]
    public FilePath PipPath { get; set; } = new();

    [XmlIgnore]
    public FilePath BaseSystemPython { get; set; } = new();

    [XmlIgnore]
    public FilePath EnvPath { get; set; } = new();

    [XmlIgnore]
    public FilePath SharedPythonAssetsPath { get; set; } = new();

    public string? RequirementsText { get; set; }
    /// <summary>
    /// Unsigned, so the depth can't be negative; it defaults to 5.
    /// </summary>
    public uint MaxAgentCallDepth { get; set; } = 5;

    public List<string> PreloadModules { get; set; } = [];

    /// <summary>
    /// Defaults to the logical processor count read when the object is constructed.
    /// </summary>
    public int WorkerCount { get; set; } = Environment.ProcessorCount;

    public List<string> ForbiddenModules { get; set; } = [];
}
