using Selmerel.Core;
using DatabaseTableInfo = Selmerel.Core.DatabaseTableInfo;
using DatabaseColumnInfo = Selmerel.Core.DatabaseColumnInfo;
using Selmerel.Transfer.DataModel;
using System;
using System.Data;
using DataModelInfo = Selmerel.Transfer.DataModel.DataModelInfo;

namespace Selmerel.Transfer.AdmServer
{
	internal class AdmServerMetadataProvider
	{
		private DataModelInfo _DataModelInfo;
		private readonly IServerComponentHost _Host;
		private readonly AdmDataModelCache _DataModels;

		public AdmServerMetadataProvider(IServerComponentHost host, AdmDataModelCache dataModels)
		{
			_Host = host;
			_DataModels = dataModels;
		}

		private IDataModel GetDataModel(AdmServerConnectionInfo info)
		{
			return _DataModels[info.Database].ModelDocument;
		}

		public System.Data.DataTable GetColumns(AdmServerConnectionInfo info, string dataModelName, string objectName)
		{
			if (objectName == null)
			{
				throw new ArgumentNullException(nameof(objectName), "Table name not specified.");
			}
			var datamodel = GetDataModel(info);

			var table = datamodel.BuildTable(objectName);
			DataTable dt = XmlConverter.ConvertStringToDataTable(SerializeTable(table));

			return dt;
		}

		public static System.Data.DataTable GetDataTypes()
		{
			var types = new System.Data.DataTable { TableName = "DataTypes" };
			types.Columns.Add("TYPE_NAME", typeof(string));
			types.Columns.Add("DATA_TYPE", typeof(int));
			types.Columns.Add("COLUMN_SIZE", typeof(int));
			types.Columns.Add("LITERAL_PREFIX", typeof(string));
			types.Columns.Add("LITERAL_SUFFIX", typeof(string));

			foreach (var member in Enum.GetNames(typeof(DataTypes)))
			{
				if (member != nameof(DataTypes.MultiValueVirtualObject) && member != nameof(DataTypes.VirtualObject))
				{
					types.Rows.Add(member, (int)Enum.Parse(typeof(DataTypes), member), 0, null, null);
				}
			}
			return types;
		}

		public DataTable GetForeignKeys(AdmServerConnectionInfo info, string dataModelName, string parentObject)
		{
			var datamodel = GetDataModel(info);

			var table = new DataTable("ForeignKeys");
			table.Columns.Add("PK_TABLE_NAME");
			table.Columns.Add("PK_COLUMN_NAME");
			table.Columns.Add("FK_TABLE_NAME");
			table.Columns.Add("FK_COLUMN_NAME");

			foreach (var relation in datamodel.GetRelations())
			{
				if (parentObject.Equals(relation.ChildObject.Name) || parentObject.Equals(relation.ParentObject.Name))
				{
					table.Rows.Add(relation.ParentObject.Name, relation.ParentField.Name, relation.ChildObject.Name, relation.ChildField.Name);
				}
			}

			return table;
		}

		public DataTable GetTables(AdmServerConnectionInfo info, string dataModelName)
		{
			if (info.DataModelInfo is { DeployedInfo: { UpdateDtTm: var stamp } })
			{
				if (info.DataModelInfo.UpdateDtTm < stamp)
				{
					info.DataModelInfo.UpdateDtTm = stamp;
				}
			}

			var api = GetDataModel(info);
			var list = new DataTable("Tables");
			api.WriteTableList(list);

			return list;
		}

		public EntityCacheInfo GetCacheInfo(AdmServerConnectionInfo info, string dataModelName, string objectName)
		{
			var dataModel = new Server.DataModel(dataModelName, _Host);

			var cacheInfo = new EntityCacheInfo
			{
				Status = dataModel.GetCacheStatus(objectName),
				LastCacheDateTime = dataModel.GetLastCachedDate(objectName)
			};

			return cacheInfo;
		}

		public EntityCacheInfoDetailed GetCacheInfoDetailed(AdmServerConnectionInfo info, string dataModelName, string objectName)
		{
			var connStr = Server.DataModel.GetDataModelConnectionString(dataModelName);
			var tableName = Server.DataModel.GetCachetableName(objectName);

			using (var conn = new Adm.Ado.Net.AdmConnection(connStr))
			{
				conn.Open();
				var sql = $"SELECT TOP(1) CacheStatus, LastCacheDtTm, RecordsAffected, LogFile FROM {tableName} ORDER BY LastCacheDtTm DESC";
				var cmd = new Adm.Ado.Net.AdmCommand(sql, conn);

				var reader = cmd.ExecuteReader();
				if (!reader.Read())
				{
					return new EntityCacheInfoDetailed();
				}

				return new EntityCacheInfoDetailed
				{
					Status = Convert.ToString(reader["CacheStatus"]),
					LastCacheDateTime = Convert.ToDateTime(reader["LastCacheDtTm"]),
					RecordsAffected = Convert.ToInt64(reader["RecordsAffected"]),
					LogFile = Convert.ToString(reader["LogFile"])
				};
			}
		}

		public long GetCacheCount(AdmServerConnectionInfo info, string dataModelName, string objectName)
		{
			var connStr = Server.DataModel.GetDataModelConnectionString(dataModelName);
			var tableName = Server.DataModel.GetCachetableName(objectName);

			using (var conn = new Adm.Ado.Net.AdmConnection(connStr))
			{
				conn.Open();
				var sql = $"SELECT COUNT(*) FROM {tableName}";
				var cmd = new Adm.Ado.Net.AdmCommand(sql, conn);
				var result = cmd.ExecuteScalar();

				return Convert.ToInt64(result);
			}
		}

		public EntityCacheInfo[] GetCacheInfos(AdmServerConnectionInfo info, string dataModelName)
		{
			var model = _DataModels[dataModelName];

			if (!model.IsVirtualModel)
			{
				return null;
			}

			var entityCache = new EntityCacheInfo[model.ModelDocument.Actions.Count];
			var vModel = (DataModelDocumentVirtual)model.ModelDocument;

			for (var index = 0; index < model.ModelDocument.Actions.Count; ++index)
			{
				var objectName = model.ModelDocument.Actions[index].Name;
				var cacheInfo = new EntityCacheInfo();
				var cachedata = vModel.GetCacheInfo(objectName);
				cacheInfo.Status = cachedata.CacheStatus.ToString();
				cacheInfo.LastCacheDateTime = cachedata.LastCacheDateTime;
				cacheInfo.RecordsAffected = cachedata.RecordsAffected;
				cacheInfo.LogFile = cachedata.LogFile;
				cacheInfo.DateCreated = cachedata.DateCreated;
				cacheInfo.TableName = cachedata.TableName;
				entityCache[index] = cacheInfo;
			}

			return entityCache;
		}

		public static string SerializeTable(Table dt)
		{
			var stringwriter = new System.IO.StringWriter();
			var xmlwriter = new System.Xml.XmlTextWriter(stringwriter);

			XmlConverter.SerializeDataTable(xmlwriter, dt);

			var ret = stringwriter.ToString();
			xmlwriter.Close();
			stringwriter.Dispose();

			return ret;
		}

	}
}
