/*
 * Settings for generating a service: class, namespace, action and method names, a VB switch, the
 * job file and output paths, and the job server name and port. FilePath starts as an empty
 * FilePath rather than null.
 */
using Selmerel.Core;
namespace Selmerel.Transfer.Dataflow;
public class ServiceGenerationOptions
{
    public string ClassName { set; get; }

    public string Namespace { get; set; }

    public string ActionName { get; set; }

    public string MethodName { get; set; }

    public bool GenerateVb { get; set; }

    public FilePath JobFilePath { get; set; }

    public FilePath FilePath { get; set; } = new FilePath();

    public string JobServerName { get; set; }

    public int JobServerPort { get; set; }
}
