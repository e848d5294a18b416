/*
 * Routes schema and table-metadata requests to the provider obtained from the request's DbInfo,
 * converting GetSchema results to AObject and returning the other answers as the provider gives
 * them.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Database
{
    public static class SchemaProvider
    {
        public static AObject GetSchema(DbSchemaRequest request)
        {
            var provider = request.DbInfo.GetProvider();
            // Restrictions are considered only when a schema name is given; with no name, the
            // provider's full schema is returned and any restrictions are ignored.
            if (request.SchemaName != null)
            {
                return request.Restrictions != null ?
                    provider.GetSchema(request.DbInfo, request.SchemaName, request.Restrictions).ToAObject() :
                    provider.GetSchema(request.DbInfo, request.SchemaName).ToAObject();
            }
            else
            {
                return provider.GetSchema(request.DbInfo).ToAObject();
            }
        }

        internal static IEnumerable<TableInfo> GetTableList(DbTableListRequest request)
        {
            var provider = request.DbInfo.GetProvider();
            if (request.TableInfo is null)
            {
                // TableObjectTypes.None falls back to Table | View, so an unset filter lists both
                // tables and views.
                return provider.GetTables(request.DbInfo, request.TableObjectTypes == TableObjectTypes.None ? TableObjectTypes.Table | TableObjectTypes.View : request.TableObjectTypes);
            }
            else
            {
                // When a TableInfo is present, the objects for it are listed instead, with the
                // same default filter.
                return provider.GetTableObjects(request.DbInfo, request.TableInfo, request.TableObjectTypes == TableObjectTypes.None ? TableObjectTypes.Table | TableObjectTypes.View : request.TableObjectTypes);
            }
        }

        internal static Table GetTableSchema(DbTableSchemaRequest request)
        {
            return request.DbInfo.GetProvider().GetTableSchema(request.TableInfo, request.DbInfo);
        }
    }
}
