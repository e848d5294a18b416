using System.Linq.Expressions;
using System.Net.Http;
using Selmerel.Core;

namespace Selmerel.Core;


/// <summary>
/// Represents an index configuration for a vector database.
/// </summary>
public class VectorDbIndex
{
    /// <summary>
    /// Gets or sets the name of the index.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the dimension of the index. Default value is 1024.
    /// </summary>
    public int Dimension { get; set; } = 1024; // Set with default value

    /// <summary>
    /// Gets or sets the metric used for similarity calculation.
    /// </summary>
    public string Metric { get; set; }

    /// <summary>
    /// Gets or sets the number of pods.
    /// </summary>
    public int? Pods { get; set; }

    /// <summary>
    /// Gets or sets the number of replicas.
    /// </summary>
    public int? Replicas { get; set; }

    /// <summary>
    /// Gets or sets the type of pod.
    /// </summary>
    public string PodType { get; set; }

    /// <summary>
    /// Gets or sets the site URL.
    /// </summary>
    public string SiteUrl { get; set; }
}
