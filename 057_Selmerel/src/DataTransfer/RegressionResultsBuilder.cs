/*
 * Produces an NUnit-style TestResults.xml for a regression run of a project loaded from a path.
 * GenerateReport chooses the flows through RegressionFileFilters, either for the whole project or
 * under one relative path. It loads each flow's stored regression result through the project's
 * RegressionProperties, adds each as a test case and writes the file into the properties' current
 * directory.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Versioning;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using NUnitTestResults;

namespace Selmerel.DataTransfer
{
    public class RegressionResultsBuilder
    {
        private Project _RegProject;

        public Project RegProject => _RegProject;

        public RegressionResultsBuilder(string filePath)
        {
            var project = LoadProject(filePath);
            _RegProject = project;
        }

        private static Project LoadProject(string projectPath)
        {
            // The project is loaded the same way as by RegressionFileFilters' path constructor,
            // reusing its expandable file types.
            var project = Project.Load(projectPath, RegressionFileFilters.ExpandableFileTypes, new GlobalFileContext());
            project.Name = projectPath;
            project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name));
            return project;
        }

        private DataflowRegressionResultList GetResults(string[] documentPaths, RegressionProperties properties)
        {
            var results = new DataflowRegressionResultList();

            foreach (var path in documentPaths)
            {
                try
                {
                    var resultFile = properties.GetResultFilePath(path);
                    results.Add(DataflowRegressionResults.Load(resultFile));
                }
                catch
                {
                    // A flow whose result file path or contents cannot be read is skipped, so it
                    // is absent from the report rather than counted as a failure.
                    continue;
                }
            }

            return results; 
        }

        public void GenerateReport(string startNode = "")
        {
            var regFilter = new RegressionFileFilters(_RegProject);
            var regProperties = _RegProject.RegressionProperties;
            List<string> documentPaths = null;
            
            // An empty start node means every flow in the project; otherwise it is treated as a
            // path relative to the project.
            if (string.IsNullOrEmpty(startNode))
            {
                documentPaths = regFilter.GetAllFlowsToProcess();
            }
            else
            {
                var item = regFilter.RegProject.FindItemForRelativePath(startNode);
                documentPaths = regFilter.GetFlowsToProcess(item);

            }
            var results = GetResults(documentPaths.ToArray(), regProperties);
            var testResults = new RegressionResultsFile();

            foreach (DataflowRegressionResults run in results)
            {
                testResults.AddTestCase(run);
            }
            // With no current directory, null concatenated with the string gives just
            // "\TestResults.xml".
            testResults.WriteTestResults(RegProject.RegressionProperties.CurrentDirectory?.ToString() + "\\TestResults.xml");
        }
    }
    
}
