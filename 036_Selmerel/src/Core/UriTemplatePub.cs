using System;
using System.CodeDom.Compiler;
using System.ServiceModel;


namespace Selmerel.Core
{
	/// <summary>
	/// "api/publishing"
	/// </summary>
	[UriTemplateClass]
	public static class UriTemplatePub
	{
		#region Constants

		/// <summary>Represents the literal <c>"api"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TPubBaseUri = "api";

		/// <summary>Represents the literal <c>"/api/publishing"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TPubEndpointPrefix = "/api/publishing";
		
		/// <summary>Represents the literal <c>"/api/publishingAsync"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TPubEndpointAsyncPrefix = "/api/publishingAsync";
		
		/// <summary>Represents the literal <c>"/api/plots"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TPubBasePlots = "/api/plots";

		/// <summary>Represents the literal <c>"api/publishing"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string PublishingRoute = "api/publishing";
		
		/// <summary>Represents the literal <c>"api/publishingAsync"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string PublishingAsyncRoute = "api/publishingAsync";
		
		/// <summary>Represents the literal <c>"api/plots"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string PlotsRoute = "api/plots";

		/// <summary>Represents the literal <c>"as2"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string As2Route = "as2";

		/// <summary>Represents the literal <c>"api/capi/"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string CapiRoute = "api/capi/";

		/// <summary>Represents the literal <c>"api/Async"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string Async = "api/Async";

		/// <summary>Represents the literal <c>"Status/{id}"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TStatus = "Status/{id}";
		
		/// <summary>Represents the literal <c>"/api/Async/"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
        public const string TAsyncRespProcPrefix = "/api/Async/";
        
        /// <summary>Represents the literal <c>"api/AsyncResponse"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string AsyncResponse = "api/AsyncResponse";

		/// <summary>Represents the literal <c>"Result/{id}"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TResult = "Result/{id}";

		/// <summary>Represents the literal <c>"api/files"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TFileActionRoute = "api/files";
		
		/// <summary>Represents the literal <c>"/api/files/"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TFileUploadDownloadPrefix = "/api/files/";

		/// <summary>Represents the literal <c>"Upload"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TUpload = "Upload";

		/// <summary>Represents the literal <c>"{path}"</c> in UriTemplate class <c>UriTemplatePub</c>.</summary>
		public const string TDownload = "{path}";

		#endregion ---------- Constants ----------
	}
}
