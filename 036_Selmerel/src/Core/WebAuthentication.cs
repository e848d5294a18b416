using static Selmerel.Localization.Localizable;
using System;
using System.Xml.Serialization;

namespace Selmerel.Core;

[Serializable()]
public class WebAuthentication : IVerifiable
{
	public WebAuthentication()
	{
	}

	public WebAuthentication(WebAuthentication other)
	{
		AuthenticationMethod = other.AuthenticationMethod;
		ConsumerKey = other.ConsumerKey.CloneWithXmlSerialization();
		ConsumerSecret = other.ConsumerSecret.CloneWithXmlSerialization();
		UserName = other.UserName.CloneWithXmlSerialization();
		Password = other.Password.CloneWithXmlSerialization();
		AccessToken = other.AccessToken;
		RefreshToken = other.RefreshToken;
		TokenExpiryDateTime = other.TokenExpiryDateTime;
		TokenUrl = other.TokenUrl;
		AccessSecret = other.AccessSecret;
		FilePath = other.FilePath;
		ProjectId = other.ProjectId;
		ExpiresAt = other.ExpiresAt;
		AuthenticationUrl = other.AuthenticationUrl;
		SiteUrl = other.SiteUrl;
		RequestTokenTimeout = other.RequestTokenTimeout;
	}


	/// <summary>
	/// Determines whether any property values differ from their defaults.
	/// </summary>
	/// <returns> True if at least one property has a non-default value, false otherwise. </returns>
	public bool HasNonDefaultValues()
	{
		// A value of 60 matches the RequestTokenTimeout initializer, so both places must change
		// together.
		if (AuthenticationMethod == AuthenticationMethod.None &&
			string.IsNullOrEmpty(ConsumerKey.Value) &&
			string.IsNullOrEmpty(ConsumerSecret.Value) &&
			string.IsNullOrEmpty(UserName.Value) &&
			string.IsNullOrEmpty(Password.Value) &&
			string.IsNullOrEmpty(AccessToken) &&
			string.IsNullOrEmpty(RefreshToken) &&
			TokenExpiryDateTime == default(DateTime) &&
			string.IsNullOrEmpty(TokenUrl) &&
			string.IsNullOrEmpty(AccessSecret) &&
			string.IsNullOrEmpty(FilePath) &&
			string.IsNullOrEmpty(ProjectId) &&
			string.IsNullOrEmpty(ExpiresAt) &&
			string.IsNullOrEmpty(AuthenticationUrl) &&
			string.IsNullOrEmpty(SiteUrl) &&
			RequestTokenTimeout == 60)
		{
			return false;
		}

		return true;
	}

    /// <summary>
    /// AuthenticationMethod for the connection
    /// </summary>
    public AuthenticationMethod AuthenticationMethod { get; set; }

    /// <summary>
    /// Consumer key used for authentication.
    /// </summary>
    [Parameterize(221)]
    public EncryptedString ConsumerKey { get; set; } = new EncryptedString();

    /// <summary>
    /// Consumer secret used for authentication.
    /// </summary>
    [Parameterize(223)]
    [XmlElement("ConsuerSecret")]
    public EncryptedString ConsumerSecret { get; set; } = new EncryptedString();

    /// <summary>
    /// Authentication Token used to access API
    /// </summary>
    [Parameterize(231)]
    public string AccessToken { get; set; }

    /// <summary>
    /// Authentication token expiry date time
    /// </summary>
    [Parameterize(233)]
    public DateTime TokenExpiryDateTime { get; set; }

    /// <summary>
    /// Refresh token used for refreshing auth-token
    /// </summary>
    public string RefreshToken { get; set; }

    /// <summary>
    /// URL used to refresh auth token
    /// </summary>
    public string TokenUrl { get; set; }

    /// <summary>
    /// Path to the credentials file
    /// </summary>
    [Parameterize(235)]
    public string FilePath { get; set; }

    /// <summary>
    /// Project Id
    /// </summary>
    [Parameterize(237)]
    public string ProjectId { get; set; }

    /// <summary>
    /// Secret used for accessing cloud service.
    /// </summary>
    [Parameterize(243)]
    public string AccessSecret { get; set; }

    /// <summary>
    /// Expiration time of the credentials
    /// </summary>
    [Parameterize(245)]
    public string ExpiresAt { get; set; }

    /// <summary>
    /// Authentication URL
    /// </summary>
    [Parameterize(247)]
    public string AuthenticationUrl { get; set; }

    /// <summary>
    /// Site URL
    /// </summary>
    [Parameterize(249)]
    public string SiteUrl { get; set; }

    [Parameterize(229)]
    public EncryptedString UserName { get; set; } = new EncryptedString();

    [Parameterize(230)]
    public EncryptedString Password { get; set; } = new EncryptedString();

    /// <summary>
    /// Request Token wait timeout connection.
    /// </summary>
    [Parameterize(227)]
    public int RequestTokenTimeout { get; set; } = 60;

    /// <summary>
    /// Builds <see cref="WebAuthentication"/> side load parameter meta object
    /// </summary>
    /// <param name="name">meta object name</param>
    /// <returns>Side load parameters meta object</returns>
    public MetaObject BuildAuthenticationParameterMetaObject(string name)
    {
        var obj = new MetaObject (name);
        // Only the consumer key and secret are exposed as side load parameters.
        obj.AddProperty (GetType (), nameof (ConsumerKey), DataType.String);
        obj.AddProperty (GetType (), nameof (ConsumerSecret), DataType.String);
        return obj;
    }

	/// <summary>
	/// Compares this instance and given other instance and return true when both are equal otherwise false.
	/// </summary>
	/// <param name="other">Other instance to compare</param>
	/// <returns>True when equal.</returns>
	public bool IsSameAs(WebAuthentication other)
	{
		if (other == null)
		{
			return false;
		}

		return (other.AccessSecret == AccessSecret) &&
			   (other.AccessToken == AccessToken) &&
			   (other.AuthenticationMethod == AuthenticationMethod) &&
			   (other.ConsumerSecret.Value == ConsumerSecret.Value) &&
			   (other.ConsumerKey.Value == ConsumerKey.Value) &&
			   (other.Password.Value == Password.Value) &&
			   (other.TokenUrl == TokenUrl) &&
			   (other.UserName.Value == UserName.Value) &&
			   (other.FilePath == FilePath) &&
			   (other.ExpiresAt == ExpiresAt) &&
			   (other.AuthenticationUrl == AuthenticationUrl) &&
			   (other.SiteUrl == SiteUrl);
	}

    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
    }
}
