using System.IO;
using Selmerel.DataTransfer.REST;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using Selmerel.Persistence;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class TestCaseDocumentRestApi : TestCaseDocumentBase
{

    /// <summary>
    /// Artifacts expected in the CT documents for REST API Regression type before running  
    /// </summary>
    protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes =>
        [FlowActionTemplateType.OpenAPI];

    /// <summary>
    /// File types supported by REST Regression Documents
    /// </summary>
    public override FileType[] AcceptsFileTypes => [FileType.RESTRegressionTest];

    internal override string ClipboardFormat { get; }
    internal override string MetaName => "RestTestCase";

    /// <summary>
    /// Left empty so that a REST test document does nothing when the base baseline hook is called.
    /// </summary>
    protected override void RunBaseline()
    {

    }
  
    /// <summary>
    /// Preview is turned off for every action in a REST test document.
    /// </summary>
    public override bool SupportsPreview(FlowDocumentItemAction action)
    {
        return false;

    }
     
    /// <summary>
    /// Create module specific document persister.
    /// </summary>
    /// <returns></returns>
    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        return new RestTestDocumentPersister();
    }

    
    public DataflowItemDataRestOpenApi ItemData { get; set; } = new DataflowItemDataRestOpenApi();
    /// <summary>
    /// Singleton mode and subflow inputs are fixed for REST test documents and cannot be switched.
    /// </summary>
    public override bool IsSingletonModeSwitchingAllowed => false;
    public override bool IsSubflowInputChangeAllowed => false;
}
