/*
 * Persists VirtualDataModelInfo both as database rows and as XML files, and assigns models to
 * servers through the ServerName column. Load and LoadActiveModels attach this persister's Host to
 * each object they return. Servers claim all unassigned models with GrabAllAvailableModels and
 * release their own with UnassignVirtualDataModels. Both run on a connection and transaction that
 * the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class VirtualDataModelInfoPersister : HostDbPersisterWithParams<VirtualDataModelInfo>
	{
		public VirtualDataModelInfoPersister(ICreatesConnection host) : base(host, true, true, true)
		{
		}

		public VirtualDataModelInfoPersister() : base((DatabaseInfo)null, true, true, true)
		{ 
		}

		public VirtualDataModelInfoPersister(DatabaseInfo dbInfo) : base(dbInfo, true, true, true)
		{
		}

		/// <summary>
		/// An Id of 0 means the model has not been saved yet, so it is inserted. Any other Id
		/// updates the existing row.
		/// </summary>
		public void SaveVirtualDataModelInfo(VirtualDataModelInfo info, IDbConnection connection, IDbTransaction transaction = null)
		{
			if (info.Id == 0)
			{
				InsertWithParameters(info, true, connection, transaction);
			}
			else
			{
				UpdateWithParameters(info, false, connection, transaction);
			}
		}

		public VirtualDataModelInfo Load(string filePath)
		{
			var info = (VirtualDataModelInfo)XmlConverter.XmlFileToClassObject(filePath, typeof(VirtualDataModelInfo));
			info.Host = Host;
			return info;
		}

		public void Save(VirtualDataModelInfo info, string filePath)
		{
			XmlConverter.ClassObjectToXmlFile(info, filePath);
		}

		public Dictionary<long, VirtualDataModelInfo> LoadActiveModels(string hostName = null)
		{
			using (var connect = CreateAndOpenConnection(HostConnectionUsage.WriterTemp))
			{
				// A null, empty or whitespace hostName applies no filter and returns all models.
				// Otherwise only rows whose ServerName equals hostName are returned. The result is
				// keyed by Id.
				var assignServerFilter = string.IsNullOrWhiteSpace(hostName) ? null : SqlBinaryOperator.Create(nameof(VirtualDataModelInfo.ServerName), hostName, SqlBinaryOperatorType.Equal);
				var array = Query(assignServerFilter,connect).ToDictionary(item => item.Id, item => item);
				array.Values.ForEach(item => { item.Host = Host; });
				return array;
			}
		}

		public int GrabAllAvailableModels(string hostName, IDbConnection connection, IDbTransaction transaction)
		{
			// Sets ServerName to hostName on every row whose ServerName IS NULL and returns the
			// number of rows claimed. The ROWLOCK and UPDLOCK hints are added to this update.
			var query = new SqlUpdate(nameof(VirtualDataModelInfo));
			query.AddHints(new[] { "ROWLOCK", "UPDLOCK" });

			query.AddSet(nameof(VirtualDataModelInfo.ServerName), hostName);
			query.Where.AddBinaryExpression(nameof(VirtualDataModelInfo.ServerName), new SqlNull(), SqlBinaryOperatorType.Is);

			var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
			var result = Provider.ExecuteNonQuery(sql, connection, transaction);

			return result;
		}

		public int UnassignVirtualDataModels(string serverName, IDbConnection connection, IDbTransaction transaction)
		{
			var query = new SqlUpdate(nameof(VirtualDataModelInfo));
			query.AddSet(nameof(VirtualDataModelInfo.ServerName), new SqlNull());

			// The subquery picks the Ids of rows assigned to serverName. Its READPAST hint skips
			// rows locked by other transactions instead of waiting for them, so those rows keep
			// their assignment.
			var subQuery = new SqlQuery(nameof(VirtualDataModelInfo));
			subQuery.Select.AddColumn(nameof(VirtualDataModelInfo.Id));
			subQuery.From.AddHints(new[] { "READPAST" });

			subQuery.Where.AddBinaryExpression(nameof(VirtualDataModelInfo.ServerName), serverName,
				SqlBinaryOperatorType.Equal);

			query.Where.AddExpression(new SqlBinaryOperator
			{
				Left = new SqlColumn(nameof(VirtualDataModelInfo.Id)),
				Operator = SqlBinaryOperatorType.In,
				Right = new SqlSubquery { SubQuery = subQuery }
			}, SqlBinaryOperatorType.And);

			var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
			
			try
			{
				return Provider.ExecuteNonQuery(sql, connection, transaction);
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as a CPException with the original message and the
				// original as the inner exception.
				throw new CPException(ex.Message, ex);
			}
		}
	}
}
