/*
 * Splits a resource path on "/" into ordered segments tagged with the given method, marking
 * brace-wrapped segments as parameters.
 */
using Selmerel.DataContracts.Server;

namespace Selmerel.DataTransfer;

internal class EndpointPathSegmentBuilder
{
    public EndpointPathSegment[] Build(string resource, string method)
    {
        var segments = resource.Split("/");

        // Blank segments are dropped before numbering; "/users/{id}" gives "users" at position 0
        // and "{id}" at 1 as a parameter.
        var position = 0;
        var segmentsList = segments
            .Where(s => !string.IsNullOrWhiteSpace(s))
            .Select(segment => new EndpointPathSegment
            {
                ArtifactId = 0,
                Segment = segment,
                Position = position++,
                IsParameter = segment.StartsWith("{") && segment.EndsWith("}"),
                Method = method
            });
        return segmentsList.ToArray();
    }
}
