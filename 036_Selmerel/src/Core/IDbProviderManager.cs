using System.Collections.Generic;
using System.Data.Common;
using Selmerel.Core.Database;
using Microsoft.Extensions.Caching.Memory;

namespace Selmerel.Core
{
	/// <summary>
	/// Provides services used to locate and use IDbProvider implementations and
	/// ADO.NET provider factories based on the DataProviderType.
	/// </summary>
	public interface IDbProviderManager
	{
		/// <summary>Gets the database provider for the archive database</summary>
		IDbProvider GetArchiveProvider();

		/// <summary>Gets the database provider for the repository database</summary>
		IDbProvider GetRepositoryProvider();

		/// <summary>Gets the database provider of the specified type</summary>
		IDbProvider GetDbProvider(DataProviderType providerType);

		/// <summary>
		/// The provider of a database type, as GetDbProvider gives it.
		/// </summary>
		IDbProvider this[DataProviderType providerType] => GetDbProvider(providerType);

		/// <summary>Determines if the database provider if licensed to be used</summary>
		bool IsProviderLicensed(string providerType);

		/// <summary>Determines if the database provider is installed</summary>
		bool IsProviderInstalled(string providerType);

		/// <summary>
		/// Like IsProviderLicensed, this takes the provider type as a string rather than a
		/// DataProviderType.
		/// </summary>
		bool IsProviderNotReleased(string providerType);

		/// <summary>
		/// Preview and not-released are separate questions; a caller that hides unfinished
		/// providers needs to check both.
		/// </summary>
		bool IsProviderPreview(string providerType);

		/// <summary>Gets information about all database providers registered with the manager</summary>
        IEnumerable<DbProviderInfo> GetProviderInfos();

        /// <summary>Gets all registered provider types</summary>
        IEnumerable<DataProviderType> GetProviders(bool installedOnly = false);

		/// <summary>Gets diagnostic information about the providers registered with the manager</summary>
		DbProviderDiagnosticInfo CreateDiagnostic();

		/// <summary>Gets information about a database provider for the specified type</summary>
		DbProviderInfo GetProviderInfo(string providerType);

		/// <summary>Gets the ADO.NET provider factory of the specified provider type</summary>
		DbProviderFactory GetFactory(DataProviderType providerType);

		/// <summary>
		/// Used to discover the schema for a given connection, using the provider factory for the connection.
		/// </summary>
		IDataModel GetDataModel(DatabaseInfo dbInfo);

		/// <summary>
		/// Unlike IDbProvider.ConvertNaturalLanguageToSql, this takes a flag that defaults to JSON
		/// format, so callers that want the other form must pass false explicitly.
		/// </summary>
		string ConvertFromNaturalLanguageToSql(DatabaseInfo dbInfo, string command, bool useJsonFormat = true);
	}
}
