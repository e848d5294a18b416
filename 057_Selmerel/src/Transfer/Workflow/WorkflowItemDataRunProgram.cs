/*
 * Defines a workflow step that starts an external program. It holds the program path, arguments,
 * startup folder, run-as account and password, plus flags for waiting, failure handling and trace
 * output. Inbound mapping can override the path, arguments and startup folder by matching names.
 * Processor creation refuses to run in a cloud deployment; otherwise RunProgramProcessor receives
 * this instance.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName(CommonPropertyValues.RUN_EXE)]
public class WorkflowItemDataRunProgram : WorkflowItemDataBuiltIn, IFlowItemDataRunProgram
{
    /// <summary>
    /// Gets or sets the path to program to run.
    /// </summary>
    [Parameterize(21,
        SupportsInterpolation = true)]
    [Required]
    public FilePath ProgramName { get; set; } = new();


    /// <inheritdoc />
    [Parameterize(27, SupportsInterpolation = true)]
    public string? Parameters { get; set; }


    /// <summary>
    /// Gets or sets the name of the folder being used for startup.
    /// </summary>
    [Parameterize(24, SupportsInterpolation = true)]
    public FilePath StartupDirectory { get; set; } = new();

    /// <inheritdoc />
    [Parameterize(30,
        SupportsInterpolation = true)]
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
    /// Defaults: wait for the program, fail if unsuccessful, write standard output to trace, and
    /// Timeout 180. Error output is not traced and SuccessValue stays 0. Output uses only the base
    /// outbound type.
    /// </summary>
    public WorkflowItemDataRunProgram()
    {
        FailIfUnsuccessful = true;
        WaitForJobToFinish = true;
        WriteStandardOutputToTrace = true;
        Password = new();
        Timeout = 180;
        InboundType = typeof(WorkflowItemDataRunProgramInbound);
        OutboundType = typeof(WorkflowOutboundBase);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Adds the program and startup paths to those reported by the base, so both are handled along
    /// with other file paths.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat([ProgramName, StartupDirectory]);

    /// <inheritdoc />
    public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> mappedPaths, IFlowRuntimeContext? context = null)
    {
        foreach (var destinationPath in mappedPaths.Keys)
        {
            // Every mapped value is cast to string?. A null value passes through, but a non-string
            // value throws InvalidCastException.
            var value = (string?)mappedPaths[destinationPath];

            // The case names match the properties of WorkflowItemDataRunProgramInbound. Any other
            // destination name stops the mapping with a TransferException naming this item; values
            // applied before it stay set.
            switch (destinationPath.MetaElement.Name)
            {
                case "ProgramPath":
                    ProgramName.SetPath(value, true);
                    break;

                case "ParameterString":
                    Parameters = value;
                    break;

                case "StartupDirectory":
                    StartupDirectory.SetPath(value, true);
                    break;

                default:
                    throw new TransferException(Localizable.Messages.InvalidMappedPathP0.Inject(destinationPath), Name);
            }
        }
    }
    /// <inheritdoc />
    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        // Running programs is blocked in cloud deployments, so no processor is ever created there.
        if (JaldaLinContext.IsCloudDeployment)
        {
            throw new TransferException(Localizable.Messages.RunProgramActionIsNotSupportedInCloudDeployment, Name);
        }

        return new RunProgramProcessor(context, this);
    }

    #endregion
}
