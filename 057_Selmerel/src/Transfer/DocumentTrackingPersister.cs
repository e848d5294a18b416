/*
 * Queries DocumentTracking rows by document id over a host connection. Returns null when the host
 * or its connection is missing.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
	public class DocumentTrackingPersister : DbPersister2<DocumentTracking>
	{
		private readonly IServerComponentHost _Host;

		public DocumentTrackingPersister(IServerComponentHost host) : base(host?.DbInfo, true)
		{
			this._Host = host;
		}
		
		public IEnumerable<Selmerel.Core.DocumentTracking> GetTrackingByDocumentId(string documentId)
		{	
			var filter = new DocumentTrackingFilter();
			filter.DocumentId = documentId;

			using var _uow = this._Host?.CreateAndOpenConnection(HostConnectionUsage.Persister_Fast_noConnection);
			if (_uow is null)
			{
				return null;
			}

			// ToList materializes the rows before the using disposes the connection.
			return this.Query(filter, _uow).ToList();
		}
	}
}
