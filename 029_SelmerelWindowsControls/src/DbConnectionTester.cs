using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Tests a data source by opening a connection to it, reporting each step through StatusUpdated.
	/// </summary>
	public class DbConnectionTester
	{
		public DatabaseInfo DatabaseInfo { get; set; }

		/// <summary>
		/// Raised with each status line; it may come from a worker thread.
		/// </summary>
		public event Action<string> StatusUpdated;

		protected void UpdateStatus(string message)
		{
			StatusUpdated?.Invoke(message);
		}

		public virtual bool RunTest(bool checkForDatabase)
		{
			UpdateStatus(Messages.RunningConnectivityTests.Text);
			UpdateStatus(Messages.AttemptingConnection.Text);

			return OpenConnection(checkForDatabase);
		}

		/// <summary>
		/// Any exception counts as failure: its message is reported and false returned.
		/// </summary>
		public virtual bool OpenConnection(bool checkForDatabase)
		{
			try
			{
				Connect();

				UpdateStatus(Messages.ConnectionOpenedSuccessfully.Text);
				UpdateStatus(Messages.DisconnectingFromServer.Text);
				UpdateStatus("");
				UpdateStatus(Messages.TESTCOMPLETEDSUCCESSFULLY.Text);
				return true;
			}
			catch (Exception e)
			{
				UpdateStatus(Messages.ErrorOpeningConnection.Text);
				UpdateStatus(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Opens and closes a connection; throws when it cannot be opened.
		/// </summary>
		protected virtual void Connect()
		{
			using var connection = DatabaseInfo.CreateAndOpenConnection();
		}
	}

	public class DbConnectionTesterWPF : DbConnectionTester
	{
	}

	public class CassandraConnectionTesterWPF : DbConnectionTesterWPF
	{
		protected override void Connect()
		{
			new Selmerel.NoSql.CassandraConnection(DatabaseInfo).TestConnection();
		}
	}

	public class DynamoDbConnectionTesterWPF : DbConnectionTesterWPF
	{
		protected override void Connect()
		{
			new Selmerel.NoSql.DynamoDbConnection(DatabaseInfo).Ping();
		}
	}

	public class MongoDbConnectionTesterWPF : DbConnectionTesterWPF
	{
		protected override void Connect()
		{
			new Selmerel.NoSql.MongoDbConnection(DatabaseInfo).Ping(DatabaseInfo.Database);
		}
	}

	/// <summary>
	/// SAP BAPI sources open through their ADO.NET provider like any other data source.
	/// </summary>
	public class SapBapiConnectionTesterWPF : DbConnectionTesterWPF
	{
	}
}
