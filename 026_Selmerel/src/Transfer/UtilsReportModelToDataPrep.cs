/*
 * Builds the folders and files that a report model to data prep integration needs inside the
 * current project. AddFolder finds or creates the target folder for a file type.
 * AddFileToProjectExplorer picks a free file name in that folder and either creates a data prep
 * file or registers a shared action source. CreateScriptLayoutPath turns a layout's object path
 * into a bracketed, dot-joined string. Folder and file names come from fixed names per file type,
 * with numeric suffixes added to avoid clashes.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;
using Selmerel.Versioning;
using Project = Selmerel.Versioning.Project;


namespace Selmerel.Transfer;

public static class UtilsReportModelToDataPrep
{
    private static readonly Regex SWhitespace = new(@"\s+");
    private static IProjectController ProjectController => JaldaLinContext.ProjectController;

    // Names of important Folders
    private static string DataPrepScriptsFolderName => "Dataprep Scripts";
    private static string SharedSourcesFolderName => "Shared Sources";
    private static string ReportMinerFolderName => "Report Models";
    private static string DatasetFolderName => "Datasets";

    public static string AddFileToProjectExplorer(string reportPath, FileType fileType, BaseLayout layout = null)
    {
        if (string.IsNullOrEmpty(reportPath))
        {
            return string.Empty;
        }

        // Only the last segment is used, as the file name; e.g. a path ending in "Sales.rmd" gives
        // the name "Sales" and the extension "rmd".
        var fileNameWithExtensionSplit = reportPath.Split(Path.DirectorySeparatorChar);

        if (fileNameWithExtensionSplit.Length == 0)
        {
            return string.Empty;
        }

        var folderName = AddFolder(fileType);

        // splitting extension from name
        var fileNameSplit = new[]
        {
            Path.GetFileNameWithoutExtension(fileNameWithExtensionSplit[^1]),
            Path.GetExtension(fileNameWithExtensionSplit[^1]).TrimStart('.')
        };
        // For Csv the source file's extension is kept, so the example above would give ".rmd";
        // other types use the extension of their file type.
        var fileExtension = GetFileExtension(fileType, fileNameSplit[1]);
        string file;
        const string underscore = "_";
        var folderPath = folderName;
        // The loop then tries "Sales", "Sales_1", "Sales_2" and so on, each with the extension,
        // until a name is not yet in the project folder; a starting counter of 1 skips the
        // unsuffixed name.
        var counter = GetCounter(layout, fileNameSplit[0]);

        // defining the file name
        do
        {
            var counterString = counter == 0 ? string.Empty : $"{underscore}{counter}";
            file = fileNameSplit[0] + counterString + fileExtension;
            var folderFilePath = FilePath.Combine(folderPath, file); // absolute path in project

            // incrementing counter in case the file existed in the folder
            if (!ProjectController.FileExists(folderFilePath))
            {
                break;
            }

            counter++;
        } while (true);

        // Adding file to project and saving on file system
        var onSystemFilePath = GetOnSystemFilePath(file, folderName);

        if (string.IsNullOrEmpty(onSystemFilePath))
        {
            return string.Empty;
        }

        // Types other than shared actions are created under the folder on disk; an empty string is
        // returned only when the addition reports failure.
        if (fileType != FileType.Sact)
        {
            return AddAppropriateFile(onSystemFilePath, fileType, file, reportPath, folderName) == RMxDpSuccessfulFileAddition.Failed
                ? string.Empty
                : onSystemFilePath;
        }

        // The generated path holds "SharedSources" without the space, which is mapped back to the
        // real folder name before being joined to the top folder's path.
        var sharedAction = AddSharedActionToSources(file, reportPath)
            .Replace(SharedSourcesFolderName.Replace(" ", string.Empty), SharedSourcesFolderName);

        return FilePath.Combine(Project.Current.GetPath(Project.Current.TopFolder), sharedAction);
    }

    private static int GetCounter(BaseLayout layout, string fileName)
    {
        if (layout == null)
        {
            return 0;
        }

        // Climbs to the layout just below the root, i.e. the one whose parent has no parent.
        while (layout.Parent?.Parent != null)
        {
            layout = (BaseLayout)layout.Parent;
        }

        // When that layout's name matches the file name, 1 is returned, so the first candidate
        // already carries "_1".
        return layout.Name == fileName ? 1 : 0;
    }

    private static string GetOnSystemFilePath(string fileName, string folderName)
    {
        // making string for the folder path and the file path in project
        var absolutePath = FilePath.Combine(folderName, fileName); // absolute path in project
        // The file goes under the directory holding the project file; an empty directory gives an
        // empty path, which makes the caller return an empty string.
        var fileDirectory = Path.GetDirectoryName(ProjectController.CurrentProjectPath);

        if (string.IsNullOrEmpty(fileDirectory))
        {
            return string.Empty;
        }

        return FilePath.Combine(fileDirectory, absolutePath);
    }

    private static string AddSharedActionToSources(string fileName, string reportPath)
    {
        var sharedActionName = FilePath.GetFileNameWithoutExtension(fileName);

        var sourceInformation = new SourceInformation
        {
            FilePath = reportPath,
            Name = sharedActionName,
            SourceType = SourceType.ReportModel
        };

        return SharedSourceGenerationHelper.Generate(sourceInformation);
    }

    public static string CreateScriptLayoutPath(IMetaObject reportLayout, IMetaObject prepLayout)
    {
        var objectPath = ObjectPath.GetPathForObject(reportLayout, prepLayout).NodeNames.ToArray();

        var scriptLayoutPath = new StringBuilder(string.Empty);

        // Index 0 is skipped, and each later node is bracketed and followed by a dot. The trailing
        // dot is removed at the end, so three nodes yield two dot-joined segments.
        for (var index = 1; index < objectPath.Length; index++)
        {
            scriptLayoutPath.Append($"{objectPath[index].SurroundWithSquareBrackets()}.");
        }

        return scriptLayoutPath.ToString().RemoveLastChar();
    }

    public static string AddFolder(FileType fileType)
    {
        // Shared actions always go to the shared sources folder, created through AddSharedFolder
        // rather than by the search below.
        if (fileType == FileType.Sact)
        {
            return ProjectController.AddSharedFolder(SharedSourcesFolderName, false);
        }

        var folderName = GetRelativeFolderPath(fileType);
        var currentProject = Project.Current.TopFolder;
        var projectFolderPath = ProjectController.CurrentProjectPath;

        // the closest values to the folder name we can get from the project
        var existingFolders = GetFoldersContainingNameWithSuffixInsideProject(currentProject, folderName);

        // An existing matching folder is reused before any new one is made; only when none matches
        // is a unique directory created on disk and added to the project.
        if (existingFolders.Any())
        {
            var nearestFolder = GetFolderWithSmallestSuffix(existingFolders, folderName);

            if (!string.IsNullOrWhiteSpace(nearestFolder))
            {
                return nearestFolder;
            }
        }

        // controlling file name on disk
        var uniqueSystemFolderName = ProjectController.GetUniqueDirectoryName(projectFolderPath, folderName);

        ProjectController.AddFolder(uniqueSystemFolderName);
        return uniqueSystemFolderName;
    }

    private static string[] GetFoldersContainingNameWithSuffixInsideProject(ProjectItemFolder folder, string folderName)
    {
        return folder.Members.Where(item => item is ProjectItemFolder).Where(existingFolder =>
            {
                var existingFolderName = existingFolder.Name;

                if (!existingFolderName.StartsWith(folderName))
                {
                    return false;
                }

                var equalsTerms = existingFolderName.Length == folderName.Length;
                // Accepts the exact name or the name followed by text int.TryParse accepts, e.g.
                // "Datasets" and "Datasets2" but not "Datasets Old".
                var nameWithSuffix = int.TryParse(existingFolderName.AsSpan(folderName.Length), out _);

                return equalsTerms || nameWithSuffix;
            })
            .Select(projectFolder => projectFolder.Name)
            .ToArray();
    }

    private static string GetFolderWithSmallestSuffix(IReadOnlyCollection<string> folders, string folderName)
    {
        // Starts from the plain name, so if only the exact folder exists, that folder is returned.
        // A suffixed folder replaces it, with the smallest number winning: from "Datasets",
        // "Datasets5" and "Datasets2" the result is "Datasets2", because the exact name leaves an
        // empty string that does not parse.
        var nearestFolder = folderName;
        var minSuffix = int.MaxValue;

        foreach (var folder in folders)
        {
            if (int.TryParse(folder.Replace(folderName, string.Empty), out var number)
                && number < minSuffix
                && folder.Contains(folderName))
            {
                nearestFolder = folder;
                minSuffix = number;
            }
        }

        return nearestFolder;
    }

    private static string ReplaceWhitespace(string input, string replacement)
    {
        return SWhitespace.Replace(input, replacement);
    }

    public static string GetRelativeFolderPath(FileType fileType)
    {
        return fileType switch
        {
            FileType.Dp => DataPrepScriptsFolderName,
            FileType.Rmd => ReportMinerFolderName,
            FileType.Sact => SharedSourcesFolderName,
            FileType.Csv => DatasetFolderName,
            _ => string.Empty
        };
    }

    public static string GetRelativeFileName(FileType fileType, string folderName)
    {
        // All whitespace is removed and a trailing "s" dropped, so "Dataprep Scripts" becomes
        // "DataprepScript" before the extension is added.
        var file = ReplaceWhitespace(folderName, string.Empty);

        if (file.EndsWith('s'))
        {
            file = file.RemoveLastChar();
        }

        var fileExtension = GetFileExtension(fileType);
        return file + fileExtension;
    }

    private static string GetFileExtension(FileType fileType, string prevExtension = "")
    {
        return fileType == FileType.Csv
            ? "." + prevExtension
            : fileType.GetExtention();
    }

    private static RMxDpSuccessfulFileAddition AddAppropriateFile(string onFileSystem, FileType fileType, string fileName, string reportPath, string folderName)
    {
        return AddFile(onFileSystem, fileType, folderName);
    }

    private static RMxDpSuccessfulFileAddition AddFile(string onFileSystem, FileType fileType, string folderName)
    {
        // A data prep file is first created and saved on disk, then every type is added to the
        // project folder; this method always returns Successful when it completes.
        if (fileType == FileType.Dp)
        {
            new DataprepPersister().CreateAndSaveInstance(onFileSystem);
        }

        ProjectController.AddFile(onFileSystem, folderName, false);

        return RMxDpSuccessfulFileAddition.Successful;
    }
}
