/*
 * Extends the database copy action with a JSON mapping context and REST API connection settings,
 * always uses JsonToDatabaseCopyProcessor, and verifies only MappingContext.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("CapiToDatabaseCopy")]
public class WorkflowItemDataJsonToDatabaseCopy : WorkflowItemDataDatabaseCopy, IHasRestApiConnectInfo
{
    [ParameterContainer(9, NoLabel = true)]
    public JsonToDatabaseContext MappingContext { get; set; } = new JsonToDatabaseContext();

    private RestApiConnectInfo _apiConnectInfo;

    public RestApiConnectInfo ApiConnectInfo
    {
        // While unset, each read returns a new default instance that is not stored, so edits to it
        // are not kept.
        get => _apiConnectInfo ?? new RestApiConnectInfo();
        set => _apiConnectInfo = value;
    }
    public override IWorkflowLoopProcessor CreateLoopProcessor(WorkflowRuntimeContext context, string name) => new JsonToDatabaseCopyProcessor(context, this);

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        MappingContext.Verify(name, verifier);
    }
}
