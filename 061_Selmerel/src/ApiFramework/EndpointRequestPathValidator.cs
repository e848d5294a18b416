/*
 * Lets a request continue only when its path matches at least one active resource catalog artifact
 * in the host database. Process builds a query from the request's path segments and runs it on a
 * freshly opened connection. If no row is active, it stops the chain with the localized
 * endpoint-not-found message and status 404.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Localization;
using Selmerel.Oql;

namespace Selmerel.ApiFramework;

public class EndpointRequestPathValidator : EndpointRequestPreprocessorBase
{
	public EndpointRequestPathValidator(IServerComponentHost host) : base(host)
	{
	}

	public override Task<EndpointResult> Process(HttpRequestQueueMessage queueMessage, PreprocessorContext info)
	{
		var artifacts = GetArtifactForRequest(queueMessage);
		var result = new EndpointResult();
		// Any over an empty array is false, so a path that matches no rows gets the same 404 as
		// one whose rows are all inactive.
		var artifactPresent = artifacts.Any(r => r.IsActive);
		result.CanMoveNext = artifactPresent;

		if (artifactPresent)
			return Task.FromResult(result);
		
		result.Error = Localizable.Messages.endpointNotFound.Text;
		result.StatusCode = 404;

		return Task.FromResult(result);
	}

	private ResourceCatalogArtifact[] GetArtifactForRequest(HttpRequestQueueMessage queueMessage)
	{
		var endpointSettingsQuery = new EndpointPathSegmentQueryBuilder(queueMessage, Host).BuildQuery();
		var dbProvider = Host.DbInfo.GetProvider();
		var queryPersister = new DbPersisterWithParams<ResourceCatalogArtifact>(Host.DbInfo,
			false, false, true);
		using var connection = dbProvider.CreateAndOpenConnection(Host.DbInfo, null);
		var dbCommand = dbProvider.CreateCommand(endpointSettingsQuery, connection, (System.Data.IDbTransaction)null);
		// ToArray reads every row before the method returns, which is when the using declaration
		// closes the connection.
		return queryPersister.RunSqlQuery(dbCommand).ToArray();
	}
}
