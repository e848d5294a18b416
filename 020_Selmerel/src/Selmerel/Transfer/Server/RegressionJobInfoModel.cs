/*
 * Public-field data holder describing one regression job: its paths, request, properties and type.
 */
using Selmerel.Core;
using Selmerel.Sdk;

namespace Selmerel.Transfer.Server;

public class RegressionJobInfoModel
{
  public string ArchivePath;
  public string ConfigPath;
  public string FilePath;
  public CommandLineClientRequest Request;
  public RegressionProperties RegressionProperties;
  public RegressionType RegressionType;
}
