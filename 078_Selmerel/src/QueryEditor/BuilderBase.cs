/*
 * Supplies default connection settings for a provider type: the last import or export connection
 * that DefaultManager returns, or a new DatabaseInfo carrying only the provider when it returns
 * none.
 */
using Selmerel.BaseControls.Common;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    internal class BuilderBase
    {
        protected DatabaseInfo GetDefaultSourceDbInfo(DataProviderType providerType)
        {
            // * find last connections of similar type
            var dbInfo = DefaultManager.GetLastImportConnection(providerType);
            // With no remembered connection, the caller still gets a non-null object whose
            // provider matches the request.
            if (dbInfo == null)
            {
                dbInfo = new DatabaseInfo
                {
                    DataProvider = providerType
                };
            }

            return dbInfo;
        }

        protected DatabaseInfo GetDefaultDestinationDbInfo(DataProviderType providerType)
        {
            // * find last connections of similar type
            var dbInfo = DefaultManager.GetLastExportConnection(providerType);
            // Same fallback as the source side, but looked up among export connections.
            if (dbInfo == null)
            {
                dbInfo = new DatabaseInfo
                {
                    DataProvider = providerType
                };
            }

            return dbInfo;
        }
    }
}
