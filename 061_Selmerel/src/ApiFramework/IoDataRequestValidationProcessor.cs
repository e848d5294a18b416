/*
 * Validates an OData request path in stages and stops at the first failure with a not-found
 * result. PathStart must not be blank, must be a case-insensitive prefix of "/api/OData", and some
 * path must remain after "/api/OData/". On success it rewrites context.Path to that remainder and
 * adds the OData-Version 4.0 response header.
 */
using System;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;

namespace Selmerel.ApiFramework;

public class IoDataRequestValidationProcessor : IoDataRequestPreprocessorBase
{
	public override Task<EndpointResult> Process(ODataServiceContext context)
	{
		return Task.FromResult(Validate(context));
	}

	private EndpointResult Validate(ODataServiceContext context)
	{
		var baseResult = ValidateBaseCase(context);

		// The prefix check runs only when the base check left CanMoveNext set.
		return !baseResult.CanMoveNext
			? baseResult
			: ValidatePrefix(context);
	}

	private EndpointResult ValidateBaseCase(ODataServiceContext context)
	{
		var result = new EndpointResult();
		if (string.IsNullOrWhiteSpace(context.PathStart))
			result.SetNotFound();
		return result;
	}

	private EndpointResult ValidatePrefix(ODataServiceContext context)
	{
		var result = new EndpointResult();
		// The literal is tested for starting with PathStart, not the reverse. So "/api" and
		// "/API/odata" pass, while "/api/ODataX" fails.
		if (!"/api/OData".StartsWith(context.PathStart, StringComparison.InvariantCultureIgnoreCase))
		{
			result.SetNotFound();
			return result;
		}

		return ValidatePath(context, result);
	}

	private EndpointResult ValidatePath(ODataServiceContext odataContext, EndpointResult result)
	{
		// Path is replaced by what follows the prefix, and ODataServiceProcessor later reads this
		// rewritten Path while OriginalPath keeps the raw value.
		odataContext.Path = odataContext.Path.GetRightOf("/api/OData/", false);
		if (string.IsNullOrWhiteSpace(odataContext.Path))
		{
			result.SetNotFound();
			return result;
		}

		// The version header is added only once every check has passed.
		odataContext.Context.Response.Headers.Add("OData-Version", "4.0");

		return result;
	}
}
