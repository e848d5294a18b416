/*
 * Builds example REST endpoint URLs for a dataflow document at design time. Each public entry
 * point takes a REST request item, either the one passed in or the first action whose item data is
 * a REST request. It then picks a route, optionally appends namespace and version segments, and
 * joins the server base URL, the route, the request resource and a parameter template. When the
 * server base URL or the item's resource is empty, the entry points return an empty string instead
 * of a URL.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;

namespace Selmerel.TransferControls;

public static class ApiExampleUrlHelperDesignTime
{
    /// <summary>
    /// Works like GetCompleteUrlWithVersionNamespace, but the namespace segment is the literal
    /// {Namespace}, so the result is a template. For example, base S, version v1 and resource
    /// orders give S/api/publishing/{Namespace}/v1/orders.
    /// </summary>
    public static string GetCompleteUrlWithNamespacePlaceholder(RDataflowDocument currentDocument, string namespaceName, string apiVersion)
    {
        var itemData = GetItemData(null, currentDocument);
        var resource = GetResourceWithNsAsPlaceHolder(currentDocument, itemData, namespaceName, apiVersion);

        if (!CannotMakeUrl(itemData))
        {
            return MakeUrl(itemData, resource);
        }

        return string.Empty;
    }

    private static string GetResourceWithNsAsPlaceHolder(RDataflowDocument currentDocument, DataflowItemDataRestRequest itemData, string namespaceName, string apiVersion)
    {
        return GetCompleteResource(currentDocument, itemData, "{Namespace}", apiVersion);
    }

    /// <summary>
    /// Uses the bare route with no namespace or version segments. An item passed in explicitly
    /// takes the place of the document's first REST request item.
    /// </summary>
    public static string GetCompleteUrl(FlowDocument doc, DataflowItemDataRestRequest item = null)
    {
        var itemData = GetItemData(item, doc);

        var route = GetRoute(doc, itemData);

        if (!CannotMakeUrl(itemData))
        {
            return MakeUrl(itemData, route);
        }

        return string.Empty;
    }

    public static string GetCompleteUrlWithVersionNamespace(FlowDocument doc, string namespaceName, string apiVersion)
    {
        var itemData = GetItemData(null, doc);
        var resource = GetCompleteResource(doc, itemData, namespaceName, apiVersion);

        if (!CannotMakeUrl(itemData))
        {
            return MakeUrl(itemData, resource);
        }

        return string.Empty;
    }

    /// <summary>
    /// Each segment gets a leading slash only if it lacks one. Route /api/publishing, namespace
    /// sales and version v1 give /api/publishing/sales/v1.
    /// </summary>
    private static string GetCompleteResource(FlowDocument doc, DataflowItemDataRestRequest itemData, string namespaceName, string apiVersion)
    {
        var route    = GetRoute(doc, itemData);
        var resource = route + AddBasePath(namespaceName) + AddBasePath(apiVersion);

        return resource;
    }

    public static DataflowItemDataRestRequest GetItemData(DataflowItemDataRestRequest item, FlowDocument doc)
    {
        if (item != null)
        {
            return item;
        }

        return doc.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestRequest).ItemData as DataflowItemDataRestRequest;
    }

    /// <summary>
    /// A plot document, meaning an RDataflowDocument whose plot details have a non-blank plot name,
    /// routes to /api/plots. Any other document falls back to the publishing route chosen by
    /// processing type.
    /// </summary>
    private static string GetRoute(FlowDocument doc, DataflowItemDataRestRequest itemData)
    {
        if (doc is not RDataflowDocument rDataflowDocument)
            return GetRoute(itemData);

        var plotDetails = PlotHelper.GetPlotDetails(rDataflowDocument);

        if (plotDetails == null || string.IsNullOrWhiteSpace(plotDetails.PlotName))
            return GetRoute(itemData);

        return "/api/plots";
    }

    private static bool CannotMakeUrl(DataflowItemDataRestRequest itemData)
    {
        // A URL needs both the globally configured server base URL and the item's resource.
        return string.IsNullOrEmpty(EndpointBaseUrl.ServerBaseUrl) || string.IsNullOrEmpty(itemData.Resource);
    }

    private static string MakeUrl(DataflowItemDataRestRequest itemData, string route)
    {
        return GetBaseUrl(itemData, route) + GetParameterString(itemData);
    }

    private static string GetBaseUrl(DataflowItemDataRestRequest itemData, string route)
    {
        // ServerBaseUrl S, route /api/publishing and Resource orders give S/api/publishing/orders.
        // The base URL is used as it is, with no slash added.
        return EndpointBaseUrl.ServerBaseUrl + route + AddBasePath(itemData.Resource);
    }

    private static string GetRoute(DataflowItemDataRestRequest itemData) => itemData.RequestProcessingType == RequestProcessingType.Async ?
               "/api/publishingAsync" : "/api/publishing";

    private static string AddBasePath(string resource) => resource.StartsWith("/") ? resource : "/" + resource;

    private static string GetParameterString(DataflowItemDataRestRequest itemData)
    {
        // All over an empty sequence is true, so fields that contain no RecordField at all also
        // yield no parameter string.
        var allBodyParameters = itemData.Parameters.Fields.OfType<RecordField>().All(p => p.ParameterType == RestParameterLocationType.Body);
        if (itemData.Parameters.Fields.Count == 0 || allBodyParameters)
        {
            return string.Empty;
        }

        string   parameterString = AddParameters(itemData);
        var hasPath = itemData.Parameters.Fields.OfType<RecordField>().Any(x => x.ParameterType == RestParameterLocationType.Path);

        // A slash separates the parameter part from the resource only when at least one path
        // parameter exists. Output with only query parameters is appended directly.
        var res = hasPath ? "/" + parameterString : $"{parameterString}";

        return res;
    }

    private static string AddParameters(DataflowItemDataRestRequest itemData)
    {
        var url = new Url();

        AddUrlParams(itemData, url);

        AddQueryParams(itemData, url);

        return url.GetFullUrl();
    }

    private static void AddQueryParams(DataflowItemDataRestRequest itemData, Url url)
    {
        itemData.Parameters.Fields.OfType<RecordField>().Where(
        p => p.ParameterType == RestParameterLocationType.QueryString
        ).ForEach(p =>
        {
            // The query value is the field's DataType in angle brackets, not a real value.
            url.AddQueryParameter(p.Name, $"<{p.DataType}>", false);
        }
       );
    }

    private static void AddUrlParams(DataflowItemDataRestRequest itemData, Url url)
    {
        // Each path field becomes a {Name} placeholder in field order; customerId gives
        // {customerId}.
        var urlParameters = itemData.Parameters.Fields.OfType<RecordField>()
                                       .Where(p =>
                                            p.ParameterType == RestParameterLocationType.Path)
                                       .Select(p => $"{{{p.Name}}}")
                                       .ToDelimitedPath();

        url.Template = urlParameters;
    }
}
