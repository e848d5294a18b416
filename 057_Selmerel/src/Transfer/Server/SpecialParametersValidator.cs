/*
 * Rejects sort or filter query parameters that the endpoint's flow document cannot apply. A flow
 * applies them only if one of its actions carries apply-query-params data with ApplySort or
 * ApplyFilter set. Sort is checked first, and a sort failure returns at once. Otherwise the filter
 * result is returned: either 400 Bad Request or an empty default response.
 */
using System.Linq;
using System.Net;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
	internal class SpecialParametersValidator : ValidatorBase
	{
		public SpecialParametersValidator(ServerComponentApiEndpointManagerBase epManager) : base(epManager)
		{
		}

		public override EndpointResponse Validate(EndpointRequest request)
		{
			// Sort validation runs before the info trace, so on a sort failure the error trace is
			// written ahead of the validating message.
			var validateSortResponse = ValidateSortParameter(request);
			AddInfo(request, Strings.ValidatingSpecialParams);

			if (validateSortResponse != null)
			{
				return validateSortResponse;
			}

			return ValidateFilterParameter(request);
		}

		private EndpointResponse ValidateFilterParameter(EndpointRequest request)
		{
			bool invalidFilterParams = IsFilterNotapplicable(request);
			if (invalidFilterParams)
			{
				AddError(request, Strings.SpecialParamsValidationFailed);
				return new EndpointResponse(HttpStatusCode.BadRequest, new ErrorInfo(Strings.FilterParameterNotApplicable));
			}

			return new EndpointResponse();
		}

		private bool IsFilterNotapplicable(EndpointRequest request)
		{
			// Endpoints with no FlowDocument, and requests with no filter parameters, pass this
			// check.
			if (request.EndpointInfo.Endpoint.FlowDocument is FlowDocument flowDoc && request.QueryParams.HasFilterParams)
			{
				// Example: if a flow's only apply-query-params action has ApplySort true and
				// ApplyFilter false, a filtered request is rejected but a sorted one is accepted.
				return !flowDoc.Actions.Any(act => act.ItemData is DataflowItemDataApplyQueryParams { ApplyFilter: true });
			}

			return false;
		}

		private EndpointResponse ValidateSortParameter(EndpointRequest request)
		{
			bool invalidSortParams = IsSortNotapplicable(request);
			if (invalidSortParams)
			{
				AddError(request, Strings.SpecialParamsValidationFailed);
				return new EndpointResponse(HttpStatusCode.BadRequest, new ErrorInfo(Strings.SortParameterNotApplicable));
			}

			// Null means no sort problem and lets Validate go on to the filter check, which
			// returns the final response.
			return null;
		}

		private bool IsSortNotapplicable(EndpointRequest request)
		{
			if (request.EndpointInfo.Endpoint.FlowDocument is FlowDocument flowDoc && request.QueryParams.HasSortParameter)
			{
				return !flowDoc.Actions.Any(act => act.ItemData is DataflowItemDataApplyQueryParams { ApplySort: true });
			}

			return false;
		}
	}
}
