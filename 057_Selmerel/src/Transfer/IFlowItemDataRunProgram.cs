/*
 * Settings for running a program: its path and startup directory, parameters, the identity to run
 * as with an encrypted password, the exit value treated as success, waiting and failure flags,
 * trace output flags and a timeout.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IFlowItemDataRunProgram : IFlowItemData
{
    #region Properties

    FilePath ProgramName {  get; set; }

    FilePath StartupDirectory { get; set; }

    string Parameters { get; set; }

    string RunAs { get; set; }

    int SuccessValue { get; set; }

    EncryptedString Password { get; set; }

    bool WaitForJobToFinish { get; set; }

    bool FailIfUnsuccessful { get; set; }

    bool WriteErrorOutputToTrace { get; set; }

    bool WriteStandardOutputToTrace { get; set; }

    int  Timeout { get; set; }

    #endregion
}
