/*
 * Reads Dynamics entity metadata through the organization service, turns it into provider schema
 * objects, and also changes entities on the server. FillDataTable lists every entity as one row of
 * the Tables schema table. LoadMetadata pulls attributes and relationships for all entities and
 * builds one Table per entity via GetTable, BuildColumn and GetForeignKeys, pairing the result
 * with the server's metadata timestamp in a DynMetadata. Column types are resolved through
 * DynDataTypeSchema.DataTypes. In the other direction, AddMissingAttributes creates server
 * attributes for columns the entity lacks and DeleteEntity removes an entity; each publishes
 * metadata after its requests.
 */
using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Messages;
using System.Collections;
using Selmerel.Oql.Ado;
using static Selmerel.Localization.Localizable;
using System.Collections.Generic;
using Microsoft.PowerPlatform.Dataverse.Client;

namespace DynamicsCrm.Ado.Net
{
	internal sealed class DynTablesSchema : BaseTablesSchema
	{
		private const string STR_DISPLAY_NAME = "DISPLAY_NAME";
		private const string STR_DESCRIPTION = "DESCRIPTION";
		/// <summary>
		/// Language code given to every label that SetAttributeValues builds.
		/// </summary>
		private const int INT_LanguageId = 1033;

		protected override void FillDataTable(BaseConnection connection, string[] restrictionValues, DataTable dataTable)
		{
			var crmOrganizationService = ((DynConnection)connection).CrmOrganizationService;

			var retrieveAllEntitiesRequest = new RetrieveAllEntitiesRequest()
			{
				RetrieveAsIfPublished = false,
				EntityFilters = EntityFilters.Entity
			};

			var retrieveAllEntitiesResponse =
				(RetrieveAllEntitiesResponse)crmOrganizationService.Execute(retrieveAllEntitiesRequest);


			// Values go in BuildDataTable's column order: schema name, logical name, then the
			// user-localized display name and description. Each label is empty when it or its
			// user-localized form is missing.
			foreach (var entityMetadata in retrieveAllEntitiesResponse.EntityMetadata)
			{
				var displayText = (entityMetadata.DisplayName != null && entityMetadata.DisplayName.UserLocalizedLabel != null) ? entityMetadata.DisplayName.UserLocalizedLabel.Label : string.Empty;
				var descriptionText = (entityMetadata.Description != null && entityMetadata.Description.UserLocalizedLabel != null) ? entityMetadata.Description.UserLocalizedLabel.Label : string.Empty;
				dataTable.Rows.Add(entityMetadata.SchemaName, entityMetadata.LogicalName, displayText, descriptionText);
			}
		}

		/// <summary>
		/// The column order here must match the value order in FillDataTable's Rows.Add call.
		/// </summary>
		protected override DataTable BuildDataTable()
		{
			var result = new DataTable("Tables");
			result.Columns.Add("SCHEMA", typeof(string));
			result.Columns.Add("TABLE_NAME", typeof(string));
			result.Columns.Add(STR_DISPLAY_NAME, typeof(string));
			result.Columns.Add(STR_DESCRIPTION, typeof(string));
			return result;
		}

		internal string GetMetadataTimestamp(ServiceClient service)
		{
			try
			{
				var request = new RetrieveTimestampRequest();
				var response = (RetrieveTimestampResponse)service.Execute(request);

				return response.Timestamp;
			}
			catch (System.Exception ex)
			{
				// Any failure, including a failed cast of the response, is rethrown as a
				// DynException that carries the original message and exception.
				throw new DynException(string.Format(Messages.CouldNotRetrieveMetadataFromDynamicsCRM_P0.Text, ex.Message), ex);
			}
		}

		internal DynMetadata LoadMetadata(ServiceClient service)
		{
			try
			{
				var tables = new TableList();
				var request = new RetrieveAllEntitiesRequest { RetrieveAsIfPublished = false };

				// Retrieve entity metadata.
				request.EntityFilters = EntityFilters.Attributes | EntityFilters.Relationships;
				var response = (RetrieveAllEntitiesResponse)service.Execute(request);
				foreach (var entity in response.EntityMetadata)
					tables.Add(GetTable(entity));

				return new DynMetadata { Tables = tables, TimeStamp = GetMetadataTimestamp(service) };
			}
			catch (System.Exception ex)
			{
				throw new DynException(string.Format(Messages.ErrorWhenRetrievingMetadataFromServer_P0.Text, ex.Message), ex);
			}
		}

