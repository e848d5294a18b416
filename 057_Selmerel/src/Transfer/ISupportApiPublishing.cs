using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer;

/// <summary>
/// Indicates whether a dataflow should be exposed as a public API endpoint
/// when deployed to Selmerel Server.
/// </summary>
public interface ISupportApiPublishing
{
    /// <summary>
    /// True publishes the dataflow as an API endpoint when deployed.
    /// </summary>
    bool IsApiPublishingObject { get; set; }
}
