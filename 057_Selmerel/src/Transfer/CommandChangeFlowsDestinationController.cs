/*
 * Rewrites the output paths of destination-file and record-level-log actions in a flow document so
 * they point under one destination directory, and creates the target folders as it goes.
 * ConvertAllActionDestinations walks every action and dispatches on the type of its item data.
 * Blank and cloud paths are skipped; otherwise the new path is computed by the configured format,
 * its parent directory is made to exist, and only then is the path written back onto the item. The
 * format, destination directory and project path are fixed at construction and shared by every
 * call.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class CommandChangeFlowsDestinationController
{
    private readonly DestinationFormat DestinationFormat;
    private readonly string DestinationDirectory;
    private readonly string CurrentProjectPath;

    private static IProjectController Controller => JaldaLinContext.ProjectController;

    public CommandChangeFlowsDestinationController(
        DestinationFormat format, 
        string destinationDirectory, 
        string projectPath)
    {
        DestinationFormat = format;
        DestinationDirectory = destinationDirectory;
        CurrentProjectPath = projectPath;
    }
    
    public void ConvertAllActionDestinations(FlowDocument document, string flowPath)
    {
        foreach (FlowDocumentItemAction action in document.Actions)
        {
            ConvertActionDestinations(action.ItemData, flowPath);
        }
    }

    private void ConvertActionDestinations(IFlowItemData itemData, string flowPath)
    {
        // The two checks are separate ifs rather than else-if; an item whose data matches neither
        // type is left unchanged.
        if (itemData is DataflowItemDataDestinationFile file)
        {
            ConvertDestinationFile(file, flowPath);
        }

        if (itemData is DataflowItemDataRecordLevelLog log)
        {
            ConvertProfile(log, flowPath);
        }
    }

    private void ConvertDestinationFile(DataflowItemDataDestinationFile itemData, string flowPath)
    {
        // Blank or cloud paths are left as they are and no directory is created for them.
        if (!CheckValidity(itemData.FilePath))
        {
            return;
        }
        
        string newFilePath = GetNewOutputFilePath(itemData.FilePath, flowPath);
        // The directory is created before the path is assigned, so if creation throws, the item
        // keeps its old path.
        CreateNewDestinationFilePath(newFilePath);

        itemData.FilePath = newFilePath;
    }

    private void ConvertProfile(DataflowItemDataProfileBase itemData, string flowPath)
    {
        if (!CheckValidity(itemData.FilePath.UncPath))
        {
            return;
        }
        
        string newFilePath = GetNewOutputFilePath(itemData.FilePath.UncPath, flowPath);
        CreateNewDestinationFilePath(newFilePath);

        // The plain path is set first and the UNC form is then refreshed from it; the UNC form is
        // what the validity check and path mapping read.
        itemData.FilePath.Path = newFilePath;
        itemData.FilePath.UpdateUncPath();
    }

    private static bool CheckValidity(string path)
    {
        // Cloud paths are rejected first; null, empty or whitespace paths also fail.
        return !CloudPath.IsCloudPath(path) && !string.IsNullOrWhiteSpace(path);
    }

    private string GetNewOutputFilePath(string previousOutputFilePath, string flowPath)
    {
        // Any format other than Direct or SeparateFolders throws, so an unset format only fails
        // once a valid path reaches this point.
        string newOutputFilePath = DestinationFormat switch
        {
            DestinationFormat.Direct =>  OutputToDirectoryDirectly(previousOutputFilePath),
            DestinationFormat.SeparateFolders => OutputToSeparateFolders(previousOutputFilePath, flowPath),
            _ => throw new Exception(Localizable.Messages.DestinationFormatMustBeSpecified.Text)
        };

        return newOutputFilePath;
    }

    private string OutputToDirectoryDirectly(string previousOutputFilePath)
    {
        // Only the file name is kept, so C:\Old\data.csv with destination D:\Out becomes
        // D:\Out\data.csv, and same-named files from different flows map to one target.
        var fileName = FilePath.GetFileName(previousOutputFilePath);
        return FilePath.Combine(DestinationDirectory, fileName);
    }

    private string  OutputToSeparateFolders(string previousOutputFilePath, string flowPath)
    {
        var relativePathToFlow = FilePath.GetRelativePath(flowPath, CurrentProjectPath);
        var fileName = FilePath.GetFileName(previousOutputFilePath);
        var flowName = FilePath.GetFileNameWithoutExtension(flowPath);
        var parentFileDirectory = FilePath.GetDirectoryName(relativePathToFlow, true);
        // The layout is the flow's folder relative to the project, then a folder named after the
        // flow file without its extension, then the original file name; for example, flow
        // Flows\Sales.flow writing out.csv ends at <destination>\Flows\Sales\out.csv.
        var outputPath = FilePath.Combine(parentFileDirectory, flowName, fileName);
        var newOutputFilePath = FilePath.Combine(DestinationDirectory, outputPath);

        return newOutputFilePath;
    }

    private static void CreateNewDestinationFilePath(string filePath)
    {
        var directoryName = System.IO.Path.GetDirectoryName(filePath);
        // The existence check makes this a no-op for folders that are already present.
        if (FilePath.DirectoryExists(directoryName))
        {
            return;
        }

        FilePath.CreateDirectory(directoryName);
    }
}
