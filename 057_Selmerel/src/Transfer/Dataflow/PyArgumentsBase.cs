/*
 * Holds the arguments for running a Python script and prepares the script file. CreateArguments
 * either points at an installed server script or copies an embedded resource to a temp file.
 * ToString returns that path, and DeleteTempFile removes the temp copies afterwards. Until
 * CreateArguments has run, the path is null and ToString returns an empty string.
 */
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class PyArgumentsBase {
    protected string PyScriptPath;
    public string PyScriptResourceName;
    public string SourceFilePath;
    public string ArgsFilePath;
    const string ArgsFileName= "ArgsFile";
    public virtual bool CopyScriptToTemp { get; set; } = true;
    /// <summary>
    /// Only the temp copy made in CreateArguments is added here. A server script found on disk is
    /// not added, so DeleteTempFile leaves it alone.
    /// </summary>
    public List<string> PathsToDelete { get; set; } = new List<string>();


    public PyArgumentsBase() { }

    public PyArgumentsBase(string source)
    {
        SourceFilePath = source;
    }

    public virtual string[] FilesToCheck => new string[1];

    public virtual void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
    {
        // Only the file name of the resource is used, so a resource name such as sub/x.py resolves
        // to PythonServerScripts/x.py under the interpreter scripts folder. If that file is
        // absent, FileNotFoundException is thrown.
        if (!CopyScriptToTemp)
        {
            var settings = PythonNetEnvironmentOptions.Default;
            var scriptsFolder = settings.PythonInterpreterScriptsPath.Path;

            var serverPath = Path.Combine(scriptsFolder , "PythonServerScripts");
            var scriptName = Path.GetFileName(PyScriptResourceName);
            var scriptPath = Path.Combine(serverPath, scriptName);

            if (!File.Exists(scriptPath))
            {
                throw new FileNotFoundException("Python script not found: " + scriptPath);
            }

            PyScriptPath = scriptPath;
            return;
        }

        PyScriptPath = TempFileManager.GetTempFileName("Temp", "Py");
        PathsToDelete.Add(PyScriptPath);
        new PythonScriptWriter(PyScriptPath).Create(PyScriptResourceName);
    }

    public void DeleteTempFile()
    {
        foreach (var path in PathsToDelete)
        {
            path.DeleteFile();
        }
    }

    public override string ToString()
    {
        return PyScriptPath ?? "";
    }

    /// <summary>
    /// Only sets the path, the TestData folder plus ArgsFile.txt; nothing is written to disk here.
    /// </summary>
    public virtual void CreateArgumentsFile()
    {
        ArgsFilePath = FilePath.Combine(JaldaLinContext.Paths.TestData, $"{ArgsFileName}.txt");
    }
}
