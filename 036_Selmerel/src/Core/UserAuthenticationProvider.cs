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
		[EnumDescription("Windows Active Directory")]WindowsActiveDirectory = 4,
		[EnumDescription("Selmerel")]Selmerel = 5,
		[EnumDescription("Azure Active Directory")]AzureActiveDirectory = 6,
		[EnumDescription("Self Service")]SelfService = 7,
		[EnumDescription("Host")]Host = 8,
		AzureEntraIdUsers = 9,
		EntraId = 10,
		JWT = 11,
		LorlaviaAuthentication = 12,
		WindowsADAuth = 13
	}
}
