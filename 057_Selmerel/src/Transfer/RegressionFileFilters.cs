/*
 * Works out which workflow and mapping files in a project a regression run should process. It
 * gathers the paths of all items below a start item and loads every workflow among them. The files
 * that each workflow's start-flow actions launch are added to the project's RegressionIgnore set,
 * and the remaining workflow and mapping files are returned as UNC paths. That set is shared state
 * on the project, so the ignore step has to run before the final filtering.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using Selmerel.Versioning;

namespace Selmerel.Transfer
{
	public partial class RegressionFileFilters
	{
		public Project RegProject { get; }

		/// <summary>
		/// File types whose items the loaded project may expand; regression only walks files, so
		/// none are expanded, as with Project.Load's default.
		/// </summary>
		public static FileType[] ExpandableFileTypes { get; } = [];

		public RegressionFileFilters(string projectPath)
		{
			var project = LoadProject(projectPath);
			RegProject = project;
		}

		public RegressionFileFilters(Project project)
		{
			RegProject = project;
		}

		/// <summary>
		/// Loads the project with no expandable types and uses the given path as the project name;
		/// the project file entry gets just that path's file name.
		/// </summary>
		private Project LoadProject(string projectPath)
		{

			var project = Project.Load(projectPath, ExpandableFileTypes, null);
			project.Name = projectPath;
			project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name));
			return project;
		}

		public List<string> GetAllFlowsToProcess()
		{
			return GetFlowsToProcess(RegProject.TopFolder);
		}

		/// <summary>
		/// The ignore step fills RegProject.RegressionIgnore before the filter reads it, so a flow
		/// that another workflow starts is left out of the result. The entries stay in the set for
		/// later calls.
		/// </summary>
		public List<string> GetFlowsToProcess(ProjectItem startItem)
		{
			var filePaths = GetFilePaths(startItem);
			var workflowFilePaths = GetWorkflowFilePaths(filePaths.Keys);
			GetRegressionIgnoreFiles(RegProject, workflowFilePaths);
			var regressionFiles = GetFilePaths(RegProject, filePaths);
			return regressionFiles;
		}

		private Dictionary<string, ProjectItem> GetFilePaths(ProjectItem projectItem)
		{
			var filePaths = RegProject.GetPathItems(projectItem, true);
			return filePaths;
		}

		protected List<string> GetFilePaths(Project project, Dictionary<string, ProjectItem> filePaths)
		{
			var regressionFiles = new List<string>();

			foreach (var item in filePaths.Values)
			{
				var relativePath = GetRelativePath(item);
				var filepath = new FilePath();
				filepath.SetPath(project.GetPath(item), true);
				var fileType = relativePath.GetFileType();

				// The root item has an empty relative path and is skipped, as are ignored items;
				// only Workflow2, Wf, Mapping and CompiledMapping files are kept.
				if (!project.RegressionIgnore.Contains(relativePath) && !string.IsNullOrEmpty(relativePath))
				{
					if (fileType is FileType.Workflow2 or FileType.Wf or FileType.Mapping or FileType.CompiledMapping)
						regressionFiles.Add(filepath.UncPath);
				}
			}
			return regressionFiles;
		}

		public List<string> GetWorkflowFilePaths(IEnumerable<string> filePaths)
		{
			return new List<string>(from filepath in filePaths where filepath.GetFileType() == FileType.Workflow2 || filepath.GetFileType() == FileType.Wf select filepath);
		}
		public void GetRegressionIgnoreFiles(Project project, List<string> workflowFilePaths)
		{
			foreach (var item in workflowFilePaths)
			{
				var workflow = GetWorkFlowInstance(item);
				// Only actions whose item data derives from WorkflowItemDataStartFlowJobBase are
				// collected; each target's relative path is added once, and duplicates and empty
				// paths are skipped.
				var startFlows = new List<FlowDocumentItemAction>(from Action in workflow.Actions where Action.ItemData.GetType().IsSubclassOf(typeof(WorkflowItemDataStartFlowJobBase)) select Action);

				foreach (var flow in startFlows)
				{
					var projectPath = ((WorkflowItemDataStartFlowJobBase)flow.ItemData).JobFilePath.UncPath;
					var projItem = RegProject.FindItem(projectPath);
					var filepath = GetRelativePath(projItem);
					if (!project.RegressionIgnore.Contains(filepath) && !string.IsNullOrEmpty(filepath))
					{
						project.RegressionIgnore.Add(filepath);
					}
				}
			}
		}

		/// <summary>
		/// Builds the path from the item's ancestors, leaving out the root. An item a.wf in folder
		/// Jobs under the root gives Combine(Combine(empty, Jobs), a.wf); the root itself, or null,
		/// gives an empty string.
		/// </summary>
		protected string GetRelativePath(ProjectItem item)
		{
			if (item?.Parent == null)
			{
				return string.Empty;
			}
			var relativePath = FilePath.Combine(GetRelativePath(item.Parent), item.Name);
			return relativePath;
		}

		private WorkflowDocumentBase GetWorkFlowInstance(string workflowPath)
		{
			// A .wf file is deserialized as WorkflowDocument, and any other path as
			// WorkflowDocument2.
			if (workflowPath.GetFileType() == FileType.Wf)
				return (WorkflowDocument)XmlConverter.XmlFileToClassObject(workflowPath, typeof(WorkflowDocument));
			return (WorkflowDocument2)XmlConverter.XmlFileToClassObject(workflowPath, typeof(WorkflowDocument2));
		}

		/// <summary>
		/// Returns the first path key of Cfg type, or null when there is none.
		/// </summary>
		public string GetFirstConfigFile()
		{
			var filePaths = GetFilePaths(RegProject.TopFolder);
			return GetConfigFilePath(filePaths.Keys);
		}

		public string GetConfigFilePath(IEnumerable<string> filePaths)
		{
			return filePaths.FirstOrDefault(filepath => filepath.GetFileType() == FileType.Cfg);
		}
	}
}
