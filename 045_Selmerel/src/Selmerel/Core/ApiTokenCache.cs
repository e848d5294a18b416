using System;
using Selmerel.DataContracts;

namespace Selmerel.Core
{
	using Selmerel.Core.RestApi;

	public class ApiTokenCache : Cache<string, Token>
	{
		public ApiTokenCache() : base(JaldaLinContext.Comparers.CaseInsensitiveComparer)
		{
			// How long that a cache object will stay alive
			MaximumCacheTime = new TimeSpan(24, 0, 0);

			// The maximum objects allowed in the cache
			MaximumCapacity = 500;
		}

		protected override void ReloadIfStale(CacheEventArgs<string, Token> args, IArchive archive, IFileContext context)
		{
		}

		/// <summary>
		/// Retrives the token from the cache, returns null if the Token is expired
		/// </summary>
		/// <param name="authInfo"></param>
		/// <returns></returns>
		public Token GetToken(OAuthTokenParam authInfo)
		{
			try
			{
				//Get the key based on this authorization information
				string key = GetAuthInfoKey(authInfo);
				if (string.IsNullOrWhiteSpace(key)) return null;
				//Get the token from the cach
				var tokenObject = this[key, null, null];

				//Token is expired, return null
				if (tokenObject is not null && tokenObject.IsExpired()) return null;

				return tokenObject;
			}
			catch (Exception e)
			{
				return null;
			}
		}

		/// <summary>
		/// adds a token in the cache
		/// </summary>
		/// <param name="authInfo"></param>
		public void TryAdd(OAuthTokenParam authInfo)
		{
			//Get the key based on this authorization information
			string key = GetAuthInfoKey(authInfo);
			UpdateCache(key, authInfo.Token, DateTime.Now);
		}

		/// <summary>
		/// Generate a key based on the authorization information id
		/// </summary>
		/// <param name="authInfo"></param>
		/// <returns></returns>
		private string GetAuthInfoKey(OAuthTokenParam authInfo)
		{
			return $"{authInfo.AccesTokenUrl}{authInfo.AuthUrl}{authInfo.oAuthFlowObjectType}{authInfo.Resource}";
		}
	}
}
