/*
 * Defines a workflow step that runs a SQL script file over the inherited database settings. The
 * file path is a shared-resource path and is checked during verification. It is exposed as a UNC
 * path for editing. Inbound mapping may only set the file path. RunSqlFileProcessor executes the
 * step.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName(CommonPropertyValues.SQLFILE)]
public class WorkflowItemDataRunSqlFile : WorkflowItemDataRunSql, ISupportsEditFile, IFlowItemDataRunSqlFile
{
	/// <summary>
	/// Matches the property name on WorkflowItemDataRunSqlFileInbound.
	/// </summary>
	private const string STR_FilePath = "FilePath";

	/// <summary>
	/// Gets or sets the SQL script file.
	/// </summary>
	[Parameterize((int)ParameterId.FilePath)]
	[Required]
	public SharedResourceFilePath FilePath { get; set; } = new();

	public WorkflowItemDataRunSqlFile()
	{
		InboundType = typeof(WorkflowItemDataRunSqlFileInbound);
	}

	/// <inheritdoc />
	public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat([FilePath]);

	/// <inheritdoc />
	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);
		// Runs the base checks first, then the file-path check labelled as the SQL script file.
		VerifyFilePath(name, verifier, FilePath, Localizable.Strings.SQLScriptFile);
	}

    /// <summary>
    /// Editors see the UNC form of the path, not the path as stored.
    /// </summary>
    string ISupportsEditFile.FilePath => FilePath.UncPath;

    /// <inheritdoc />
    public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> mappedPaths, IFlowRuntimeContext? context = null)
    {
        foreach (var destinationPath in mappedPaths.Keys)
        {
            switch (destinationPath.MetaElement.Name)
            {
                case STR_FilePath:
                    // A value that is not a string is passed to SetPath as null.
                    FilePath.SetPath((mappedPaths[destinationPath]) as string, true);
                    break;
                default:
                    // Any mapped name other than FilePath stops mapping with an error.
                    throw new TransferException(Localizable.Messages.InvalidMappedPathP0.Inject(destinationPath), Name);
            }
        }
    }
    /// <inheritdoc />
    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new RunSqlFileProcessor(context, this);
    }
}
