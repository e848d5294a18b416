/*
 * Declares lifecycle operations for a managed process: initialize, start, begin reading its
 * output, stop and verify, all without return values.
 */
using System.Collections.Concurrent;

namespace Selmerel.Transfer.Dataflow.Core
{
    public interface IProcessManager
    {
        void InitializeProcess();

        void StartProcess();

        void BeginProcessOutputRead();

        void StopProcess();

        void VerifyProcess();
    }
}
