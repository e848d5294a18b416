/*
 * Exposes selected DatabaseInfo connection settings as properties that read and write straight
 * through to the wrapped instance. Nothing is copied, so an edit made through either object is
 * seen by both. Each property carries a Parameterize attribute with a number, and only Password is
 * also marked as masked.
 */
namespace Selmerel.Core
{
	public class SqlConnectInfo
	{
		private DatabaseInfo _dbInfo;

		/// <summary>
		/// dbInfo is not checked, so a null value makes every later property access throw
		/// NullReferenceException.
		/// </summary>
		public SqlConnectInfo(DatabaseInfo dbInfo)
		{
			_dbInfo = dbInfo;
		}

		[Parameterize(982)]
		public string Server
		{
			get { return _dbInfo.Server; }
			set
			{
				_dbInfo.Server = value;
			}
		}

		[Parameterize(989)]
		public string Database
		{
			get
			{
				return _dbInfo.Database;
			}
			set
			{
				_dbInfo.Database = value;
			}
		}

		[Parameterize(996)]
		public string User
		{
			get
			{
				return _dbInfo.User;
			}
			set
			{
				_dbInfo.User = value;
			}
		}

		[Parameterize(1003, IsMasked = true)]
		public string Password
		{
			get
			{
				return _dbInfo.Password;
			}
			set
			{
				_dbInfo.Password = value;
			}
		}

		[Parameterize(1010)]
		public string Schema
		{
			get
			{
				return _dbInfo.Schema;
			}
			set
			{
				_dbInfo.Schema = value;
			}
		}
		[Parameterize(1017)]
		public int Port
		{
			get
			{
				return _dbInfo.Port;
			}
			set
			{
				_dbInfo.Port = value;
			}
		}

		[Parameterize(1024)]
		public string NetService
		{
			get
			{
				return _dbInfo.NetService;
			}
			set
			{
				_dbInfo.NetService = value;
			}
		}

		[Parameterize(1031)]
		public string TNSNamesFilePath
		{
			get
			{
				return _dbInfo.TNSNamesFilePath;
			}
			set
			{
				_dbInfo.TNSNamesFilePath = value;
			}
		}
	}
}
