using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selmerel.Core
{
    /// <summary>
    /// Base class for artifact requests in client context operations
    /// </summary>
    public class ClientContextRequest
    {
        /// <summary>
        /// Type of artifact request (e.g., "dataflow", "dataModel", "workflow", "currentDocument")
        /// </summary>
        [JsonProperty("type")]
        public string? Type { get; set; }

        /// <summary>
        /// Name of the artifact to analyze
        /// </summary>
        [JsonProperty("name")]
        public string? Name { get; set; }
    }

    /// <summary>
    /// Dataflow-specific request with flags for including actions and layouts
    /// </summary>
    public class DataflowRequest : ClientContextRequest
    {
        /// <summary>
        /// Whether to include detailed action information
        /// </summary>
        [JsonProperty("include_actions")]
        public bool IncludeActions { get; set; }

        /// <summary>
        /// Whether to include layout information
        /// </summary>
        [JsonProperty("include_layouts")]
        public bool IncludeLayouts { get; set; }
    }

    /// <summary>
    /// Workflow-specific request with flags for including actions and maps
    /// </summary>
    public class WorkflowRequest : ClientContextRequest
    {
        /// <summary>
        /// Whether to include detailed action information
        /// </summary>
        [JsonProperty("include_actions")]
        public bool IncludeActions { get; set; }

        /// <summary>
        /// Whether to include map information
        /// </summary>
        [JsonProperty("include_maps")]
        public bool IncludeMaps { get; set; }
    }

    /// <summary>
    /// Data model request with flags for entity information
    /// </summary>
    public class DataModelRequest : ClientContextRequest
    {
        /// <summary>
        /// Whether to include entity information
        /// </summary>
        [JsonProperty("include_entities")]
        public bool IncludeEntities { get; set; }
    }

    /// <summary>
    /// Current document request for analyzing the currently open document in Selmerel Designer
    /// </summary>
    public class CurrentDocumentRequest : ClientContextRequest
    {
        /// <summary>
        /// Type of the current document (e.g., "Dataflow", "Workflow", "DataModel", "Mapping")
        /// </summary>
        [JsonProperty("document_type")]
        public string? DocumentType { get; set; }

        /// <summary>
        /// Name of the currently selected item in the document (canvas, component, etc.)
        /// </summary>
        [JsonProperty("selected_item")]
        public string? SelectedItem { get; set; }
    }

    /// <summary>
    /// Container for multiple artifact requests
    /// </summary>
    public class DescriptorRequest
    {
        /// <summary>
        /// List of artifact requests to process
        /// </summary>
        [JsonProperty("artifact_requests")]
        public List<ClientContextRequest> ArtifactRequests { get; set; } = new List<ClientContextRequest>();

        /// <summary>
        /// Serialize this request to JSON string
        /// </summary>
        /// <returns>JSON representation of this request</returns>
        public string ToJson()
        {
            // With type names turned off, subclass fields are still written from the runtime type,
            // but their type is not recorded.
            var settings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None, // Explicit control over JSON structure for McpServer compatibility
                Formatting = Newtonsoft.Json.Formatting.Indented
            };
            return JsonConvert.SerializeObject(this, settings);
        }

        /// <summary>
        /// Deserialize from JSON string
        /// </summary>
        /// <param name="json">JSON string to deserialize</param>
        /// <returns>DescriptorRequest instance</returns>
        public static DescriptorRequest? FromJson(string json)
        {
            var settings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None, // Explicit control over JSON structure for McpServer compatibility
                Formatting = Newtonsoft.Json.Formatting.Indented
            };
            // Without type names, every item is read back as the base ClientContextRequest, so
            // subclass flags are lost on a round trip. Null or empty input returns null.
            return JsonConvert.DeserializeObject<DescriptorRequest>(json, settings);
        }
    }
}
