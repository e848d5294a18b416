/*
 * Public contract to start a machine-learning Python process and to terminate one by id.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;

public interface IPythonComponent
{
    Response<long> StartProcess(IMLProcessInfo newDeployment);
    Response<long> TerminateProcess(long processId);
}