		private Table GetTable(EntityMetadata entity)
		{
			var table = new Table {Name = entity.LogicalName, IsIntersect = entity.IsIntersect.GetValueOrDefault()};
			// An entity counts as updateable if it is importable, or if it is an intersect entity
			// whatever its importable flag says.
			table.IsUpdateable = entity.IsImportable.Value || table.IsIntersect;

			foreach (var attribute in entity.Attributes)
			{
				// Only attributes explicitly marked readable become columns. EntityName attributes
				// are dropped even though DynDataTypeSchema has a row for that type.
				if (!attribute.IsValidForRead.HasValue)
					continue;
				if (!attribute.IsValidForRead.Value)
					continue;
				if (attribute.AttributeType.Equals(AttributeTypeCode.EntityName))
					continue;

				var column = BuildColumn(attribute, entity.PrimaryIdAttribute, entity.IsIntersect.GetValueOrDefault());
				table.Columns.Add(column);
			}

			GetForeignKeys(table, entity);
			return table;
		}

		public static EntityMetadata GetEntity(Table table, out StringAttributeMetadata primaryKey)
		{
			primaryKey = null;
			return null;
		}

		private static AttributeMetadata CreateAttribute(EntityMetadata entity, List<AttributeMetadata> attributes, TableColumn column)
		{
			AttributeMetadata attribute = null;
			// A foreign-key column with a known referenced table becomes a lookup attribute; every
			// other column goes through the type switch.
			if (column.IsForeignKey && !string.IsNullOrEmpty(column.ReferencedTable))
				attribute = CreateLookupAttribute(column);
			else
				attribute = CreateAttribute(column);

			return attribute;
		}

		private static AttributeMetadata CreateLookupAttribute(TableColumn column)
		{
			var lookupAttribute = new LookupAttributeMetadata();
			SetAttributeValues(column, lookupAttribute);
			return lookupAttribute;
		}

		private static AttributeMetadata CreateAttribute(TableColumn column)
		{
			AttributeMetadata attribute;
			// Only the Integer, Boolean, Date, String and Decimal data types map to attributes.
			// Any other type throws, which in AddMissingAttributes aborts the remaining creates.
			switch (column.DataType)
			{
				case DataType.Integer:
					attribute = new IntegerAttributeMetadata();
					break;
				case DataType.Boolean:
					attribute = new BooleanAttributeMetadata();
					break;
				case DataType.Date:
					attribute = new DateTimeAttributeMetadata() { Format = DateTimeFormat.DateAndTime };
					break;
				case DataType.String:
					attribute = new StringAttributeMetadata { MaxLength = (int)column.Length };
					break;
				case DataType.Decimal:
					attribute = CreateReal(column);
					break;
				default:
					throw new DynException(string.Format(Messages.UnsupportedDataTypeP0.Text, column.DataType));
			}

			SetAttributeValues(column, attribute);
			return attribute;
		}

		private static void SetAttributeValues(TableColumn column, AttributeMetadata attribute)
		{
			attribute.SchemaName = column.Name;
			// Columns that allow null become optional and all others become application-required,
			// which mirrors how BuildColumn derives AllowsNull.
			attribute.RequiredLevel = new AttributeRequiredLevelManagedProperty(
				column.AllowsNull ? AttributeRequiredLevel.None : AttributeRequiredLevel.ApplicationRequired);
			attribute.DisplayName = CreateSingleLabel(column.Name, INT_LanguageId);
			attribute.Description = CreateSingleLabel(column.Description, INT_LanguageId);
		}

