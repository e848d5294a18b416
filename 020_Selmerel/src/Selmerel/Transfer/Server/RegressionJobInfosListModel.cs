/*
 * Public-field data holder for a batch of regression jobs, with project and config paths, flows to
 * process and jobs.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Sdk;

namespace Selmerel.Transfer.Server;

public class RegressionJobInfosListModel
{
  public string ProjFilePath;
  public string ConfigPath;
  public List<string> FlowsToProcess;
  public CommandLineClientRequest Request;
  public RegressionProperties RegressionProperties;
  public List<Job> Jobs;
}
