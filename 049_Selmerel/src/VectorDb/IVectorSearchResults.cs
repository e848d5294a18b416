/*
 * Declares the shape of vector search results: raw results, matched items and a namespace. It also
 * defines enums for write actions and similarity metrics; the metric members carry lower-case
 * labels.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.VectorDb;

public interface IVectorSearchResults
{
    List<object> Results { get; set; }
    MatchedItem[] Matches { get; set; }
    string Namespace { get; set; }
}

public enum VectorDbWriteAction
{
    Upsert = 0,
    Delete = 1
}

public enum MetricType
{
    [Core.EnumDescriptionAttribute("cosine")]
    Cosine = 0,

    [Core.EnumDescriptionAttribute("dotproduct")]
    DotProduct = 1,

    [Core.EnumDescriptionAttribute("euclidean")]
    Euclidean = 2
}
