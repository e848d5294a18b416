using System.Linq;
using Selmerel.Sdk;
using System.Collections.Generic;
using System.Web;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	///  Extensions for DataflowItemDataRestRequest
	/// </summary>
	public static class RequestExtensionMethods
	{
		/// <summary>
		/// Concatenates the path parameters with source resource
		/// </summary>
		/// <param name="request">DataflowItemDataRestRequest</param>
		/// <returns>Full source resource</returns>
		public static string GetFullResource(this DataflowItemDataRestRequest request)
		{
			// Each path parameter becomes a "{name}" segment, e.g. resource "orders" with
			// parameter id gives "orders/{id}".
			var pathParameters = GetParametersByLocation(request, RestParameterLocationType.Path)
				.Select(p => "{" + p.Name + "}")
				.ToDelimitedPath();
				
			return RestApiHelper.JoinPath(false, request.Resource, pathParameters);
		}

		/// <summary>
		/// With a flow path, the namespace and version of the flow's catalog file come before the
		/// resource; without a flow path or catalog file the plain resource is returned.
		/// </summary>
		public static string GetFullResource(this DataflowItemDataRestRequest request, string flowPath)
		{
			if (string.IsNullOrEmpty(flowPath))
				return request.GetFullResource();

			var document = CatalogDocument.LoadAssociatedCatalogFile(flowPath, JaldaLinContext.ProjectController?.GetProjectContext());
			return RestApiHelper.JoinPath(false, document?.Namespace.ToDepNamespace(), document?.Version, request.GetFullResource());
		}
		
		/// <summary>
		/// Concatenates the path parameters and query string parameters with source resource
		/// </summary>
		/// <param name="request">DataflowItemDataRestRequest</param>
		/// <returns>Full source resource</returns>
		public static string GetFullResourceWithParams(this DataflowItemDataRestRequest request)
		{
			var pathParameters = GetParametersByLocation(request, RestParameterLocationType.Path)
				.Select(p => "{" + p.Name + "}")
				.ToDelimitedPath();

			// Query parameters are shown as name=<type> pairs joined by "&", e.g.
			// "page=<Integer>&size=<Integer>".
			var queryParameters = GetParametersByLocation(request, RestParameterLocationType.Query)
				.Select(p => p.Name + "=" + "<" + p.DataType + ">")
				.ToDelimitedPath(delimiter: "&");

			var resourceUrl = RestApiHelper.JoinPath(false, request.Resource, pathParameters);

			// The "?" is added only when there is at least one query parameter.
			if (!string.IsNullOrEmpty(queryParameters)) resourceUrl = string.Join("?", resourceUrl, queryParameters);
			
			return resourceUrl;
		}

		private static IEnumerable<RecordField> GetParametersByLocation(DataflowItemDataRestRequest request, RestParameterLocationType location)
		{
			return request.Parameters.Fields.OfType<RecordField>()
				.Where(p => p.ParameterType == location);
		}

		/// <summary>
		/// True only when the path's parent meta is the exact meta of this request's context data.
		/// </summary>
		public static bool IsRestContext(this DataflowItemDataRestRequest item, ObjectPath path)
		{
			var metaParent = path.MetaParent;

			if (metaParent is null) return false;

			// Reading ContextData builds it if it does not exist yet.
			return item.ContextData.Meta == metaParent;
		}
	}
}
