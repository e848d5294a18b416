/*
 * Wraps an RfcDestination built from connection settings. Either constructor fills a
 * SapRfcConfiguration, converts it to RfcConfigParameters and obtains the destination from
 * RfcDestinationManager at construction time. Ping and the metadata readers then use the
 * Destination field.
 */
namespace Sap.Ado.Net {
	using System.Collections.Concurrent;
	using Selmerel.Core;
	using SAP.Middleware.Connector;

	public class SapDestination {
		private readonly DatabaseInfo DbInfo;
		internal RfcDestination Destination;
		/// <summary>
		/// DbInfo must be assigned before GetDestination runs, because CreateConfiguration reads
		/// it.
		/// </summary>
		public SapDestination(DatabaseInfo dbInfo) {
			DbInfo = dbInfo;
			Destination = GetDestination();
		}
		public SapDestination(SapConnectionStringBuilder csb) {
			var configuration = new SapRfcConfiguration() {
					Name = csb.Name,
					Password = csb.Password,
					SystemID = csb.SystemID,
					SystemNumber = csb.SystemNumber,
					User = csb.User,
					AppServerHost = csb.Server,
					Client = csb.Client,
					DestinationName = csb.DestinationName,
					Language = csb.Language,
					PoolSize = csb.PoolSize
			};
			// Here Name, Language and PoolSize come from the builder, whereas the DatabaseInfo
			// path fixes them to RFC_DEST, EN and 100.
			Destination = RfcDestinationManager.GetDestination(GetParameters(configuration));
		}
		/// <summary>
		/// Checks that the SAP system answers; a connector error is rethrown as SapException.
		/// </summary>
		public void Ping() {
			try {
				Destination.Ping();
			} catch (System.Exception ex) {
				throw new SapException(ex.Message, ex);
			}
		}
		private RfcDestination GetDestination() {
			var configuration = CreateConfiguration();
			return RfcDestinationManager.GetDestination(GetParameters(configuration));
		}

		/// <summary>
		/// Depends on DbInfo, which only the DatabaseInfo constructor sets. On an instance built
		/// from a SapConnectionStringBuilder, DbInfo is null and this method throws
		/// NullReferenceException.
		/// </summary>
		public SapRfcConfiguration CreateConfiguration() {
			return new SapRfcConfiguration() {
					Name = "RFC_DEST",
					Password = DbInfo.Password,
					SystemID = DbInfo.SystemID,
					SystemNumber = DbInfo.SystemNumber,
					User = DbInfo.User,
					AppServerHost = DbInfo.Server,
					Client = DbInfo.Client,
					DestinationName = DbInfo.DestinationName,
					Language = "EN",
					PoolSize = "100"
			};
		}

		/// <summary>
		/// Copies the name, host, system number, system ID, user, password, client, language and
		/// pool size into RfcConfigParameters.
		/// </summary>
		private RfcConfigParameters GetParameters(SapRfcConfiguration configuration) {
			var parameterInfo = new RfcConfigParameters();
			parameterInfo.Add(RfcConfigParameters.Name, configuration.Name);
			parameterInfo.Add(RfcConfigParameters.AppServerHost, configuration.AppServerHost);
			parameterInfo.Add(RfcConfigParameters.SystemNumber, configuration.SystemNumber);
			parameterInfo.Add(RfcConfigParameters.SystemID, configuration.SystemID);
			parameterInfo.Add(RfcConfigParameters.User, configuration.User);
			parameterInfo.Add(RfcConfigParameters.Password, configuration.Password);
			parameterInfo.Add(RfcConfigParameters.Client, configuration.Client);
			parameterInfo.Add(RfcConfigParameters.Language, configuration.Language);
			parameterInfo.Add(RfcConfigParameters.PoolSize, configuration.PoolSize);
			return parameterInfo;
		}
	}
}
