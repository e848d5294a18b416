/*
 * Adds a key built from one endpoint to the catalog path helpers. For example, request type Query,
 * a method described as "Get" and resource orders give "[Query] GET orders ", including the
 * trailing space.
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class EndpointResourceCatalogPathHandler : ResourceCatalogPathHandler
{
    private readonly Endpoint Details;

    public EndpointResourceCatalogPathHandler(Endpoint details, ICatalogInfo info) : base(info)
    {
        this.Details = details;
    }

    public string GetAlternateKey()
    {
        var builder = new StringBuilder();

        builder.Append($"[{Details.RequestType}] ");
        builder.Append(EnumProcessor.GetDescription(Details.RestMethod).ToUpper());
        builder.Append( $" {Details.Resource} ");

        return builder.ToString();
    }
}