		private static AttributeMetadata CreateReal(TableColumn column)
		{
			// The core type picks the attribute kind. Decimal and Money get their own metadata
			// types, and any other core type, such as Real, falls back to a double. All three take
			// DecimalLength as their precision.
			if (column.CoreDbType == CoreDbType.Decimal)
			{
				return new DecimalAttributeMetadata() { Precision = column.DecimalLength };
			}

			if (column.CoreDbType == CoreDbType.Money)
			{
				return new MoneyAttributeMetadata() { Precision = column.DecimalLength };
			}

			return new DoubleAttributeMetadata() { Precision = column.DecimalLength };
		}

		public static Label CreateSingleLabel(string label, int langCode)
		{
			var localizedLabel = new LocalizedLabel() {LanguageCode = (langCode), Label = (label)};
			var crmLabel = new Label();
			crmLabel.LocalizedLabels.Add(localizedLabel);
			return crmLabel;
		}

		private TableColumn BuildColumn(AttributeMetadata attribute, string keyFieldName, bool isIntersect)
		{
			var dataType = string.Empty;

			// Use case insensitive comparison to avoid issues with attribute types that have different casing
			var dbDataType = DynDataTypeSchema.DataTypes.FirstOrDefault(x => string.Equals(x.Name, attribute.AttributeType.Value.ToString(), StringComparison.OrdinalIgnoreCase));
			if (dbDataType != null)
				dataType = dbDataType.Name;

			var column = new TableColumn {Name = attribute.LogicalName, DbDataTypeName = dataType};

			column.DataType = DynDataTypeSchema.DataTypes[column.DbDataTypeName].DataType;

			IDbProviderDataType dbDataTypeName = null;
			if (!string.IsNullOrEmpty(column.DbDataTypeName))
			{
				dbDataTypeName = DynDataTypeSchema.DataTypes[column.DbDataTypeName];
			}

			column.CoreDbType = dbDataTypeName.CoreDbType;

			column.Type = DynDataTypeSchema.DataTypes[column.DbDataTypeName].SystemType;
			column.IsPrimaryKey = attribute.LogicalName == keyFieldName;
			// Only application-required and system-required attributes make a column non-nullable.
			column.AllowsNull = attribute.RequiredLevel.Value != AttributeRequiredLevel.ApplicationRequired && attribute.RequiredLevel.Value != AttributeRequiredLevel.SystemRequired;

			// Special case to handle intersect entities where the Id column is not updatable but the other columns are.
			if (isIntersect)
			{
				// IsPrimaryId == false holds only for an explicit false. An attribute whose flag
				// is null is therefore treated like the primary id and made read-only, as are
				// BigInt attributes.
				if (attribute.IsPrimaryId == false && !(attribute is BigIntAttributeMetadata))
				{
					column.IsUpdateable = column.IsCreateable = true;
				}
				else
				{
					column.IsUpdateable = column.IsCreateable = false;
				}
			}
			else
			{
				column.IsUpdateable = attribute.IsValidForUpdate.Value;
				column.IsCreateable = attribute.IsValidForCreate.Value;
			}

			column.IsQueryable = attribute.IsValidForRead.Value;

			// Only the first matching metadata kind applies: strings set Length, decimal and money
			// set DecimalLength, and date-times set DateTimeFormat. Other attributes leave these
			// at their defaults.
			var stringAttribute = attribute as StringAttributeMetadata;
			if (stringAttribute != null)
			{
				column.Length = stringAttribute.MaxLength.Value;
			}
			else
			{
				var decimalMetadata = attribute as DecimalAttributeMetadata;
				if (decimalMetadata != null)
				{
					column.DecimalLength = decimalMetadata.Precision.Value;
				}
				else
				{
					var moneyMetadata = attribute as MoneyAttributeMetadata;
					if (moneyMetadata != null)
					{
						column.DecimalLength = moneyMetadata.Precision.Value;
					}
					else
					{
						var dateTimeMetadata = attribute as DateTimeAttributeMetadata;
						if (dateTimeMetadata != null)
						{
							// Any format other than DateOnly maps to DateAndTime.
							column.DateTimeFormat = dateTimeMetadata.Format.Value == DateTimeFormat.DateOnly
								? ValueDateTimeFormat.DateOnly
								: ValueDateTimeFormat.DateAndTime;
						}
					}
				}
			}

			return column;
		}

