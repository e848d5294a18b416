/*
 * Holds one set of OAuth handshake settings: a base URL, endpoint paths relative to it, the
 * query-string names for token, secret and verifier, and whether the login URL gets the consumer
 * key. The attributes group, label and describe the properties for a PropertyGrid. APIEndpoint is
 * hidden from the grid and serves as the key for finding known presets; its setter also fills
 * BaseUrl when that is still null. The constructor fills common defaults and leaves BaseUrl and
 * APIEndpoint null.
 */
using System.ComponentModel;

namespace Selmerel.TransferControls
{
	public class OauthRequestTokenProperty
	{
		private string _APIEndpoint;

		[Browsable(false)]
		public string APIEndpoint
		{
			get
			{
				return _APIEndpoint;
			}
			set
			{
				if (value != null && BaseUrl == null)
				{
					BaseUrl = value;
				}
				_APIEndpoint = value;
			}
		}

		[Category("Endpoints")]
		[DisplayName("Base URL")]
		[Description("This is the root of all enpoints used in the OAuth handshaking.  All other endpoints will have this as a prefix.")]
		public string BaseUrl { get; set; }

		[Category("Endpoints")]
		[DisplayName("Request")]
		[Description("Endpoint for receiving a request token")]
		public string RequestTokenEndpoint { get; set; }

		[Category("Endpoints")]
		[DisplayName("Authorization")]
		[Description("Endpoint for getting authorization from end-user connecting this application to his / her account.")]
		public string AuthorizeEndpoint { get; set; }

		[Category("Endpoints")]
		[DisplayName("Access")]
		[Description("Endpoint for getting retreiving the access token and secret.")]
		public string AccessEndpoint { get; set; }

		[Category("Parameters")]
		[DisplayName("OAuth Token")]
		[Description("Parameter name for identifying token returned for both request and access.")]
		public string OauthTokenQueryStringParameter { get; set; }

		[Category("Parameters")]
		[DisplayName("OAuth Token Secret")]
		[Description("Parameter name for identifying token returned for both request and access secrets.")]
		public string OauthTokenSecretQueryStringParameter { get; set; }

		[Category("Parameters")]
		[DisplayName("Verifier")]
		[Description("Parameter name for identifying the verification token.  Not always used in all OAuth implementations.")]
		public string OauthVerifierQueryStringParameter { get; set; }

		[Category("Misc")]
		[DisplayName("Include Consumer Key")]
		[Description("If true, will apend the consumer key to the login url.  Some services require that this be there.")]
		public bool IncludeConsumerKeyInLoginGet { get; set; }

		public OauthRequestTokenProperty()
		{
			RequestTokenEndpoint = "oauth/request_token";
			AuthorizeEndpoint = "oauth/authorize";
			AccessEndpoint = "oauth/access_token";
			OauthTokenQueryStringParameter = "oauth_token";
			OauthTokenSecretQueryStringParameter = "oauth_token_secret";
			OauthVerifierQueryStringParameter = "oauth_verifier";
			IncludeConsumerKeyInLoginGet = false;
		}
	}
}
