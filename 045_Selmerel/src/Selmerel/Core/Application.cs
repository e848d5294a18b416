/*
 * Holds the meta model and the data and meta database providers as settable properties; the
 * Instance getter creates an Application under a type lock when none is stored.
 */
namespace Selmerel.Core
{
	public class Application
	{
		Application _Instance = null;

		private Application()
		{
		}

		public Application Instance
		{
			 get
			 {
				if (_Instance == null)
				{
					lock (typeof(Application))
					{
						if (_Instance == null)
						{
							_Instance	= new Application();
						}
					}
				}
				
				return _Instance;
			}
		}

		public CPMetaModel		MetaModel				{ get; set; }
		public IDbProvider		DataProvider			{ get; set; }
		public IDbProvider		MetaProvider			{ get; set; }
	}
}