		private void GetForeignKeys(Table table, EntityMetadata entity)
		{
			foreach (var relationship in entity.ManyToOneRelationships)
			{
				// Relationships in which this entity is the referenced side are skipped, so each
				// foreign key starts from this entity's own lookup attribute.
				if (relationship.ReferencingEntity != entity.LogicalName)
					continue;

				var parent = new TableInfo {Name = relationship.ReferencingEntity};
				var child = new TableInfo {Name = relationship.ReferencedEntity};
				var foreignKey = new ForeignKey(parent, child);
				// The relationship schema name doubles as the key name and parent alias, and the
				// referenced entity name is the child alias. Each key holds exactly one column
				// pair.
				foreignKey.ParentAlias = foreignKey.Name = relationship.SchemaName;
				foreignKey.ChildAlias = relationship.ReferencedEntity;
				foreignKey.Columns.Add(new ForeignKeyColumn
				{
					ForeignColumn = relationship.ReferencingAttribute,
					PrimaryColumn = relationship.ReferencedAttribute
				});

				// The referenced table is written onto the column only if the column exists and
				// has no referenced table yet. When several relationships share one attribute, the
				// first one processed wins.
				if (table.Columns.Contains(relationship.ReferencingAttribute) && string.IsNullOrEmpty(table.Columns[relationship.ReferencingAttribute].ReferencedTable))
				{
					table.Columns[relationship.ReferencingAttribute].ReferencedTable = foreignKey.ReferencedTable.Name;
				}

				table.ForeignKeys.Add(foreignKey);
			}
		}

		internal void DeleteEntity(TableInfo tableInfo, System.Data.IDbConnection connection)
		{
			try
			{
				var service = ((DynConnection)connection).CrmOrganizationService;
				var request = new DeleteEntityRequest
				{
					LogicalName = tableInfo.Name
				};
				// Metadata is published only after the delete succeeds; any failure is rethrown
				// with the entity name.
				service.Execute(request);
				PublishMetadata(connection);
			}
			catch (System.Exception ex)
			{
				throw new DynException(string.Format(Messages.ErrorDeletingEntityP0_P1.Text, tableInfo.Name, ex.Message), ex);
			}
		}

		internal void CreateEntity(Table table, System.Data.IDbConnection connection)
		{

		}

		internal void AddMissingAttributes(Table table, DynConnection connection)
		{
			try
			{
				var service = connection.CrmOrganizationService;
				// Missing columns are judged against the table the connection returns for this
				// name.
				var currentTable = connection.GetTable(new TableInfo{ Name = table.Name });

				var attributes = GetMissingAttributes(table, currentTable);
				// One CreateAttributeRequest is sent per missing column, and publishing happens
				// once after all of them. If one request fails, the attributes created before it
				// stay created and nothing is published.
				foreach (var attribute in attributes)
				{
					var request = new CreateAttributeRequest
					{
						Attribute = attribute,
						EntityName = table.Name
					};
					service.Execute(request);
				}

				PublishMetadata(connection);
			}
			catch (System.Exception e)
			{
				throw new DynException(string.Format(Messages.ErrorAddingColumnToEntityP0_P1.Text, table.Name, e.Message), e);
			}
		}

		private void PublishMetadata(IDbConnection connection)
		{
			((DynConnection)connection).PublishMetadata();
		}

		private static IEnumerable<AttributeMetadata> GetMissingAttributes(Table table, Table currentTable)
		{
			// Columns are matched by name only. The sequence is lazy, so each attribute is built
			// just before its request is sent, and foreign-key columns still go through the plain
			// type switch.
			foreach (TableColumn column in table.Columns)
			{
				if (!currentTable.Columns.Contains(column.Name))
					yield return CreateAttribute(column);
			}
		}
	}

	public class DynMetadata
	{
		/// <summary>
		/// Server metadata timestamp, which LoadMetadata fills from GetMetadataTimestamp.
		/// </summary>
		public string TimeStamp { get; set; }
		/// <summary>
		/// XmlSerializer skips this flag.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool MetadataChanged { get; set; }

		/// <summary>
		/// Starts as an empty list; LoadMetadata replaces it with the loaded tables.
		/// </summary>
		public TableList Tables = new TableList();
	}
}
