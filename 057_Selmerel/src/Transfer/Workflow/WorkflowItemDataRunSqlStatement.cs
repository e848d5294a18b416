/*
 * Defines a workflow step that runs one SQL statement, whose text supports interpolation. Inbound
 * mapping may only set SQLCommandText. Any other name throws a TransferException. Verification
 * adds a check of the statement text. RunSqlStatementProcessor performs the execution.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName(CommonPropertyValues.SQLSCRIPT)]
public class WorkflowItemDataRunSqlStatement : WorkflowItemDataRunSql
{
    private const string STR_SQLCommandText = "SQLCommandText";

    public WorkflowItemDataRunSqlStatement()
    {
        InboundType = typeof(WorkflowItemDataRunSqlStatementInbound);
    }

    /// <summary>
    /// Gets or sets the SQL statement to be run.
    /// </summary>
    [Parameterize((int)ParameterId.SQLCommandText, SupportsInterpolation = true)]
    [Required]
    public string SqlCommandText { get; set; }

    /// <inheritdoc />
    public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> mappedPaths, IFlowRuntimeContext? context = null)
    {
        foreach (var destinationPath in mappedPaths.Keys)
        {
            switch (destinationPath.MetaElement.Name)
            {
                case STR_SQLCommandText:
                    // A value that is not a string sets SqlCommandText to null. The Verify check
                    // would then see a null statement.
                    SqlCommandText = (mappedPaths[destinationPath]) as string;
                    break;
                default:
                    throw new TransferException(Localizable.Messages.InvalidMappedPathP0.Inject(destinationPath), Name);
            }
        }
    }
    /// <inheritdoc />
    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new RunSqlStatementProcessor(context, this);
    }

    /// <inheritdoc />
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        // The statement is checked as a parameterized string, after the base SQL checks.
        verifier.VerifyParameteredString(Name, SqlCommandText, nameof(SqlCommandText));
    }
}
