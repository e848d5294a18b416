/*
 * Settings for an FTP flow item: connection details, the file action, local and remote paths, a
 * new file name, and a flag named for leaving the connection open.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public interface IFlowItemDataFtp : IFlowItemData
{
    FtpConnectInfo   Connection        { get; set; }
    FtpFileAction FileAction { get; set; }
    FilePath         LocalPath         { get; set; }
    string           NewFileName       { get; set; }
    FilePath         RemotePath        { get; set; }
    bool             LeaveConnectionOpen { get; set; }
}
