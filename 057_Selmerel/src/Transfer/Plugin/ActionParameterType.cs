/*
 * Ten parameter kinds, None as 0, covering single values, file and directory paths, and several
 * connection info types.
 */
namespace Selmerel.Transfer.Plugin
{
    public enum ActionParameterType
    {
        None,
        SingleValue,
        FilePathInput,
        FilePathOutput,
        DirectoryPath,
        WebConnectInfo,
        FtpConnectInfo,
        DbInfo,
        RestApiConnectInfo,
        AS2ConnectInfo
    }
}
