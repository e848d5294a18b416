/*
 * Lists the OData connection's tables as rows of schema, name and description, first collecting
 * them into a fresh ODataMetadata keyed by full name.
 */
using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql.Ado;

namespace Selmerel.OData.Ado
{
    internal sealed class ODataTablesSchema : BaseTablesSchema
    {
        private const string STR_DESCRIPTION = "DESCRIPTION";
        protected override void FillDataTable(BaseConnection connection, string [] restrictionValues, DataTable dataTable)
        {
            var metadata = LoadMetadata((ODataConnection) connection);
            foreach(var table in metadata.Tables.Values)
            {
                // The value order must match the SCHEMA, TABLE_NAME and DESCRIPTION columns built
                // below; a missing descriptor leaves the description null.
                dataTable.Rows.Add(new object[] { table.Schema, table.Name, table.Descriptor?.Description});
            }     
        }

        protected override DataTable BuildDataTable()
        {
            return new DataTable("Tables") {Columns = {{"SCHEMA", typeof(string)}, {"TABLE_NAME", typeof(string)}, {STR_DESCRIPTION, typeof(string)}}};
        }

        internal ODataMetadata LoadMetadata(ODataConnection connection)
        {
            try
            {
                // Two tables with the same FullName make ToDictionary throw, and that error is
                // wrapped the same way as any error from GetAllTables.
                var tables = connection.GetAllTables();
                return new ODataMetadata
                {
                    Tables = tables.ToDictionary(item => item.FullName, item => item)
                };
            }
            catch (Exception err)
            {
                throw new ODataProviderException(string.Format(Messages.ErrorWhenRetrievingMetadataFromServer_P0.Text, err.Message), err);
            }
        }
    }
}
