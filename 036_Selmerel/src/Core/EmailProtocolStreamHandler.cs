using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Selmerel.DataContracts.Cloud;
using Selmerel.Localization;
using System;
using System.IO;
using System.Linq;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
	public class EmailProtocolStreamHandler
    {
        /// <summary>
        /// The path needs at least two nodes: the first names the email connection and the second
        /// the attachment to download.
        /// </summary>
        public Stream HandleEmailProtocol(UriPath uri, IFileContext context)
		{
			if (uri.Nodes.Count < 2)
				throw new CPException(string.Format(
					Localizable.Strings.InvalidFilePathP0FilePathsUsingSharedConnectionMustHaveTwoOrMoreNodes, uri.Path));

			var emailConnectInfo = GetEmailConnectInfo(context, uri);
			if (emailConnectInfo == null)
				return null;

			return ReadFileFromEmail(emailConnectInfo, uri);
		}

		/// <summary>
		/// A context that carries email connections is indexed directly by the connection name.
		/// Otherwise the deployed connections for the current user are searched, giving null when
		/// none match.
		/// </summary>
		private EmailConnectInfo GetEmailConnectInfo(IFileContext context, UriPath uri)
		{
			if (context is IHasEmailConnection hasEmailConnection)
				return hasEmailConnection.DeployedEmailConnections[uri.Nodes[0]];

			return GetEmailFromDeployed(uri.Nodes[0]);
		}

		private EmailConnectInfo GetEmailFromDeployed(string sharedConnectionName)
		{
			// The logged-in user is preferred over the client user context. With no user name, no
			// lookup is made and null is returned.
			string userName = JaldaLinContext.UserAccess.CurrentlyLoggedInUser ?? JaldaLinContext.Client.UserContext.Name;
			if (string.IsNullOrEmpty(userName))
				return null;

			var context = new ResourceCatalogContext(userName, JaldaLinContext.Client.Servers.Current);
			return context.EmailConnections.FirstOrDefault(emailConn => emailConn.Key == sharedConnectionName).Value;
		}

		private Stream ReadFileFromEmail(EmailConnectInfo emailConnectInfo, UriPath uri)
		{
			var reader = new IMapEmailReader(emailConnectInfo);
			//Email attachment downloaded to EMTemp folder with a random name
			var tempDownloadFile = TempFileManager.GetTempFileName("EMTemp");

			// The attachment is saved under a fresh temporary name, then opened with no sharing.
			// The email reader is closed once the download ends; the stream's close action deletes the
			// temporary copy once the caller closes the returned stream.
			try
			{
				reader.Open(new EmailFilters(), true);
				reader.Download(uri.Nodes[1], FilePath.GetDirectoryName(tempDownloadFile, true), FilePath.GetFileName(tempDownloadFile));
			}
			finally
			{
				reader.OnClose();
			}

			//Attachment to be read will be deleted once closed
			var stream = CPFileStream.Create(new CPStreamOptions(tempDownloadFile) { Mode = FileMode.Open, Access = FileAccess.Read, Share = FileShare.None, PostCloseAction = item => FilePath.DeleteFile(item) });

			return stream;
		}
	}
}
