/*
 * Holds email connection settings on top of WebConnectInfo. It finds its file-system provider in
 * JaldaLinContext by ProviderType and uses its display text, the user name or an OAuth fallback
 * name, as its identity.
 */
using System;
using System.Text;

using Selmerel.Core.Files;
using Selmerel.DataContracts;

namespace Selmerel.Core
{
	using static Selmerel.Localization.Localizable;

	[Serializable]
	public class EmailConnectInfo : WebConnectInfo
	{
		public string sharedConnectionName { get; set; }

		public FSProviderType ProviderType { get; set; }

		/// <summary>
		/// Two connections count as the same when their ToString text matches: the same user name,
		/// the same fallback name, or both showing the not-provided text.
		/// </summary>
		public bool IsSameConnection(EmailConnectInfo other) => ToString() == other.ToString();

        public OAuth2AutheticatorInfoBase OAuth2AutheticatorInfoBase { get; set; }
        public EmailConnectInfo() { }

		public EmailConnectInfo(WebConnectInfo other) : base(other) { }

		public IFSProvider GetProvider()
		{
			// Returns null instead of throwing when no provider registry is set.
			if (JaldaLinContext.FSProviders == null) return null;

			return JaldaLinContext.FSProviders[ProviderType];
		}

		public override string ToString()
		{
			if (String.IsNullOrEmpty(UserName.Value) && String.IsNullOrEmpty(OAuth2AutheticatorInfoBase?.Url))
				return Strings.FromAddressIsNotProvided;

			StringBuilder builder = new();

			if (String.IsNullOrEmpty(UserName.Value))
			{
				builder.AppendFormat(Authentication.UserName.Value);
				return builder.ToString();
			}

			builder.AppendFormat(UserName.Value);

			return builder.ToString();
		}
	}
}
