using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.DataContracts
{
	/// <summary>
	/// Endpoint definition; the route is built from Prefix, ResourcePrefix and Resource.
	/// </summary>
	public class EndpointDetails
	{
		/// <summary>
		/// this is TraceSessionId which is actually used in the dcp
		/// </summary>
		public long TraceSessionId { get; set; }
		public string Prefix { get; set; }
		public FilePath FlowPath { get; init; }
		public string Resource { get; set; }
		public string ResourcePrefix{ get; set; }
		public string Method { get; set; }
		public string Description { get; set; }
		public RestParameterPropertiesList Parameters { get; set; } = new();
		[XmlIgnore]
		public object FlowDocument { get; set; }
		public ErrorInfo ErrorInfo { get; set; }
		public PlotEndpointDetails PlotDetails { get; set; } = new PlotEndpointDetails();
		public RestResponseOptions ResponseOptions { get; set; } = new RestResponseOptions();
		public RequestProcessingType RequestType { get; set; }
		public bool IsActive { get; set; }
		public long DeploymentId { get; set; }
		public string EndPointPath { get; set; }

		/// <summary>
		/// Leaves out Prefix, so the same endpoint under two prefixes gives the same result.
		/// </summary>
		public string GetResource()
		{
			return RestApiHelper.JoinPath(false, ResourcePrefix, Resource);
		}

		public bool IsPaginated()
		{
			return ResponseOptions.PaginationPattern == RestPaginationPattern.Cursor;
		}

		public bool RequriesNoAuth { get; set; }

		/// <summary>
		/// True unless the endpoint is marked as needing no authentication.
		/// </summary>
		[XmlIgnore]
		public bool RequireAuthentication => !RequriesNoAuth;

		/// <summary>
		/// The HTTP method as a RestMethod; Method holds its text.
		/// </summary>
		[XmlIgnore]
		public RestMethod RestMethod => Enum.TryParse<RestMethod>(Method, true, out var method) ? method : default;

		/// <summary>
		/// The name of the error handler action that runs when the endpoint's flow fails.
		/// </summary>
		public string ErrorHanlderName { get; set; }

		public string GetPath() => FlowPath?.Path;
		public string GetEndPointPath()
		{
			return RestApiHelper.JoinPath(false, Prefix, ResourcePrefix, Resource);
		}

		/// <summary>
		/// Equality covers method, request type and the prefix-free resource; the flow path is not
		/// compared. The argument must not be null.
		/// </summary>
		public bool IsEqual(EndpointDetails details)
		{
			return Method == details.Method &&
			       RequestType == details.RequestType && GetResource() == details.GetResource();
		}

		/// <summary>
		/// The route as its editable prefix and the resource path that follows it.
		/// </summary>
		[XmlIgnore]
		public ApiPrefixAndParameters ApiPath => new() { Prefix = Prefix, Parameters = GetResource() };

		public string GetFullPath() => ApiPath.GetFullPath();

		/// <summary>
		/// Throws when the prefix is not a valid resource path; otherwise sets it.
		/// </summary>
		public void VerifyAndSetPrefix(string prefix)
		{
			if (!string.IsNullOrEmpty(prefix) && RestApiHelper.InvalidResourcePath(prefix))
			{
				throw new ArgumentException(Selmerel.Localization.Localizable.Messages.InvalidResourceUrl.Text);
			}

			Prefix = prefix;
		}
	}
}
