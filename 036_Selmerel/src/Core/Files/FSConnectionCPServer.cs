/*
 * Connects to a CP file server over REST. The constructor builds a helper and connection
 * properties from the same URL and port. TestConnection asks the server for its status, and
 * BuildFullName maps a server-side path to a CP-protocol path named after the shared connection.
 */
using Selmerel.DataContracts;

namespace Selmerel.Core.Files;

public class FSConnectionCPServer : FSConnectionBase
{
    public FSRestHelper Helper { get; set; }

    public CPServerConnectionProperties ServerConnectionProperties { get; set; }

    public FSConnectionCPServer(FtpConnectInfo info) : base(info)
    {
        Helper = new FSRestHelper(info.Url, info.Port);
        ServerConnectionProperties = new CPServerConnectionProperties(info.Authentication, info.Url, info.Port,
            "CPFileSystem");
    }

    public override void TestConnection()
    {
        // The returned bool is discarded, so the test fails only if the GET call itself throws.
        Helper.Get<bool>("GetStatus", ServerConnectionProperties);
    }

    public string BuildFullName(FileSystemInfo info)
    {
        var serverRoot = ServerConnectionProperties.Root;
        var newRoot = CloudPath.Join(UriPath.STR_Prot_Cp, SharedConnectionName);

        // When the server root is empty, the new root gets a trailing directory separator before
        // ReplaceFirst swaps the root in FullName for it. The result is joined and converted to
        // the platform's separators.
        if (String.IsNullOrEmpty(serverRoot))
            newRoot += $@"{Path.DirectorySeparatorChar}";

        var name = info.FullName.ReplaceFirst(serverRoot, newRoot);
        return CloudPath.ConvertToPlatformPath(CloudPath.Join(name));
    }
}
