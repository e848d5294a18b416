/*
 * Data contracts for deployed REST endpoints and for plot generation. Endpoint holds a route, its
 * method and parameters, response options and deployment fields. It works out its controller route
 * from whether it has a plot name and whether requests are async. DeploymentDictionary groups
 * endpoint arrays under long keys and flattens them to pick out plot endpoints or active ones. The
 * plot configuration and response classes carry the inputs and outputs of a plot-generation run.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.DataContracts
{
    [Serializable]
    public class Endpoint : IEndpoint, IHasPlotDetails, IHasDeploymentInfo
    {
        public PlotEndpointDetails PlotDetails { get; set; } = new();

        public long TraceSessionId { get; set; }

        public FilePath FlowPath { get; set; }

        public string Resource { get; set; }

        public RestMethod RestMethod { get; set; }

        public string Description { get; set; }

        public RestParameterPropertiesList Parameters { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Starts at -1 instead of 0 until a deployment id is assigned.
        /// </summary>
        public long DeploymentId { get; set; } = -1;

        public RestResponseOptions ResponseOptions { get; set; } = new RestResponseOptions();

        public string DeploymentName { get; set; }

        public DeploymentVersion ApiEpVersion { get; set; } = new DeploymentVersion();

        public RequestProcessingType RequestType { get; set; }

        public bool RequiresNoAuth { get; set; }

        /// <summary>
        /// Kept out of both XML and Newtonsoft JSON output, so it holds runtime-only state and is
        /// lost on a round trip.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public object FlowDocument { get; set; }

        /// <summary>
        /// True only for the Cursor pattern; every other pagination pattern returns false.
        /// </summary>
        public bool IsPaginated()
        {
	        return ResponseOptions.PaginationPattern == RestPaginationPattern.Cursor;
        }

        /// <summary>
        /// With the Get method and resource "/orders", this yields "[&lt;request type
        /// description&gt;] [GET]  /orders", with two spaces before the resource.
        /// </summary>
        public string DisplayObject => $"[{EnumProcessor.GetDescription(RequestType)}] [{RestMethod.ToString().ToUpper()}]  {Resource}";

        /// <summary>
        /// Hidden only from System.Text.Json, not from Newtonsoft. A null PlotDetails gives an
        /// empty string, so Controller and GetPlots can test it without a null check.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string PlotName => PlotDetails?.PlotName ?? string.Empty;
        /// <summary>
        /// A plot name takes precedence over the request type. Only when there is no plot name does
        /// Async choose between the async and plain publishing routes.
        /// </summary>
        public string Controller
        {
            get
            {
                if (!string.IsNullOrEmpty(PlotName))
                {
                    return "/api/plots";
                }

                if (RequestType != RequestProcessingType.Async)
                {
                    return "/api/publishing";
                }

                return "/api/publishingAsync";
            }
        }

        public bool IsAsync => RequestType == RequestProcessingType.Async;
        
        public string Path { get; set; }
    }

    public class EndpointsLoadDetails
    {
        public string Resource { get; set; }
        public RestMethod Method { get; set; }
        public string DeploymentName { get; set; }
        public FilePath FlowPath { get; init; }
    }

    [Serializable]
    public class PlotEndpointDetails
    {
        public string PlotName { get; set; }

        public string Shape { get; set; }

        public string PathToLocal { get; set; }

        public string PlotProperties { get; set; }
    }

    public class PlotGenerationConfiguration
    {
        public string DocumentXml { get; set; }
        public string FlowPathOnLocal { get; set; }
        public Deployment DeploymentInfo { get; set; }
        public IEnumerable<string> PlotActionNames { get; set; }
    }

    public class PlotGenerationResponse
    {
        public bool IsSuccess { get; set; }
        public string Error { get; set; }
        public IEnumerable<string> Plots { get; set; }
    }

    /// <summary>
    /// GetPlots treats blank or whitespace plot names as non-plots, and GetActive filters on
    /// IsActive. Both flatten every array across all keys.
    /// </summary>
    public class DeploymentDictionary : Dictionary<long, Endpoint[]>
    {
        public IEnumerable<Endpoint> GetPlots()
        {
            return Values.SelectMany(x => x).Where(ep => !string.IsNullOrWhiteSpace(ep.PlotName));
        }
        public IEnumerable<Endpoint> GetActive()
        {
            return Values.SelectMany(x => x).Where(ep => ep.IsActive);
        }
    }
}
