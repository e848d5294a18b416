/*
 * Holds the settings for one cloud storage location (connection info, container and file path) and
 * opens a file-system connection from them on demand. The connection is built on the first read of
 * Connection, through the provider that WebInfo reports, and is disposed along with this object.
 * The copy constructor copies WebInfo into a new FtpConnectInfo and copies the sharing and path
 * settings, but not an open connection.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class CloudConnection : DisposableBase
	{
        private IFSConnection _Connection;

        [XmlIgnore]
        public IFSConnection Connection 
		{
			// The connection is built only while the field is null, so a null provider leaves it
			// null and the next read tries again.
			get => _Connection ?? (_Connection = CreateConnection());
			set => _Connection = value;
		}

		private IFSConnection CreateConnection()
		{
			try
			{
				_Connection = WebInfo.GetProvider()?.CreateConnection(WebInfo);
			}
			catch (Exception e)
			{
				// Any provider failure is rethrown as a CPException with a localized message,
				// keeping the original exception as the inner exception.
				throw new CPException(Localizable.Messages.ConnectionCouldNotBeEstablished.Text, e);
			}
			return _Connection;
		}

        public bool SharingConnection { get; set; }

		public string SharedConnectionName
		{
			get => WebInfo?.sharedConnectionName;
			set
			{
				if (WebInfo != null)
				{
					WebInfo.sharedConnectionName = value;
				}
			}
		}

		public string Container { get; set; }

		public string FilePath { get; set; }

		/// <summary>
		/// Joins the parts with a slash, e.g. container "data" and path "in/a.csv" give
		/// "data/in/a.csv"; the constructor sets Container to empty, so it never prints "null".
		/// </summary>
		public string FullPath => Container + "/" + FilePath;

		public string FormattedPath => $"{WebInfo.ProviderType}://{FullPath}";

        public FtpConnectInfo WebInfo { get; set; } = new FtpConnectInfo();

        public CloudConnection()
        {
            Container = string.Empty;
        }

        public CloudConnection(CloudConnection other)
        {
	        if (other == null)
	        {
		        return;
	        }

	        WebInfo = new FtpConnectInfo(other.WebInfo);
	        SharingConnection = other.SharingConnection;
	        // This runs after WebInfo has been replaced, so the setter writes the shared name into
	        // the new copy.
	        SharedConnectionName = other.SharedConnectionName;
	        Container = other.Container;
	        FilePath = other.FilePath;
        }

		public IFSProvider GetProvider()
		{
			return WebInfo.GetProvider();
		}

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            _Connection?.Dispose();

            base.Dispose(true);
        }
	}
}
