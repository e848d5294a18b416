/*
 * Copies files over the web and merges keyed dictionaries. WebUpload and WebDownload build on
 * WebCopyBase, which adds a WebConnectInfo to FileCopy. The upload takes its destination stream
 * from a web request's request stream, and the download takes its source stream from the response
 * stream. Each one leaves the remote path unvalidated. Sync rebuilds a concurrent dictionary from
 * added and removed entries.
 */
using System.Collections.Concurrent;

namespace Selmerel.Core
{
	public class WebUpload : WebCopyBase
	{
		public WebUpload(WebConnectInfo connectInfo, string sourcePath, string destinationPath)
			: base(connectInfo, sourcePath, destinationPath)
		{
			Direction = FileDirection.Upload;
		}

		protected override Stream GetDestinationStream()
		{
			// Whatever FileCopy writes into the returned request stream becomes the uploaded
			// content at DestinationFilePath.
			var webrequest = ConnectInfo.BuidWebRequest(DestinationFilePath, FileDirection.Upload);
			return webrequest.GetRequestStream();
		}

		/// <summary>
		/// Left empty, so the remote destination path gets no check.
		/// </summary>
		protected override void ValidateDestinationFilePath(string destination)
		{
		}
	}

	public class WebDownload : WebCopyBase
	{
		public WebDownload(WebConnectInfo connectInfo, string sourcePath, string destinationPath)
			: base(connectInfo, sourcePath, destinationPath)
		{
			Direction = FileDirection.Upload;
		}

		protected override Stream GetSourceStream()
		{
			var request = ConnectInfo.BuidWebRequest(SourceFilePath, FileDirection.Download);
			// GetResponse sends the request, and the response body is read as the copy source.
			var webresponse = request.GetResponse();
			return webresponse.GetResponseStream();
		}

		protected override void ValidateSourceFilePath(string source)
		{
		}
	}

	public class WebCopyBase : FileCopy
	{
		protected WebCopyBase(WebConnectInfo connectInfo, string sourcePath, string destinationPath)
			: base(sourcePath, destinationPath)
		{
			ConnectInfo = connectInfo;
		}
		public WebConnectInfo ConnectInfo { get; set; }
			internal FileDirection Direction { get; set; }
	}

	public static class ConcurrentDictionaryExtensions
	{
		/// <summary>
		/// Fills newConnections in place with every allItems entry whose key is absent from
		/// deletedConnections. TryAdd keeps a value already in newConnections for the same key, and
		/// the result is a new concurrent dictionary. For example, allItems {a,b,c}, newConnections
		/// {d} and deletedConnections {b} give {d,a,c}.
		/// </summary>
		public static ConcurrentDictionary<string, TValue> Sync<TValue>(this ConcurrentDictionary<string, TValue> allItems,
			Dictionary<string, TValue> newConnections, Dictionary<string, TValue> deletedConnections)
		{
			// When neither dictionary has entries, the result is a plain copy of allItems.
			if (newConnections.Count == 0 && deletedConnections.Count == 0)
			{
				return new ConcurrentDictionary<string, TValue>(allItems);
			}

			IEnumerable<KeyValuePair<string, TValue>> connectionsToBeDeleted = allItems.Where(c => deletedConnections.All(del => del.Key != c.Key));

			connectionsToBeDeleted.ForEach(i => newConnections.TryAdd(i.Key, i.Value));

			return new ConcurrentDictionary<string, TValue>(newConnections);
		}
	}
}
