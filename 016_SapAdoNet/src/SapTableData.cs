using SAP.Middleware.Connector;
using Selmerel.Core;

namespace Sap.Ado.Net
{
    /// <summary>
    /// Reads the layout of a table from the SAP data dictionary through the destination's
    /// repository.
    /// </summary>
    internal static class SapTableData
    {
        /// <summary>
        /// Returns null when the dictionary holds no table of that name.
        /// </summary>
        public static Table GetSchema(SapDestination destination, string tableName)
        {
            RfcStructureMetadata structure;
            try
            {
                structure = destination.Destination.Repository.GetStructureMetadata(tableName);
            }
            catch (RfcAbapException)
            {
                return null;
            }

            return SapBapiMetadata.GetStructureMetadata(structure, structure.Name);
        }
    }
}
