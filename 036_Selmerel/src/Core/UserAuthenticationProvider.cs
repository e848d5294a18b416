namespace Selmerel.Core
{
	/// <summary>
	/// Enumeration that defines the authentication providers for a user registered with Selmerel.
	/// </summary>
	public enum UserAuthenticationProvider
	{
		/// <summary>
		/// Represents that a user is registered using Selmerel authentication.
		/// </summary>
		[EnumDescription("Selmerel Authentication")]
		Lorlavia = 0,

		/// <summary>
		/// Represents that a user is registered using Windows authentication.
		/// </summary>
		[EnumDescription("Windows Authentication")]
		WindowsAuthentication = 1,

		/// <summary>
		/// Represents that a user is registered using Azure authentication.
		/// </summary>
		[EnumDescription("Azure Authentication")]
		AzureAuthentication = 2,

		/// <summary>
		/// Represents that a user is registered using Selmerel (Email) Login.
		/// </summary>
		[EnumDescription("Email Sign In")]
		LocalAccountAuthentication = 3,
		[EnumDescription("Self Service")]SelfService = 7,
		[EnumDescription("Host")]Host = 8,
		JWT = 11,
	}
}
