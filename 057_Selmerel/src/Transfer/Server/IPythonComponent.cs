/*
 * Internal contract to start and terminate Python processes by id and report how many are running.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;

internal interface IPythonComponent
{
    int RunningCount { get; }
    Response<long> StartProcess(IMLProcessInfo processInfo);
    Response<long> TerminateProcess(long processId);
}
