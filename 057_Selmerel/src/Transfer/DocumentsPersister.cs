/*
 * Saves and reads Documents records, each call opening and disposing its own host connection. A
 * missing connection makes saving throw but makes reading return null.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Linq;

namespace Selmerel.Transfer
{
	public class DocumentsPersister : DbPersister2<Documents>
	{
		private readonly IServerComponentHost _Host;

		public DocumentsPersister(IServerComponentHost host) : base(host?.DbInfo, true)
		{
			this._Host = host;
		}

		public long SaveDocument(Selmerel.Core.Documents document)
		{
			using var _uow = this._Host?.CreateAndOpenConnection(HostConnectionUsage.Persister_Fast);
			if (_uow is null)
			{
				throw new System.InvalidOperationException("Unable to create database connection");
			}

			this.Save(document, _uow);
			// The id is read after Save, whatever value the document then holds.
			return document.Id;
		}

		public Documents GetDocumentById(long documentId)
		{
			var filter = new DocumentFilter();
			filter.Id = documentId;
			
			using var _uow = this._Host?.CreateAndOpenConnection(HostConnectionUsage.Persister_Fast_noConnection);
			if (_uow is null)
			{
				return null;
			}

			// FirstOrDefault yields null when no record has this id.
			return this.Query(filter, _uow).FirstOrDefault();
		}
	}
}
