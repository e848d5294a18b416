/*
 * Finds or creates the project folders for AI-generated report models, erroneous models and cached
 * JSON files, and adds, moves or deletes files in them through the IDE project controller. Project
 * is read from Project.Current on every access. With no project open, the methods that check it
 * return early and the directory paths stay null.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Versioning;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;

public class AutoLayoutDirectoryManager
{
	public AutoLayoutDirectoryManager(bool generateDirectories)
	{
		// Without a current project no paths are set, so ReportModelsDirectory and the other paths
		// stay null.
		if (Project is null)
		{
			return;
		}

		CreateGeneratedDirectories(generateDirectories);
	}

	private string JsonFolderDirectory { get; set; }

	public string ReportModelsDirectory { get; private set; }

	public string ErroneousModelsDirectory { get; private set; }

	private static Project Project => Project.Current;

	public readonly string ReportModelsDirectoryName = "AI Recommended Report Models";
	private const string JsonDirectoryName = "AI Recommended JSONs";
	private const string ErroneousReportModelsDirectoryName = "Erroneous Report Models";
	private readonly IProjectController _controller = IdeManager.Instance.ProjectController;

	public const bool CacheJsonsEnabled = false;

	private ProjectItemFolder CreateFolderIfDoesntExist(string folderName)
	{
		if (Project is null) return null;

		// Three cases: the folder is already a project member, it exists on disk and is added as
		// an existing directory, or it is created. Each case then returns the top-folder member,
		// or null if that member is not a ProjectItemFolder.
		if (Project.TopFolder.Members.Contains(folderName))
		{
			return Project.TopFolder.Members[folderName] as ProjectItemFolder;
		}

		var path = Project.GetPath(Project.TopFolder);
		if (FilePath.DirectoryExists(FilePath.Combine(path, folderName)))
		{
			IdeManager.Instance.ProjectController?.AddExistingDirectory(path, folderName);
			return Project.TopFolder.Members[folderName] as ProjectItemFolder;
		}

		IdeManager.Instance.ProjectController?.AddFolder(folderName, path);
		return Project.TopFolder.Members[folderName] as ProjectItemFolder;
	}

	public static void CleanJsonCache()
	{
		// The context used for the existence check depends on whether the deployment is cloud or
		// local.
		var context = JaldaLinContext.IsCloudDeployment ?
			JaldaLinContext.Client.ResourceCatalogContext :
			IdeManager.Instance.ProjectController.GetProjectContext();

		if (Project?.TopFolder is null) return;

		var path = Project.GetPath(Project.TopFolder);

		if (string.IsNullOrWhiteSpace(path)) return;
		var jsonFolder = FilePath.Combine(path, JsonDirectoryName);
		if (!FilePath.DirectoryExists(jsonFolder, context)) return;

		FilePath.DeleteDirectory(jsonFolder, true);
	}

	public void AddFileToProject(string folderName, string filePath)
	{
		if (Project is null) return;
		var folder = CreateFolderIfDoesntExist(folderName);
		// A file is added only when its name is not already in the folder, so repeated calls do
		// not add it twice.
		if (!folder.Contains(FilePath.GetFileName(filePath)))
			_controller.AddFile(filePath, Project.GetPath(folder), false);
	}

	public void CopyToErroneousFolder(string sourcePath)
	{
		if (Project is null) return;
		var folder = CreateFolderIfDoesntExist(ErroneousReportModelsDirectoryName);
		var newPath = FilePath.Combine(Project.GetPath(folder), FilePath.GetFileName(sourcePath));
		FilePath.Move(sourcePath, newPath);
		AddFileToProject(ErroneousReportModelsDirectoryName, newPath);
	}

	private void CreateGeneratedDirectories(bool generateDirectories)
	{
		if (Project is null) return;
		JsonFolderDirectory = FilePath.Combine(Project.GetPath(Project.TopFolder), JsonDirectoryName);
		// When false, only the JSON folder path is set and the model directories stay null.
		if (generateDirectories)
		{
			var reportProjectIFolder = CreateFolderIfDoesntExist(ReportModelsDirectoryName);
			ReportModelsDirectory = Project.GetPath(reportProjectIFolder);

			var erroneousProjectIFolder = CreateFolderIfDoesntExist(ErroneousReportModelsDirectoryName);
			ErroneousModelsDirectory = Project.GetPath(erroneousProjectIFolder);
		}
	}

	public void DeleteFileFromFolder(bool erroneousFolder, string fileName)
	{
		if (Project is null) return;
		var folderName = erroneousFolder ? ErroneousReportModelsDirectoryName : ReportModelsDirectoryName;
		var folder = CreateFolderIfDoesntExist(folderName);
		// The controller deletes the file only when the folder lists that file name.
		if (folder.Contains(fileName))
		{
			_controller.DeleteFile(FilePath.Combine(Project.GetPath(folder), fileName));
		}
	}

	public string GetJsonFilePath(string filename)
	{
		// Example: a.txt maps to a.json inside the project's JSON folder.
		return FilePath.Combine(JsonFolderDirectory, FilePath.ChangeExtension(filename, ".json"));
	}

	public void SerializeAndSaveObjectToJsonFile(List<AutoLayoutRegionModel> jsonObject, string filename)
	{
	}
}
