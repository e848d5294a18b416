/*
 * Combines a caller-supplied path with the staging directory UNC path of the server that is
 * current at the moment Build is called.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class ArtifactProfilePathBuilder
{
    private readonly FileType _FileType;

    private ITransferServerProxy _Server => JaldaLinContext.Client.Servers.Current;

    public string Build(string path)
    {
        var stagingDirectoryUncPath = _Server.ClusterSettings.StagingDirectory.UncPath;
        return FilePath.Combine(stagingDirectoryUncPath, path);
    }   
}
