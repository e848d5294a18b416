namespace Selmerel.Core
{
	public class TokenCacheSingleton
	{
		#region Vairable Declerations
		private static ApiTokenCache _Instance;
		#endregion

		/// <summary>
		/// Used to retrive the singleton object for the cache
		/// </summary>
		public static ApiTokenCache Instance
		{
			get
			{
				if (_Instance is null)
				{
					lock (typeof(TokenCacheSingleton))
					{
						if (_Instance is null)
						{
							_Instance = new ApiTokenCache();
						}
					}
				}
				return _Instance;
			}
		}

		private TokenCacheSingleton()
		{

		}
	}
}
