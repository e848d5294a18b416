/*
 * Email source that keeps its connection settings in two forms: individual parameterizable
 * properties and a WebConnectInfo held by the base. Every property setter calls
 * ResetEmailConnection. The getter builds a new WebConnectInfo from the properties whenever the
 * base value is null. Assigning a non-null connection copies its values back into the properties.
 */
using System.Xml.Serialization;



using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("Email")]
	public class DataflowItemDataSourceEmail : DataflowItemDataSourceEmailBase
	{
		private string _Password;
		private int _Port;
		private bool _RequireSSL;

		private int _RetryCount;

		private int _Timeout;
		private string _Url;

		private string _UserName;

		/// <summary>
		/// XmlIgnore keeps the connection object out of XML serialization. The separate properties
		/// carry the settings instead.
		/// </summary>
		[XmlIgnore]
		public override WebConnectInfo EmailConnection
		{
			get
			{
				if (base.EmailConnection is null)
				{
					base.EmailConnection = RebuildEmailConnection();
				}

				return base.EmailConnection;
			}

			set
			{
				base.EmailConnection = value;

				if (value is not null)
				{
					// Assigning null leaves the local properties unchanged.
					SyncLocalProperties(base.EmailConnection);
				}
			}
		}

		[Parameterize(41)]
		public string Url
		{
			get => _Url;
			set
			{
				_Url = value;
				ResetEmailConnection();
			}
		}

		[Parameterize(52)]
		public string UserName
		{
			get => _UserName;
			set
			{
				_UserName = value;
				ResetEmailConnection();
			}
		}

		[Parameterize(63)]
		public string Password
		{
			get => _Password;
			set
			{
				_Password = value;
				ResetEmailConnection();
			}
		}

		[Parameterize(74)]
		public int Port
		{
			get => _Port;
			set
			{
				_Port = value;
				ResetEmailConnection();
			}
		}

		[Parameterize(85)]
		public int Timeout
		{
			get => _Timeout;
			set
			{
				_Timeout = value;
				ResetEmailConnection();
			}
		}

		[Parameterize(96)]
		public int RetryCount
		{
			get => _RetryCount;
			set
			{
				_RetryCount = value;
				ResetEmailConnection();
			}
		}

		[Parameterize(107)]
		public bool RequireSSL
		{
			get => _RequireSSL;
			set
			{
				_RequireSSL = value;
				ResetEmailConnection();
			}
		}

		/// <summary>
		/// Each assignment goes through a setter and so calls ResetEmailConnection. Authentication
		/// has no local property, so it is written through EmailConnection. The given connection's
		/// UserName and Password must be non-null, because their Value is read.
		/// </summary>
		private void SyncLocalProperties(WebConnectInfo emailConnection)
		{
			RetryCount = emailConnection.RetryCount;
			Port = emailConnection.Port;
			Password = emailConnection.Password.Value;
			RequireSSL = emailConnection.RequireSSL;
			UserName = emailConnection.UserName.Value;
			Timeout = emailConnection.Timeout;
			Url = emailConnection.Url;
			EmailConnection.Authentication = emailConnection.Authentication;
		}

		/// <summary>
		/// Credentials are wrapped in new EncryptedString instances. Authentication is not set
		/// here.
		/// </summary>
		private WebConnectInfo RebuildEmailConnection()
		{
			var connection = new WebConnectInfo
			{
				Url = Url,
				Timeout = Timeout,
				RequireSSL = RequireSSL,
				RetryCount = RetryCount,
				Port = Port,
				UserName = new EncryptedString { Value = UserName },
				Password = new EncryptedString { Value = Password },
			};

			return connection;
		}
	}
}
