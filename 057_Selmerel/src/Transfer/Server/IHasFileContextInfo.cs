/*
 * Read-only file context: project, user, server job type and a resolved file path.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public interface IHasFileContextInfo
    {
        IProjectContext Project { get; }

        UserInfo UserInfo { get; }

        ServerJobType TransferJobType { get; }

        FilePath FilePathResolved { get; }
    }
}
