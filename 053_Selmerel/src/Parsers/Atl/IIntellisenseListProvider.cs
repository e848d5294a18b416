using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Interface to implement datalists for grid intellisense and intellisense.
/// </summary>
public interface IIntellisenseListProvider
{
	/// <summary>
	/// Source of names of the datasets defined in a dataflow.
	/// </summary>
	IEnumerable<string> Datasets { get; }

	/// <summary>
	/// ISource of metadata of file/ table/ earlier defined work table/ action parameters
	/// </summary>
	IMetaObject Meta { get; }

	/// <summary>
	/// Gets the meta of data source
	/// </summary>
	/// <param name="dataSource">Data source</param>
	/// <returns>Meta of the data source</returns>
	IMetaObject GetMeta(AtlDataSource dataSource);

	/// <summary>
	/// Gets the list of tables for the given connection.
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <returns>Tables of the connection</returns>
	IEnumerable<TableInfo> GetTables(AeIdentifier connection);

	/// <summary>
	/// Source of names of the shared connections.
	/// </summary>
	IEnumerable<string> SharedConnections { get; }

	/// <summary>
	/// Source of names of the shared sources.
	/// </summary>
	IEnumerable<string> SharedSources { get; }

	/// <summary>
	/// Source of data containing variables defined in a dataflow and input parameters.
	/// </summary>
	IMetaObject Variables { get; }

	/// <summary>
	/// Source of names of the parameters defined for a command dataflow.
	/// </summary>
	/// <param name="sourceName">Source name</param>
	/// <returns>Parameter names</returns>
	IEnumerable<string> GetParameters(string sourceName);

	/// <summary>
	/// Gets meta of downstream data
	/// </summary>
	/// <param name="sourceName">Source name</param>
	/// <returns>Meta of data specified by source name</returns>
	IMetaObject GetMeta(string sourceName);

	/// <summary>
	/// Gets the list of shared lookup datasources.
	/// </summary>
	/// <returns>Shared lookup datasources</returns>
	IEnumerable<ISharedItemInfo> GetLookupSources();

	/// <summary>
	/// Gets the list of shared connections.
	/// </summary>
	/// <returns>Shared connections</returns>
	IEnumerable<ISharedItemInfo> GetSharedConnectionsExceptCloudConnections();

	/// <summary>
	/// Gets dataset meta for a given dataset name.
	/// </summary>
	/// <param name="datasetName">Dataset name</param>
	/// <returns>Dataset meta</returns>
	IMetaObject GetDatasetMeta(string datasetName);
}
