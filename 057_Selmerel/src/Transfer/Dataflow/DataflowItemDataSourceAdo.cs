/*
 * Defines a source step that reads a database schema collection through the connection described
 * by DbInfo. GetCollections and GetRestrictionNames read schema metadata for choosing a collection
 * and its restrictions. GetDataTable fetches CollectionName with the Parameters values as
 * restrictions; BuildLayout turns its columns into fields, and AdoReader reads its rows at run
 * time. Provider errors are rethrown as TransferException carrying the step name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Convert = System.Convert;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("ADO")]
	public class DataflowItemDataSourceAdo : DataflowItemDataSource, IContainsReferenceToAction, IHasDbInfo, IAppliesSharedConnectionInfo, IHasVirtualModelEntityType
	{
		/// <summary>
		/// Restriction values in order; BuildRestrictionsFromParameters passes them by position, so
		/// their order matters.
		/// </summary>
		public AdoCollectionParemeterList Parameters { get; } = new AdoCollectionParemeterList();

		[ParameterContainer(121)]
		public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();

		public DataflowItemDataSourceAdo()
		{
			Layout = new RecordLayout();
		}

		/// <summary>
		/// Name of the collection to extract from the database.
		/// </summary>
		public string CollectionName { get; set; }

		public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.ADO;

		public override bool IsActionRoleAllowed(FlowActionRole role) =>
			role != FlowActionRole.Transformation;
		

		public string[] GetCollections()
		{
			try
			{
				var table = DbInfo.GetProvider().GetSchema(DbInfo);
				// Takes column 0 of each schema row as the collection name; the string cast throws
				// if a cell is not a string, for example DBNull.
				return table.Rows.Cast<DataRow>().Select(row => (string)row[0]).ToArray();
			}
			catch (DbProviderException ex)
			{
				throw new TransferException(ex.Message, ex, Name);
			}
		}

		/// <summary>
		/// Filters on the given collection; column 0 is the collection
		/// name, column 1 the restriction name, compared case-insensitively.
		/// </summary>
		public string[] GetRestrictionNames(string collection)
		{
			try
			{
				var names = new List<string>();
				// Unlike GetCollections, this method wraps any exception, not only provider
				// exceptions.
				var schema = DbInfo.GetProvider().GetSchema(DbInfo, "restrictions");
				foreach (DataRow row in schema.Rows)
				{
					var collectionName = Convert.ToString(row[0]);
					if (string.Equals(collection, collectionName, JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
					{
						names.Add((string)row[1]);
					}
				}

				return names.ToArray();
			}
			catch (Exception ex)
			{
				throw new TransferException(ex.Message, ex, Name);
			}
		}

		private DbConnection GetConnection()
		{
			try
			{
				return (DbConnection)DbInfo.CreateAndOpenConnection();
			}
			catch (Exception ex)
			{
				throw new TransferException(ex.Message, ex, Name);
			}
		}

		/// <summary>
		/// Copies the values in list order into an array the same length as Parameters. An empty
		/// list gives an empty array, and null values are passed on unchanged.
		/// </summary>
		private string[] BuildRestrictionsFromParameters()
		{
			var restrictions = new string[Parameters.Count];
			for (int x = 0; x < Parameters.Count; x++)
			{
				restrictions[x] = Parameters[x].Value;
			}

			return restrictions;
		}

		public void BuildLayout()
		{
			// The fields are cleared first, so without a collection name the layout ends up empty.
			Layout.Fields.Clear();
			
			if (string.IsNullOrEmpty(CollectionName))
				return;

			var table = GetDataTable();

			foreach (DataColumn column in table.Columns)
			{
				// Fields follow the DataTable column order; AdoReader matches row cells with
				// OutboundMeta elements by that same position.
				var field = new RecordField
				{
					Name = column.ColumnName.MakeValidName(),
					DataType = column.DataType.GetDataTypeForNetType()
				};

				Layout.Fields.Add(field);
			}
		}

		internal DataTable GetDataTable()
		{
			// Checked before any provider call, so a missing name fails without contacting the
			// database.
			if (string.IsNullOrEmpty(CollectionName))
			{
				throw new TransferException(Localizable.Messages.ADOCollectionNameMustBeProvided.Text, Name);
			}

			try
			{
				return DbInfo.GetProvider().GetSchema(DbInfo, CollectionName, BuildRestrictionsFromParameters());
			}
			catch (DbProviderException ex)
			{
				throw new TransferException(ex.Message, ex, Name);
			}
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new AdoReader(this, context);
		}

		public bool SharingConnection { get; set; }
		public string SharedConnectionName { get; set; }
		public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;
	}

	public class AdoCollectionParameter : NamedBase
	{
		public string Value { get; set; }

		public AdoCollectionParameter()
		{
		}
	}

	public class AdoCollectionParemeterList : NamedObjectList<AdoCollectionParameter>
	{
		public AdoCollectionParemeterList()
		{
		}
	}
}
