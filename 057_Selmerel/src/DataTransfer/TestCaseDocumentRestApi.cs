/*
 * Test case document for a single REST call, whose ItemData holds the OpenAPI settings that
 * RestTestFlowBuilderBase reads. It allows only the Unknown action template type, accepts only the
 * RestTestCaseDocument file type, and turns off preview, singleton mode switching and subflow
 * input changes. RestApiRegression stores a server URI, a path and a method for a regression run.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Sdk;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.DataTransfer;

public partial class TestCaseDocumentRestApi : TestCaseDocumentBase
{
    protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes => [FlowActionTemplateType.Unknown];

    public override FileType[] AcceptsFileTypes => new[] { FileType.RestTestCaseDocument};

    internal override string ClipboardFormat { get; }

    internal override string MetaName => "RestTestCase";

    public override bool IsSingletonModeSwitchingAllowed { get; } = false;
   
    public override bool IsSubflowInputChangeAllowed => false;
    public override bool SupportsPreview(FlowDocumentItemAction action)
    {
        return false;
    }
    /// <summary>
    /// Initialized at creation, so a new document has an ItemData before anything assigns one.
    /// </summary>
    public DataflowItemDataRestOpenApi ItemData { get; set; } =  new DataflowItemDataRestOpenApi();

    protected override void RunBaseline()
    {
    }

    public override IObjectPersister CreatePersister(IProjectContext? repository = null)
    {
        return new RestTestDocumentPersister();
    }
}
public partial class RestApiRegression
{
    private RestClientHelpers _RestHelper { get; set; }
    private RestMethod _Method { get; set; }
    private string _BaseUrl { get; set; }

    private string _Path { get; set; }

    private int port { get; set; }

    public RestApiRegression(string serverUri, string path, RestMethod method,int port )
    {
        _Method = method;
        _BaseUrl = serverUri;
        _Path = path;
    }

    public void RunRegression()
    {

    }

    public void RunBaseLine()
    {
    }

    private void CreateItemData()
    {
        var item = new DataflowItemDataRestRequest();
        item.RestMethod = _Method;
        item.BaseUrl = _BaseUrl;
        
    }
}
