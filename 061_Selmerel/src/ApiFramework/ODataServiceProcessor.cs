/*
 * Answers an OData request from its rewritten path. A request with nothing after the first segment
 * under /api/OData/ gets the service document, a path ending in $metadata gets the model metadata,
 * and anything else runs as a query against the database named by the first node. Each branch
 * reports its result through RaiseCompleted, returning not-found when the model or database name
 * is missing. Only ProcessQueryResult catches exceptions; elsewhere they propagate to the caller.
 */
using System;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.OData.Ado;

namespace Selmerel.ApiFramework;

public class ODataServiceProcessor : DisposableBase
{
	public void Process(ODataServiceContext context)
	{
		var path = context.Path;
		if (IsServiceDocRequest(context))
		{
			// All slashes are removed, and what is left is used as the database name.
			path = path.Replace("/", string.Empty);
			SetServiceDocument(path, context);
			return;
		}

		if (IsPathMetaRequest(path))
		{
			// Drops the $metadata node, so the node before it becomes the database name.
			path = path.RemoveLastNode();
			var dbName = path.GetLastNode();
			SetMetaDataResult(dbName, context);
			return;
		}

		ProcessModel(context, path);
	}

	private static bool IsPathMetaRequest(string path)
	{
		return path.GetLastNode() == "$metadata";
	}

	private static bool IsServiceDocRequest(ODataServiceContext context)
	{
		// Tests the raw OriginalPath, not the rewritten Path.
		return GetServiceDocPath(context) == string.Empty;
	}

	private static string GetServiceDocPath(ODataServiceContext context)
	{
		return context.OriginalPath
			.GetRightOf("/api/OData/", false)
			.GetRightOf('/');
	}

	private void SetServiceDocument(string dbName, ODataServiceContext context)
	{
		var requestProcessor = new ODataRequestProcessor(context.Params);

		var result = new EndpointResult();

		if (!requestProcessor.ModelExists(dbName))
		{
			result.SetNotFound();
			context.RaiseCompleted(result);
			return;
		}

		var stream = requestProcessor.GetServiceDocument(dbName);
		// The service document and query results are JSON; only metadata is sent as XML.
		result.SetStreamResponse(stream, "application/json");
		context.RaiseCompleted(result);
	}

	private void ProcessModel(ODataServiceContext context, string path)
	{
		// A blank first node means no database is named, so the request gets a not-found result.
		var dbName = path.GetFirstNode();
		if (string.IsNullOrWhiteSpace(dbName))
		{
			var endpointResult = new EndpointResult();
			endpointResult.SetNotFound();
			context.RaiseCompleted(endpointResult);
			return;
		}

		ProcessQueryResult(context, path);
	}

	private void SetMetaDataResult(string dbName, ODataServiceContext context)
	{
		var requestProcessor = new ODataRequestProcessor(context.Params);

		var result = new EndpointResult();

		if (!requestProcessor.ModelExists(dbName))
		{
			result.SetNotFound();
			context.RaiseCompleted(result);
			return;
		}

		var stream = requestProcessor.GetMetadata(dbName);
		result.SetStreamResponse(stream, "text/xml;charset=utf-8");
		context.RaiseCompleted(result);
	}

	private void ProcessQueryResult(ODataServiceContext context, string path)
	{
		var result = new EndpointResult();

		try
		{
			var qs = context.Request.QueryString.Value;
			var query = path;
			// QueryString.Value includes the leading "?", so "Sales/Orders" with "?$top=5" becomes
			// "Sales/Orders?$top=5".
			if (!string.IsNullOrWhiteSpace(qs))
				query += qs;

			var queryProcessor = new ODataRequestProcessor(context.Params).CreateQueryProcessor(query);
			// Initialize is called before ExecuteQuery.
			queryProcessor.Initialize();
			var stream = queryProcessor.ExecuteQuery();

			result.SetStreamResponse(stream, "application/json");
		}
		catch (Exception ex)
		{
			// The path is usually relative, and WrapException reads AbsoluteUri, so only an absolute
			// path is passed on.
			result.SetException(RestHelperBase.WrapException(ex, Uri.TryCreate(path, UriKind.Absolute, out var uri) ? uri : null));
		}
		finally
		{
			// Completed is raised on success and on failure, so the task awaiting this context
			// always receives a result from this path.
			context.RaiseCompleted(result);
		}
	}
}
