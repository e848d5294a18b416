/*
 * Stores uploaded files under the host's configured upload directory and opens them again for
 * download. Upload writes through the inherited OnUpload and records where the file lives, while
 * Download reads whatever path it is given. Both methods wrap failures in FSException.
 */
using static Selmerel.Localization.Localizable;
using DEDrake;

namespace Selmerel.Core.Files;

public class FileSystemProviderPublishingDirectory : FileSystemProviderLocal
{
    /// <summary>
    /// Instance field, so each instance keeps the connection for its own host's upload directory.
    /// </summary>
    private FSConnectionLocal _Connection;

    private IServerComponentHost Host { get; }

    public FileSystemProviderPublishingDirectory(IServerComponentHost host)
    {
        Host = host;

        _Connection = new FSConnectionLocal(new FtpConnectInfo
        {
            ProviderType = FSProviderType.Local,
            RootPath = Host.ServerProfile.PublishingProperties.FileUploadSettings.FileUploadDirectory
        })
        {
            SharedConnectionName = "files"
        };
    }

    /// <summary>
    /// Each upload gets a new ShortGuid-named subdirectory, so equal file names do not collide, and
    /// Path.GetFileName drops any directory parts of the caller's name. OnUpload disposes the
    /// stream. info receives both paths and is saved before DownloadPath is returned.
    /// </summary>
    public string Upload(Stream stream, string fileName, DownloadPathInfo info)
    {
        try
        {
            var rawFileName = Path.GetFileName(fileName);
            var directoryName = ShortGuid.NewGuid().ToString();

            Directory.CreateDirectory(Path.Join(_Connection.ConnectInfo.RootPath, directoryName));

            var fullPath = Path.Join(_Connection.ConnectInfo.RootPath, directoryName, rawFileName);

            OnUpload(_Connection, stream, fullPath);

            info.AbsolutePath = fullPath;
            info.DownloadPath = Host.PubFileActionPath.BuildUploadPath(fullPath, directoryName);

            Host.SaveDownloadInfo(info);

            return info.DownloadPath;
        }
        catch (Exception ex)
        {
            throw new FSException(ex);
        }
    }

    public Stream Download(string path)
    {
        try
        {
            return CPFileStream.CreateRead(path);
        }
        catch (FileNotFoundException)
        {
            throw new FSException(string.Format(Strings.CouldNotFindFileInPubDirectory, path));
        }
        catch (Exception ex)
        {
            throw new FSException(ex);
        }
    }
}
