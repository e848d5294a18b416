using System.IO;

namespace Selmerel.Core.VSProject;

/// <summary>
/// Currently in use to test csproj file refactoring
/// </summary>
public class ProjectTester
{
    private const string filePath = "C:\\TEMP\\TestConsoleApp\\Selmerel.DataTransfer.csproj";

    public Project Load()
    {
        var processor = new ProjectProcessor();
        var project = processor.Load(filePath);
        return project;
    }

    /// <summary>
    /// Test method for project refactoring
    /// </summary>
    public Project Refactor()
    {
        var processor = new ProjectProcessor();
        var project = processor.Refactor(filePath);

        var modifiedFilePath = FilePath.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath)) + "_Mod.csproj";
        processor.Save(project, modifiedFilePath);

        return project;
    }
}
