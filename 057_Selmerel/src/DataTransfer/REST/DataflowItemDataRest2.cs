/*
 * Holds serializable settings for a REST call step that always classifies itself as a set
 * transformation; both formats default to JSON and the path and parameter objects start non-null.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST;

public class DataflowItemDataRest2 : DataflowItemDataWithDualMeta
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;
    public SharedResourceFilePath Connection { get; set; } = new();

    public RestFormatType InputFormat { get; set; } = RestFormatType.Json;
    public RestFormatType OutputFormat { get; set; } = RestFormatType.Json;
    public string UrlTemplate { get; set; }
    public RecordLayout Parameters { get; set; } = new();
    public RestMethod Method { get; set; }

    public string ApiCollectionEndPointName { get; set; }

    public SharedResourceFilePath ApiCollectionPath { get; set; } = new();
    public string EncodingName { get; set; }
}
