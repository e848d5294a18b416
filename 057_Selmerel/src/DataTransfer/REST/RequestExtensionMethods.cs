/*
 * Builds resource strings for a REST request from its Resource and its path and query parameter
 * fields, and tests whether an object path belongs to the request's context. Path parameters
 * become {name} segments and are appended only when the resource text does not already hold them,
 * so placeholders written into the resource are not doubled. The flow-path overload reads the
 * catalog file of the flow to supply namespace and version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public static class RequestExtensionMethods
    {
        public static string GetFullResource(this DataflowItemDataRestRequest request, string apiNamespace,
                                             string apiVersion)
        {
            // Example: with Resource "orders/{id}" and path fields id and line, only "{line}" is
            // added; the segments are joined by ToDelimitedPath and placed after namespace,
            // version and resource.
            var paramString = GetParametersByLocation(request, RestParameterLocationType.Path)
                              .Select(p => "{" + p.Name + "}")
                              .Where(p => !request.Resource.Contains(p))
                              .ToDelimitedPath();

            return RestApiHelper.JoinPath(false, new[] {apiNamespace, apiVersion, request.Resource, paramString});
        }

        public static string GetFullResource(this DataflowItemDataRestRequest request, string flowPath = "")
        {
            // With no flow path, no catalog is read and namespace and version are passed as null.
            if(flowPath.IsNullOrEmpty())
            {
                return request.GetFullResource(null, null);
            }

            var file = flowPath;
            var document = CatalogDocument.LoadAssociatedCatalogFile(file, JaldaLinContext.ProjectController?.GetProjectContext());

            // If no catalog document is found, the null-conditional chain yields null for both
            // namespace and version.
            return request.GetFullResource(document?.Namespace.ToDepNamespace(), document?.Version);
        }

        public static string GetFullResourceWithParams(this DataflowItemDataRestRequest request)
        {
            var pathParamString = GetParametersByLocation(request, RestParameterLocationType.Path)
                                  .Select(p => $"{{{p.Name}}}")
                                  .Where(p => !request.Resource.Contains(p)).ToDelimitedPath();

            var queryParamString = GetParametersByLocation(request, RestParameterLocationType.Query)
                                  .Select(p => p.Name + "=<" + p.DataType + ">").ToDelimitedPath("&");

            var resource = RestApiHelper.JoinPath(false, new[] {request.Resource, pathParamString});
            // Query fields become name=<DataType> pairs joined by &, added after ?; with no query
            // fields the resource is returned without ?.
            return !string.IsNullOrEmpty(queryParamString) ? string.Join("?", resource, queryParamString) : resource;
        }

        private static IEnumerable<RecordField> GetParametersByLocation(DataflowItemDataRestRequest request,
                                                                        RestParameterLocationType location)
        {
            return request.Parameters.Fields.OfType<RecordField>().Where(p => p.ParameterType == location);
        }

        public static bool IsRestContext(this DataflowItemDataRestRequest item, ObjectPath path)
        {
            var parentMeta = path.MetaParent;
            if(parentMeta == null) return false;

            // Compares by reference, so an equal but separate meta instance does not count.
            return ReferenceEquals(item.ContextData.Meta, parentMeta);
        }
    }
}
