/*
 * Selects the flow documents a regression run should process from a project, either loaded from a
 * path or passed in. GetFlowsToProcess walks the item tree under a start item and reads every Wf
 * and Df document among those paths. Each file that one of them starts as a job is added to the
 * project's RegressionIgnore list. It then returns the UNC paths of the Wf, Df and Destination
 * files not on that list. The ignore list lives on the shared project, so entries persist across
 * calls, and GetFirstConfigFile separately finds the first Cfg file in the tree.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.Versioning;
using System.Collections.Generic;
using System.Linq;


namespace Selmerel.DataTransfer
{
    public partial class RegressionFileFilters
    {
        private Project _RegProject;

        public Project RegProject => _RegProject;

        /// <summary>
        /// File types whose items the loaded project may expand; regression only walks files, so
        /// none are expanded, as with Project.Load's default.
        /// </summary>
        public static FileType[] ExpandableFileTypes { get; } = [];

        public RegressionFileFilters(string projectPath)
        {
            var project = LoadProject(projectPath);
            _RegProject = project;
        }

        public RegressionFileFilters(Project project)
        {
            _RegProject = project;
        }

        private Project LoadProject(string projectPath)
        {
            // The project's Name is then set to the full path given, while the project file item
            // takes only the file-name part of it.
            var project = Project.Load(projectPath, ExpandableFileTypes, new GlobalFileContext());
            project.Name = projectPath;
            project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name));
            return project;
        }

        public List<string> GetAllFlowsToProcess()
        {
            return this.GetFlowsToProcess(_RegProject.TopFolder);
        }

        public List<string> GetFlowsToProcess(ProjectItem startItem)
        {
            var paths = this.GetFilePaths(startItem);
            var workflowFilePaths = GetWorkflowFilePaths(paths.Keys);
            // This must run before the filtering step, because it fills RegressionIgnore with
            // flows started by other flows, and those are then dropped from the result.
            this.GetRegressionIgnoreFiles(_RegProject, workflowFilePaths);
            return GetFilePaths(_RegProject, paths);
        }

        private Dictionary<string, ProjectItem> GetFilePaths(ProjectItem projectItem)
        {
            return _RegProject.GetPathItems(projectItem, true);
        }


        protected List<string> GetFilePaths(Project project, Dictionary<string, ProjectItem> filePaths)
        {
            var requiredFilePaths = new List<string>();
            foreach (var item in filePaths.Values)
            {
                // The relative path is what gets matched against the ignore list and checked for
                // file type, while the UNC path built next is what gets returned.
                var filepath = GetRelativePath(item);
                var filepathConstruct = new FilePath();
                filepathConstruct.SetPath(project.GetPath(item));
                var type = filepath.GetFileType();
                // An item without a parent gives an empty relative path and is skipped.
                if (!(project.RegressionIgnore.Contains(filepath)) && !string.IsNullOrEmpty(filepath))
                {
                    // Cfg and all other file types fall through and are left out.
                    if (type == FileType.Wf || type == FileType.Df || type == FileType.Destination)
                    {
                        requiredFilePaths.Add(filepathConstruct.UncPath);
                        continue;
                    }
                    
                }
            }

            return requiredFilePaths;
        }

        public List<string> GetWorkflowFilePaths(IEnumerable<string> filePaths)
        {
            return filePaths.Where(filepath => ((filepath.GetFileType() is FileType.Df || filepath.GetFileType() is FileType.Wf))).ToList();
        }

        public void GetRegressionIgnoreFiles(Project project, List<string> workflowFilePaths)
        {
            foreach (var workflowFilePath in workflowFilePaths)
            {
                var workflow = GetWorkFlowInstance(workflowFilePath);
                // IsSubclassOf is strict, so only item data of a type derived from
                // WorkflowItemDataStartFlowJobBase counts as a job, not an instance of that exact
                // type.
                var jobs = workflow.Actions.Where(action =>
                    action.ItemData.GetType().IsSubclassOf(typeof(WorkflowItemDataStartFlowJobBase))).ToList();;
                foreach (var job in jobs)
                {
                    var singleJob = (WorkflowItemDataStartFlowJobBase)(job.ItemData);
                    var item = _RegProject.FindItem(singleJob.JobFilePath.UncPath);
                    // A null item gives an empty relative path, which the check below skips.
                    var filepath = GetRelativePath(item);
                    // The Contains check keeps one entry when several flows start the same job.
                    if (!(project.RegressionIgnore.Contains(filepath)) && !string.IsNullOrEmpty(filepath))
                    {
                        project.RegressionIgnore.Add(filepath);
                    }
                }
            }
        }


        /// <summary>
        /// Recurses up to the root, whose own name is never used because its parent is null; for
        /// example, "f.wf" in folder "Sub" under the root yields Combine(Combine("", "Sub"),
        /// "f.wf").
        /// </summary>
        protected string GetRelativePath(ProjectItem item)
        {
            if (item == null || item.Parent == null)
                return string.Empty;

            return FilePath.Combine(GetRelativePath(item.Parent), item.Name);
        }

        private WorkflowDocumentBase GetWorkFlowInstance(string workflowPath)
        {
            // Wf files deserialize as WorkflowDocument, and every other type, which from
            // GetRegressionIgnoreFiles means Df, as WorkflowDocument2.
            if (workflowPath.GetFileType() == FileType.Wf)
            {
                var workflow = (WorkflowDocument)XmlConverter.XmlFileToClassObject(workflowPath, typeof(WorkflowDocument));
                return workflow;
            }
            else
            {
                var workflow2 = (WorkflowDocument2)XmlConverter.XmlFileToClassObject(workflowPath, typeof(WorkflowDocument2));
                return workflow2;
            }
        }

        public string GetFirstConfigFile()
        {
            var paths = GetFilePaths(_RegProject.TopFolder);
            var configPath = GetConfigFilePath(paths.Keys);
            return configPath;
        }

        public string GetConfigFilePath(IEnumerable<string> filePaths)
        {
            // Returns null when the tree has no Cfg file; otherwise the first one in key
            // enumeration order.
            return filePaths.FirstOrDefault(filepath => filepath.GetFileType() == FileType.Cfg);
        }
    }
}
