/*
 * Bundles the server, database, user name and password for a connection, set once by the
 * constructor and exposed through read-only properties.
 */
namespace TdParallelTransportApi
{
	public class TdBulkConnection
	{
		public TdBulkConnection(string server, string database, string username, System.Security.SecureString password)
		{
			m_Server = server;
			m_Database = database;
			m_Username = username;
			m_Password = password;
		}

		private readonly string m_Server;
		public string Server {get { return m_Server; }}

		private readonly string m_Database;
		public string Database {get { return m_Database; }}

		private readonly string m_Username;
		public string Username {get { return m_Username; }}

		/// <summary>
		/// Stored by reference, so disposing or modifying the caller's SecureString also affects
		/// Password.
		/// </summary>
		private readonly System.Security.SecureString m_Password;
		public System.Security.SecureString Password {get { return m_Password; }}
	}
}
