/*
 * Constants for ports and per-environment service locations: UAT, PlayTest, Staging, Production,
 * local, default, landlord and on-premises proxy. Also provides a computed license server
 * location.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;

namespace Selmerel.DataContracts
{
	/// <summary>
	/// All values but the last are compile-time constants, so they are copied into callers when
	/// those are built.
	/// </summary>
	public static class ServerConstantsValues
	{
        //ports
        public const int HttpsPort = 443;
        public const int HttpPort = 80;
        public const int GrpcPort = 9090;

        //UAT
        public const string UatListenerServiceUri = "https://qa-server.platform.example";
        /// <summary>
        /// Each environment group has a listener URI, an AI service URI, a gRPC host given as a
        /// bare host with no scheme, and an AI proxy URI.
        /// </summary>
        public const string UatAiServiceUri = "https://qa-grpc.platform.example";
        public const string UatGrpcServiceHost = "qa-grpc2.platform.example";
        public const string UatAiProxyServiceUri = "https://qa-api-proxy.platform.example";
        
        //PlayTest
        public const string PlayTestListenerServiceUri = "http://203.0.113.10";
        public const string PlayTestAiServiceUri = "http://203.0.113.20";
        /// <summary>
        /// The PlayTest group uses plain http and numeric addresses, not host names.
        /// </summary>
        public const string PlayTestGrpcServiceHost = "203.0.113.20";
        public const string PlayTestAiProxyServiceUri = "http://203.0.113.30";
        
        //Staging
        public const string StagingListenerServiceUri = "https://staging-server.platform.example";
        public const string StagingAiServiceUri = "https://staging-grpc.platform.example";
        public const string StagingGrpcServiceHost = "staging-grpc2.platform.example";
        public const string StagingAiProxyServiceUri = "https://staging-api-proxy.platform.example";

        //Production
        public const string ProductionListenerServiceUri = "https://server.platform.example";
        public const string ProductionAiServiceUri = "https://grpc.platform.example";
        /// <summary>
        /// Unlike the other production entries, the gRPC host is a numeric address.
        /// </summary>
        public const string ProductionGrpcServiceHost = "203.0.113.40";
        public const string ProductionAiProxyServiceUri = "https://api-proxy.platform.example";

        //Local
        public const string LocalAiProxyServiceUri = "https://localhost:9094";

        //Default
        public const string DefaultListenerServiceUri = "https://localhost";
        public const string DefaultAiServiceUri = "https://localhost";
        public const string DefaultGrpcServiceHost = "localhost";
        /// <summary>
        /// The default listener and AI entries are local, but the default AI proxy is a remote
        /// host. The debug proxy matches LocalAiProxyServiceUri.
        /// </summary>
        public const string DefaultAiProxyServiceUri = "https://api-proxy.platform.example";
        public const string DebugAiProxyServiceUri = "https://localhost:9094";

        //Landlord
        public const string UatLandlordServiceUri = "https://qa-landlord.platform.example";
        /// <summary>
        /// The landlord service has one entry per environment, with a local default.
        /// </summary>
        public const string PlayTestLandlordServiceUri = "http://203.0.113.50";
        public const string StagingLandlordServiceUri = "https://staging-landlord.platform.example";
        public const string ProductionLandlordServiceUri = "https://landlord.platform.example";
        public const string DefaultLandlordServiceUri = "https://localhost";

        //OnPremApiProxy
        public const string OnPremProxyServiceUri = "https://on-premises-api-proxy.platform.example";

        /// <summary>
        /// A different value comes only when debugging with the monolith server on a product other
        /// than ClientFull. It then joins the listener URI and default port as "uri:port". Every
        /// other case returns MultiTenancyConstants.ServerUri.
        /// </summary>
        public static string RemoteOrganizationLicenseUri
        {
	        get
	        {
		        if (JaldaLinContext.IsDebug)
		        {
			        if (JaldaLinContext.RunMonolithServer && JaldaLinContext.ProductType != ProductType.ClientFull)
			        {
                        return $"{ServerConstants.ListenerServiceUri}:{ServerConstants.ListenerServiceDefaultPortNumber}";
			        }
			        return MultiTenancyConstants.ServerUri;
		        }
                return MultiTenancyConstants.ServerUri;
	        }
        }
    }

}
