/*
 * Builds the full path of an artifact's quality file. It appends "Quality" and the file type's
 * extension to the artifact path, then combines the result with the staging directory UNC path of
 * whichever server is current when Build runs.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class ArtifactDataQualityPathBuilder
{
    private readonly string _ArtifactPath;
    private readonly FileType _FileType;

    private ITransferServerProxy _Server => JaldaLinContext.Client.Servers.Current;

    public ArtifactDataQualityPathBuilder(string artifactPath, FileType fileType)
    {
        _ArtifactPath = artifactPath;
        _FileType = fileType;
    }

    public string Build()
    {
        var stagingDirectoryUncPath = _Server.ClusterSettings.StagingDirectory.UncPath;
        var path = _ArtifactPath + "Quality" + _FileType.GetExtention();
        return FilePath.Combine(stagingDirectoryUncPath, path);
    }
}
