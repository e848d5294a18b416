/*
 * Defines a workflow step that runs an SSIS package through an executable. It reuses the
 * run-program contract and RunProgramProcessor. The program path falls back to a default
 * executable path. The argument string is always built from the package path plus any extra
 * arguments. As with RunProgram, the step cannot run in a cloud deployment.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName(CommonPropertyValues.RUNSSISPACKAGE)]
public class WorkflowItemDataRunSSIS : WorkflowItemDataBuiltIn, IFlowItemDataRunProgram
{
    private const string DEFAULT_EXE_PATH = @"C:\Program Files\Microsoft SQL Server\150\DTS\Binn\DTExec.exe";
    private FilePath _ProgramName = new();

    /// <summary>
    /// Gets or sets the SQL Server Integration Services (SSIS) file path.
    /// </summary>
    [Parameterize(29)]
    public FilePath SSISFilePath { get; set; } = new();

    /// <summary>
    /// Gets or sets the path to program to run.
    /// </summary>
    [Parameterize(18)]
    public  FilePath ProgramName
    {
        // An empty stored path yields a new FilePath on the default executable each time. The
        // stored value itself is not changed.
        get => !string.IsNullOrEmpty(_ProgramName.Path) ? _ProgramName : new FilePath(DEFAULT_EXE_PATH, true);
        set => _ProgramName = value;
    }

    /// <summary>
    /// Gets or sets the name of the folder being used for startup.
    /// </summary>
    public FilePath StartupDirectory { get; set; } = new();

    [Parameterize(31)]
    public string Parameters
    {
        get
        {
            // Example: for package C:\pkg\a.dtsx and extra arguments "/Rep E", the result is /File
            // "C:\pkg\a.dtsx" /Rep E. The quotes keep a path with spaces as a single argument.
            var parameters = $"/File \"{SSISFilePath.Path}\"";

            if (!string.IsNullOrEmpty(ArgumentParameters))
            {
                parameters = $"{parameters} {ArgumentParameters}";
            }

            return parameters;
        }

        // Assignments are discarded, so the value always comes from SSISFilePath and
        // ArgumentParameters.
        set {}
    }

    public string? ArgumentParameters { get; set; }

    /// <inheritdoc />
    public string? RunAs { get; set; }

    /// <inheritdoc />
    public int SuccessValue { get; set; }

    /// <inheritdoc />
    public EncryptedString Password { get; set; }

    /// <inheritdoc />
    public bool WaitForJobToFinish { get; set; }

    /// <inheritdoc />
    public bool FailIfUnsuccessful { get; set; }

    /// <inheritdoc />
    public bool WriteErrorOutputToTrace { get; set; }

    /// <inheritdoc />
    public bool WriteStandardOutputToTrace { get; set; }

    /// <inheritdoc />
    public int Timeout { get; set; }

    #region Constructor

    /// <summary>
    /// Sets the same wait, failure and stdout-trace defaults as RunProgram. It does not set Timeout
    /// or Password here.
    /// </summary>
    public WorkflowItemDataRunSSIS()
    {
        FailIfUnsuccessful = true;
        WaitForJobToFinish = true;
        WriteStandardOutputToTrace = true;
    }

    #endregion

    #region Public methods

    /// <inheritdoc />
    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        // Same cloud restriction as RunProgram, because both use RunProgramProcessor.
        if (JaldaLinContext.IsCloudDeployment)
        {
            throw new TransferException(Localizable.Messages.RunProgramActionIsNotSupportedInCloudDeployment, Name);
        }

        return new RunProgramProcessor(context, this);
    }

    #endregion
}
