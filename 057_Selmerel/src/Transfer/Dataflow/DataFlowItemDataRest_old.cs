using Selmerel.Core;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow
{
    //Old code needed for backward compatibility
    public class DataflowItemDataRest2 : DataflowItemDataWithDualMeta
    {
        /// <summary>
        /// Identifies the Swagger connection for the REST API
        /// </summary>
        public SharedResourceFilePath Connection { get; set; } = new SharedResourceFilePath();

        /// <summary>
        /// URL template for a REST API call, with placeholders for path parameters represented by names within curly braces. Example: api/products/{productId}
        /// </summary>
        public string UrlTemplate { get; set; }

        /// <summary>
        /// Indicates the format type in which data is communicated between the client and server in the input REST API call.
        /// </summary>
        public RestFormatType InputFormat { get; set; } = RestFormatType.Json;

        /// <summary>
        /// Indicates the format type in which data is communicated between the client and server in the output REST API call.
        /// </summary>
        public RestFormatType OutputFormat { get; set; } = RestFormatType.Json;

        /// <summary>
        /// REST method used for the API call. Terms GET, POST, PUT and DELETE are used to communicate the action to perform on the API server.
        /// </summary>
        public RestMethod Method { get; set; }

        /// <summary>
        /// Any path or query parameters needed to access the REST API endpoint.
        /// </summary>
        public RecordLayout Parameters { get; set; } = new RecordLayout();

        /// <summary>
        /// Always a set transformation, whatever the format, method or parameters.
        /// </summary>
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

        /// <summary>
        /// Spec collection identifier to fetch from Selmerel Data Service
        /// </summary>
        public string ApiCollectionEndPointName { get; set; }

        /// <summary>
        /// API collection file path.
        /// </summary>
        public SharedResourceFilePath ApiCollectionPath { get; set; } = new SharedResourceFilePath();

        /// <summary>
        /// Encoding name for the call, kept as plain text.
        /// </summary>
        public string EncodingName { get; set; }
    }

    /// <summary>
    /// Empty type, kept so that documents referring to it still load.
    /// </summary>
    public class DataflowItemDataRestConnection : DataflowItemDataBase
    {
    }
}
