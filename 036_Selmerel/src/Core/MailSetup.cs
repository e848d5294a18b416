using Selmerel.DataContracts;
using Selmerel.Localization;
using Rebex.Net;
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Selmerel.Core
{
	/// <summary>
	/// The object contains properties which help set up the connection to the SMTP (Simple Mail Transfer Protocol) server
	/// </summary>
	[Serializable]
	public class MailSetup : IVerifiable
	{
		public const int DefaultTimeout = 30000;

		/// <summary>
		/// Maximum attachment size in Megabytes, 
		/// default is 1 MB
		/// </summary>
		public int MaxAttachmentSizeMb = 1;

		/// <summary>
		/// Maximum attachment size in bytes
		/// </summary>
		[IgnoreDataMember]
		public int MaxAttachmentSizeBytes => MaxAttachmentSizeMb * 1024 * 1024;

		/// <summary>
		/// Gets or sets the address from where the email is being sent.
		/// </summary>
		/// <value>From address.</value>
		public string FromAddress;

		/// <summary>
		/// Gets or sets the IP or domain address of the SMTP server.
		/// </summary>
		/// <value>SMTP Host.</value>
		public string Host;

		/// <summary>
		/// Gets or sets the user ID used to sign in to the SMTP server.
		/// </summary>
		/// <value>SMTP user Id.</value>
		public string UserId;

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value> The password.</value>
		public EncryptedString Password = new EncryptedString();

		/// <summary>
		/// Gets or sets the port to use to connect to the SMTP server.
		/// </summary>
		/// <value>SMTP port.</value>
		public int Port = 25;

		/// <summary>
		/// Gets or sets a boolean variable that determines whether to use default credentials
		/// </summary>
		/// <value>UseDefaultCredentials flag.</value>
		public bool UseDefaultCredentials { get; set; }

		/// <summary>
		/// Gets or sets the amount of time in milliseconds to wait till the MailMessage is sent before timing
		/// out.
		/// </summary>
		/// <value> The timeout.</value>
		public int Timeout = DefaultTimeout;

		/// <summary>
		/// Gets or sets a boolean variable that determines whether to use ssl in smtp
		/// </summary>
		/// <value>UseSSL flag.</value>
		public bool UseSSL { get; set; }
		public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo { get; set; }
		public MailSetup()
		{
		}

		/// <summary>
		/// Copies only basic SMTP settings; MaxAttachmentSizeMb, OAuth2AuthenticatorInfo and
		/// Authentication keep their defaults, and Password is shared, not copied.
		/// </summary>
		public MailSetup(MailSetup source)
		{
			FromAddress = source.FromAddress;
			Host = source.Host;
			Port = source.Port;
			Timeout = source.Timeout;
			UseDefaultCredentials = source.UseDefaultCredentials;
			UserId = source.UserId;
			Password = source.Password;
			UseSSL = source.UseSSL;
		}
		/// <summary>
		/// Reports problems into the context; with token sign-in in place no check runs, and a
		/// missing address or host stops further checks.
		/// </summary>
		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (IsOAuthAuthenticated())
				return;

			if (string.IsNullOrEmpty(FromAddress) || string.IsNullOrEmpty(FromAddress.Trim()))
			{
				AddToContext(context, Localizable.Messages.EmailNotSentDueToConfigurationIssue.Text);
				return;
			}

			if (!FromAddress.IsValidEmail())
			{
				AddToContext(context, Localizable.Messages.EmailAddressIsInvalidInNotificationMailSetup.Text);
			}

			if (string.IsNullOrEmpty(Host) || string.IsNullOrEmpty(Host.Trim()))
			{
				AddToContext(context, Localizable.Messages.EmailNotSentDueToConfigurationIssue.Text);
				return;
			}

			if (MaxAttachmentSizeMb < 1)
			{
				AddToContext(context, Localizable.Messages.MaximumAttachmentSizeMustBeANumberGreaterThan1.Text);
			}
		}

		public WebAuthentication Authentication { get; set; } = new WebAuthentication();

		/// <summary>
		/// True only when both an access token and a refresh token are present.
		/// </summary>
		public bool IsOAuthAuthenticated()
		{
			if (!string.IsNullOrEmpty(Authentication.AccessToken)
				&&!string.IsNullOrEmpty(Authentication.RefreshToken))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Verifies the notification setup in MailSetup object and returns error message
		/// in case of any error, otherwise returns null
		/// </summary>
		public string GetError()
		{
			var context = new VerificationContext();
			Verify(context);

			// Only the first message is returned, wrapped in a localized heading.
			return context.Messages.Count > 0
				? string.Format(Localizable.Messages.NotificationEmailSetupHasErrors_P0.Text, context.Messages[0].Message)
				: null;
		}

		public string GetVerificationError()
		{
			var context = new VerificationContext();
			Verify(context);

			return context.Messages.Count > 0
				? context.Messages[0].Message : null;
		}

		public async Task RefreshToken()
		{
			await OAuth2AuthenticatorFactory.GetAuthenticator(EmailProtocol.Smtp,
				OAuth2AuthenticatorInfo).RequestRefreshTokenAsync(Authentication);
		}

		/// <summary>
		/// Checks the required sign-in info, then tries to connect to the mail server at its Url.
		/// </summary>
		public void ValidateOAuth()
		{
			ValidateAuthInfo();
			ValidateOAuth2ProviderConnection();
		}

		private void ValidateAuthInfo()
		{
			if (!OAuth2AuthenticatorInfo.RequiredInfoProvided())
				throw new Exception(Localizable.Strings.AuthInfoNotProvidedForSignIn);

			OAuth2AuthenticatorInfo.ProvidedInfoValid();
		}
		private void ValidateOAuth2ProviderConnection()
		{
			InitiateOAuth2ProviderConnection();
		}
		private void InitiateOAuth2ProviderConnection()
		{
			// Connects with explicit TLS and blocks on the result; connection errors surface
			// wrapped in an AggregateException.
			using (var client = new Smtp())
			{
				Task.Run(async () =>
				{
					return await client.ConnectAsync(OAuth2AuthenticatorInfo.Url, SslMode.Explicit)
					.ConfigureAwait(false);
				}).Wait();
			}
		}
		/// <summary>
		/// Connects, refreshes the access token, then signs in with XOAUTH2; the caller owns and
		/// must dispose the returned client.
		/// </summary>
		public async Task<Smtp> CreateSmtpOAuth2Connection()
		{
			try
			{
				var authentication = Authentication;
				var smtp = new Smtp();

				await smtp.ConnectAsync(OAuth2AuthenticatorInfo.Url, SslMode.Explicit)
					.ConfigureAwait(false);

				// Refreshed after connecting so the token sent is current.
				await RefreshToken();

				// XOAUTH2 format: user and bearer token separated by \x01, ending with two \x01,
				// then Base64 encoded.
				string msg = $"user={authentication.UserName.Value}\x0001auth=Bearer {authentication.AccessToken}\x0001\x0001";
				string encodedMsg = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(msg));
				await smtp.LoginAsync(encodedMsg, SmtpAuthentication.OAuth20).ConfigureAwait(false);
				return smtp;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Configured means Verify reported no errors.
		/// </summary>
		public bool IsConfigured()
		{
			return string.IsNullOrEmpty(GetError());
		}

		private OAuth2AutheticatorInfoBase GetAuthenticator()
		{
			var authInfo = OAuth2AuthenticatorInfoFactory.GetAuthenticatorInfo(OAuth2AuthenticatorInfo,
				EmailProtocol.Smtp);

			var oAuth2AutheticatorInfoBase = authInfo;
			oAuth2AutheticatorInfoBase.AuthorizationUri = OAuth2AuthenticatorInfo.AuthorizationUri;
			oAuth2AutheticatorInfoBase.RedirectUrl = OAuth2AuthenticatorInfo.RedirectUrl;
			oAuth2AutheticatorInfoBase.ClientId = OAuth2AuthenticatorInfo.ClientId;
			oAuth2AutheticatorInfoBase.TenantId = OAuth2AuthenticatorInfo.TenantId;
			oAuth2AutheticatorInfoBase.AccountType = OAuth2AuthenticatorInfo.AccountType;
			oAuth2AutheticatorInfoBase.ClientSecret = OAuth2AuthenticatorInfo.ClientSecret;
			oAuth2AutheticatorInfoBase.TenantId = OAuth2AuthenticatorInfo.TenantId;
			oAuth2AutheticatorInfoBase.UseOAuth2Authentication = OAuth2AuthenticatorInfo.UseOAuth2Authentication;

			return authInfo;
		}

		private void AddToContext(VerificationContext context, string message)
		{
			context.Messages.Add(new VerificationError(message, Localizable.Messages.MailSetup.Text));
		}
	}
}
