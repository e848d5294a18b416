/*
 * Display form of a REST endpoint that builds its callable URL from three parts: a server base, a
 * controller segment chosen by plot and request type, and the resource path. Query parameters are
 * appended as typed placeholders for display.
 */
using Selmerel.Core;
using System.Text.Json.Serialization;

// ReSharper disable once CheckNamespace

namespace Selmerel.DataContracts
{
	public class EndpointDetailsDisplayObject
	{
		/// <summary>
		/// this is TraceSessionId which is actually used in the dcp
		/// </summary>
		public long TraceSessionId { get; set; }
		public FilePath FlowPath { get; set; }
		public string Resource { get; set; }
		public RestMethod RestMethod { get; set; }
		public string Description { get; set; }
		public RestParameterPropertiesList Parameters { get; set; }
		public PlotEndpointDetails PlotDetails { get; set; } = new PlotEndpointDetails();
		public bool IsActive { get; set; }
		/// <summary>
		/// Starts at -1 unless set.
		/// </summary>
		public long DeploymentId { get; set; } = -1;
		public string VerifiedStatus { get; set; }
		public string DeploymentName { get; set; }
		public RequestProcessingType RequestType { get; set; }
		public bool RequiresNoAuth { get; set; }

		/// <summary>
		/// A null Resource returns an empty string. Example: with server base S, no plot, a
		/// non-async request and Resource orders, the path is S + /api/publishing/orders before
		/// query parameters are added.
		/// </summary>
		public string GetFullUrl(string currentServerUriResolved = "")
		{
			if (Resource is null)
				return string.Empty;

			string path = GetCurrentServerUri(currentServerUriResolved) + Controller + "/" + Resource;
			Url url = AddParameters(path);
			return url.GetFullUrl(true) ?? string.Empty;
		}

		public string GetBaseUrl(string currentServerUriResolved = "")
		{
			return GetCurrentServerUri(currentServerUriResolved) + Controller + "/";
		}

		private static string GetCurrentServerUri(string currentServerUriResolved)
		{
			// A non-empty argument wins. Otherwise the client's current server is used, and a null
			// result concatenates as an empty string.
			return !string.IsNullOrEmpty(currentServerUriResolved)
				? currentServerUriResolved
				: JaldaLinContext.Client.Servers?.CurrentServerUri;
		}

		private Url AddParameters(string fullPath)
		{
			Url url = new Url { Template = fullPath };

			if (Parameters == null)
				return url;

			foreach (var p in Parameters)
			{
				// Only query-location parameters are added, each with its data type in angle
				// brackets as the placeholder value.
				if (p.ParameterType == RestParameterLocationType.Query)
					url.AddQueryParameter(p.Name, $"<{p.DataType}>");
			}

			return url;
		}

        public string DisplayObject => $"[{RequestType.GetDescription()}] [{RestMethod.ToString().ToUpper()}]  {Resource}";
		
		//for ux
		[JsonIgnore]
		public string PlotName => PlotDetails?.PlotName ?? string.Empty;

		public string Controller
		{
			get
			{
				// A plot endpoint always uses /api/plots, whatever its request type.
				if (!string.IsNullOrEmpty(PlotName))
					return "/api/plots";

				return RequestType != RequestProcessingType.Async ? "/api/publishing" : "/api/publishingAsync";
			}
		}
	}
}
