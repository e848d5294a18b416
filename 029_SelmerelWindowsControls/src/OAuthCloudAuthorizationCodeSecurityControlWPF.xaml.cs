/*
 * Wraps an authorization-code security control, presets its authorize and token endpoints, and
 * maps its fields to and from an FtpConnectInfo. GetFtpConnectInfo writes the inner control's
 * inputs and tokens into the given object. SetFtpConnectInfo loads them back and derives the
 * Resource from the site URL. Resource reads and writes the inner control's OAuthInfo directly.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for OAuthCloudAuthorizationCodeSecurityControlWPF.xaml
	/// </summary>
	public partial class OAuthCloudAuthorizationCodeSecurityControlWPF : BaseUserControlWPF
	{
		/// <summary>
		/// Set as defaults in the constructor. SetFtpConnectInfo replaces them only with non-empty
		/// stored values.
		/// </summary>
		private const string AuthUrl = "https://login.windows.net/common/oauth2/authorize";
		private const string TokenUrl = "https://login.microsoftonline.com/common/oauth2/token";

		public OAuthCloudAuthorizationCodeSecurityControlWPF()
		{
			InitializeComponent();
			this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxAuthUrl.Text = AuthUrl;
            this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxAccessTokenUrl.Text = TokenUrl;
        }

		public string Resource
		{
			get
			{
				return this.oAuthAuthorizationCodeSecurityControlWPF1.OAuthInfo.Resource;
			}
			set
			{
				this.oAuthAuthorizationCodeSecurityControlWPF1.OAuthInfo.Resource = value;
			}
		}

		/// <summary>
		/// Fills in and returns the same instance that was passed, rather than a copy.
		/// </summary>
		public FtpConnectInfo GetFtpConnectInfo(FtpConnectInfo info)
		{
			info.Url = this.oAuthAuthorizationCodeSecurityControlWPF1.OAuthInfo.Resource;
			info.Authentication.ConsumerKey.Value = this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxClientId.Text;
			info.Authentication.ConsumerSecret.Value = this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxClientSecret.Password;
			info.Authentication.AuthenticationUrl = this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxAuthUrl.Text;
            info.Authentication.TokenUrl = this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxAccessTokenUrl.Text;
			info.Authentication.AccessToken = this.oAuthAuthorizationCodeSecurityControlWPF1._AccessToken;
			info.Authentication.ExpiresAt = this.oAuthAuthorizationCodeSecurityControlWPF1.GetExpiryDate();
			info.Authentication.RefreshToken = this.oAuthAuthorizationCodeSecurityControlWPF1._RefreshToken;

            return info;
		}

		public void SetFtpConnectInfo(FtpConnectInfo info)
		{
			try
			{
				// Resource is first taken from info.Url, then replaced by the site-derived value
				// in SetResource when SiteUrl is non-empty.
				this.oAuthAuthorizationCodeSecurityControlWPF1.OAuthInfo.Resource = info.Url;
				this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxClientId.Text = info.Authentication.ConsumerKey.Value;
				if (!string.IsNullOrEmpty(info.Authentication.AuthenticationUrl))
				{
					this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxAuthUrl.Text = info.Authentication.AuthenticationUrl;
				}
				this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxClientSecret.Password = info.Authentication.ConsumerSecret.Value;
				if (!string.IsNullOrEmpty(info.Authentication.TokenUrl))
				{
                    this.oAuthAuthorizationCodeSecurityControlWPF1.textBoxAccessTokenUrl.Text = info.Authentication.TokenUrl;
				}
				this.oAuthAuthorizationCodeSecurityControlWPF1.accessToken.Content = this.oAuthAuthorizationCodeSecurityControlWPF1.MinimizeTokenDisplay(info.Authentication.AccessToken);
				this.oAuthAuthorizationCodeSecurityControlWPF1._AccessToken = info.Authentication.AccessToken;
				// The stored expiry is shown as it is, not recomputed.
				this.oAuthAuthorizationCodeSecurityControlWPF1.expiresIn.Content = info.Authentication.ExpiresAt;
				this.oAuthAuthorizationCodeSecurityControlWPF1._RefreshToken = info.Authentication.RefreshToken;
                this.oAuthAuthorizationCodeSecurityControlWPF1.refreshToken.Content = this.oAuthAuthorizationCodeSecurityControlWPF1.MinimizeTokenDisplay(info.Authentication.RefreshToken);
                this.SetResource(info.Authentication.SiteUrl);
				// Runs last, so label visibility matches the token text just written.
				this.oAuthAuthorizationCodeSecurityControlWPF1.SetLabelandTokens();
			}
			catch (Exception ex)
			{
				// Any failure, including a malformed SiteUrl passed to SetResource, is reported
				// here, and the fields set before it stay filled.
				InfoBoxWPF.ShowError(ex);
			}
		}

		private void SetResource(string siteUrl)
		{
			if (string.IsNullOrEmpty(siteUrl))
			{
				return;
			}

			var url = new Uri(siteUrl);
			this.Resource = url.Scheme + "://" + url.Host + "/";
		}

		/// <summary>
		/// Forces both labels visible whatever their content, unlike the content-based rule in
		/// SetLabelandTokens.
		/// </summary>
		public void AlignForCloudControl()
		{
			this.oAuthAuthorizationCodeSecurityControlWPF1.labelAccessToken.Visibility = System.Windows.Visibility.Visible;
			this.oAuthAuthorizationCodeSecurityControlWPF1.labelExpiresIn.Visibility = System.Windows.Visibility.Visible;
		}
	}
}
