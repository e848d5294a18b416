/*
 * Builds a Visual Studio .trx test results file for a regression project. The constructor loads
 * the project. GenerateReport then picks the flows to report on, loads each flow's stored
 * regression results and turns every loaded result into a test case in a RegressionResultsFile. It
 * writes that file into the current directory of the regression properties, under a name that
 * depends on whether a start node was given.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;
using Project = Selmerel.Versioning.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Selmerel.Transfer
{
  public class RegressionResultsBuilder
  {
    /// <summary>
    /// Set once by the constructor; GenerateReport reads its regression properties and top folder
    /// from it.
    /// </summary>
    public Project RegProject { get; }

    public RegressionResultsBuilder(string filePath)
    {
      var proj = LoadProject(filePath);
      RegProject = proj;
    }

    #region Load/Select Project

    private static Project LoadProject(string projectPath)
    {
      var newProject = Project.Load(projectPath, RegressionFileFilters.ExpandableFileTypes);
      // Name keeps the full path given, and ProjectFile is then built from only the file name part
      // of it.
      newProject.Name = projectPath;
      
      newProject.ProjectFile = new ProjectItemFile(FilePath.GetFileName(newProject.Name));
      return newProject;
    }

    /// <summary>
    /// A document whose result path or result file fails to load is left out, so the list can hold
    /// fewer entries than documentPaths, down to none, and that flow gets no test case.
    /// </summary>
    private DataflowRegressionResultList GetResults(string[] documentPaths, RegressionProperties properties)
    {
      var results = new DataflowRegressionResultList();
      foreach (var documentPath in documentPaths)
      {
        try
        {
          var resultsPath = properties.GetResultFilePath(documentPath);
          results.Add(DataflowRegressionResults.Load(resultsPath));
        }
        catch {}
      }

      return results;
    }

    #endregion

    public void GenerateReport(string startNode = "")
    {
      var regFiles = new RegressionFileFilters(RegProject);
      var properties = RegProject.RegressionProperties;
      var flow = GetFlowsToProcess(startNode, regFiles);
      var results = GetResults(flow.ToArray(), properties);
      var regResultsFile = new RegressionResultsFile();

      foreach (DataflowRegressionResults resultList in results)
      {
        regResultsFile.AddVSTestCase(resultList, properties);
      }

      // The file goes into the current directory of the project's regression properties, under the
      // name chosen by GenerateTestResultsFileName.
      var filePathForResult = FilePath.Combine(RegProject.RegressionProperties.CurrentDirectory.UncPath, GenerateTestResultsFileName(startNode));
      regResultsFile.WriteVSTestResults(filePathForResult);
    }

    private static List<string> GetFlowsToProcess(string startNode, RegressionFileFilters regFiles)
    {
      List<string> flow;
      // A null, empty or whitespace start node means every flow. Otherwise the node is looked up
      // as a path relative to the project, and only the flows that GetFlowsToProcess returns for
      // that item are used.
      if (string.IsNullOrWhiteSpace(startNode))
      {
        flow = regFiles.GetAllFlowsToProcess();
      }
      else
      {
        var projItem = regFiles.RegProject.FindItemForRelativePath(startNode);
        flow = regFiles.GetFlowsToProcess(projItem);
      }

      return flow;
    }

    private string GenerateTestResultsFileName(string startNode = "")
    {
      if (string.IsNullOrEmpty(startNode))
      {
        return "TestResults.trx";
      }

      var fileName = RegProject.TopFolder.Name;
      fileName = fileName.RemoveString(".cprj", StringComparison.CurrentCulture);
      var subName = startNode;

      // Example: top folder 'Sales.cprj' and start node 'flows/a.df' become 'Sales' and
      // 'flows_a.df', giving TestResults_Sales_flows_a.df.trx. Every character that is invalid in
      // a file name becomes '_' in both parts.
      foreach (var c in Path.GetInvalidFileNameChars())
      {
        fileName = fileName.Replace(c, '_');
        subName = subName.Replace(c, '_');
      }

      return BuildTestResultsFileName(fileName, subName);
    }

    private static string BuildTestResultsFileName(string fileName, string subName)
    {
      var fileNameBuilder = new StringBuilder();

      fileNameBuilder.Append("TestResults_");
      fileNameBuilder.Append(fileName);
      fileNameBuilder.Append('_');
      fileNameBuilder.Append(subName);
      fileNameBuilder.Append(".trx");

      return fileNameBuilder.ToString();
    }
  }
}
