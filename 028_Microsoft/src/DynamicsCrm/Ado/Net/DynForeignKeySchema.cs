/*
 * Fills the foreign-key schema table for one entity. It asks the Dynamics organization service for
 * that entity's relationship metadata and writes one row per many-to-one relationship. The
 * entity's logical name comes from the fourth restriction value, so restrictions needs at least
 * four entries.
 */
using Selmerel.Oql.Ado;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Query;
using System.Data;
using Microsoft.PowerPlatform.Dataverse.Client;

namespace DynamicsCrm.Ado.Net
{
    public class DynForeignKeySchema : BaseForeignKeySchema
    {
        protected override void FillDataTable(BaseConnection connection, string[] restrictions, DataTable dataTable)
        {
            var crmOrganizationService = ((DynConnection)connection).CrmOrganizationService;

            var retrieveEntityRequest = new RetrieveEntityRequest()
            {
                RetrieveAsIfPublished = false,
                LogicalName = restrictions[3],
                EntityFilters = (EntityFilters.Relationships)
            };

            var retrieveEntityResponse = (RetrieveEntityResponse)crmOrganizationService.Execute(retrieveEntityRequest);

            foreach (var oneToManyRelationship in retrieveEntityResponse.EntityMetadata.ManyToOneRelationships)
            {
                var dataRow = dataTable.NewRow();

                // The relationship's schema name fills both schema columns and FK_NAME. The
                // referencing side becomes the foreign-key table and the referenced side the
                // primary-key table.
                dataRow["FK_TABLE_SCHEMA"] = oneToManyRelationship.SchemaName;
                dataRow["FK_TABLE_NAME"] = oneToManyRelationship.ReferencingEntity;
                dataRow["PK_TABLE_NAME"] = oneToManyRelationship.ReferencedEntity;
                dataRow["PK_TABLE_SCHEMA"] = oneToManyRelationship.SchemaName;
                dataRow["PK_COLUMN_NAME"] = oneToManyRelationship.ReferencedAttribute;
                dataRow["FK_COLUMN_NAME"] = oneToManyRelationship.ReferencingAttribute;
                dataRow["FK_NAME"] = oneToManyRelationship.SchemaName;

                dataTable.Rows.Add(dataRow);
            }
        }
    }
}
