using System;
using System.Collections.Generic;
using Adm.Ado.Net.Queries;
using Selmerel.Core;
using Selmerel.Transfer.DataModel;

namespace Selmerel.Transfer.AdmServer
{
	internal class AdmServerResourceManager : DisposableBase
	{
		private readonly IServerComponentHost _Host;
		private readonly List<AdmServerObject> _Resources;

		public AdmServerResourceManager(IServerComponentHost host)
		{
			_Host = host;
			_Resources = new List<AdmServerObject>();
		}

		public AdmServerConnection CreateConnection()
		{
			var result = new AdmServerConnection();
			AttachResource(result);
			return result;
		}

		public AdmServerReaderInfo GetReaderInfo(Guid readerId)
		{
			return (AdmServerReaderInfo)Find(readerId);
		}

		public void Dispose(Guid resourceId)
		{
			DeleteResource(resourceId);
		}

		public AdmServerReaderInfo CreateReader(AdmServerConnectionInfo connInfo, string query, EventHandler<UnhandledErrorEventArgs> unhandledErrorEvent)
		{
			VirtualDataReaderAdapter readerAdapter = null;
			IDisposable openedReader = null;
			try
			{
				readerAdapter = new VirtualDataReaderAdapter(_Host, connInfo.DataModelInfo.DataModel, (DataModelDocumentVirtual)connInfo.DataModelInfo.ModelDocument,
					connInfo.DataModelInfo.DeployedInfo, "VirtualDB");

				if (unhandledErrorEvent != null)
						readerAdapter.UnhandledError += unhandledErrorEvent;

				var reader = readerAdapter.ExecuteReader(query, out var meta);
				openedReader = (object)reader as IDisposable;
				var metaSnippet = meta.GetSnippet(false);
				var readerInfo = new AdmServerReaderInfo
				{
					Adapter = readerAdapter,
					DataReader = reader,
					Meta = new AdmReaderMetadata
					{
						NumberOfFields = metaSnippet.NumberOfFields,
						FieldAttributes = metaSnippet.FieldAttributes,
						FieldDefinitionItems = metaSnippet.FieldDefinitionItems
					},
					DynamicQuery = DynamicQuery.Parse(query)
				};

				AttachResource(readerInfo);
				return readerInfo;
			}
			catch (Exception ex)
			{
				openedReader?.Dispose();
				if (readerAdapter != null)
				{
					if (unhandledErrorEvent != null)
						readerAdapter.UnhandledError -= unhandledErrorEvent;
					((object)readerAdapter as IDisposable)?.Dispose();
				}

				return new AdmServerReaderInfo
				{
					ErrorInfo = new ErrorInfo(ex)
				};
			}
		}

		protected override void Dispose(bool disposing)
		{
			for (var n = _Resources.Count - 1; n >= 0; n--)
			{
				_Resources[n].Dispose();
				_Resources.RemoveAt(n);
			}

			base.Dispose(disposing);
		}

		private void AttachResource(AdmServerObject resource)
		{
			lock (_Resources)
			{
				if (_Resources.Contains(resource))
				{
					return;
				}

				_Resources.Add(resource);
			}
		}

		private void DetachResource(AdmServerObject resource)
		{
			lock (_Resources)
			{
				_Resources.Remove(resource);
			}
		}

		private void DeleteResource(Guid resourceId)
		{
			var resource = Find(resourceId);
			resource.Dispose();

			lock (_Resources)
			{
				_Resources.Remove(resource);
			}
		}

		private AdmServerObject Find(Guid id)
		{
			lock (_Resources)
			{
				return _Resources.Find(r => r.Id == id) ??
					   throw new AdmServerException($"Resource {id} is not registered with this process.");
			}
		}

		public void PurgeIdle()
		{
			lock (_Resources)
			{
				for (var n = _Resources.Count - 1; n >= 0; n--)
				{
					if (!_Resources[n].IsIdle)
					{
						continue;
					}

					_Resources[n].Dispose();
					_Resources.RemoveAt(n);
				}
			}

		}
	}
}
