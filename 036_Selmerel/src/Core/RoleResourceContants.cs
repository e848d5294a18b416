/*
 * Defines scheme-style prefixes ending in "://", column keys for a role resource grid, and the
 * ResourceTypes enum.
 */
using System;

namespace Selmerel.Core
{
    public class RoleResourceContants
    {
        public const string STR_CONNECTION_URL = "Connection://";
        public const string STR_CATALOG_URL = "Catalog://";
        public const string STR_REST_URL = "REST://";
        public const string STR_SERVER_URL = "Url://";
        public const string STR_CMD = "Cmd://";
        /// <summary>
        /// STR_METHOD_URL wraps QUERY_PARAM_METHOD as "?METHOD=", so appending "GET" gives a
        /// "?METHOD=GET" suffix.
        /// </summary>
        public const string STR_METHOD_URL = "?METHOD=";
        public const string QUERY_PARAM_METHOD = "METHOD";
        public const string CommandCategory = "Resources";
        public const string CommandTreeCategory = "ResourceTree";
        public const string STR_PERMISSION = "PERMISSION";
        public const string STR_ALL = "All";
        public const string STR_Microservice_URL = "Microservice://";
        public const string STR_Agent_URL = "Agent://";
        /// <summary>
        /// The scheme-style prefixes Connection, Catalog, REST, Url, Cmd, Microservice and Agent
        /// all end with this text.
        /// </summary>
        public const string PostfixUrl = "://";

        public const string STR_ROLE_RESOURCE_GRID_COL1 = "URL";
        public const string STR_ROLE_RESOURCE_GRID_COL1H = "URLComplete";
        public const string STR_ROLE_RESOURCE_GRID_COL2 = "Description";
        public const string STR_ROLE_RESOURCE_GRID_COL3 = "Method";
        public const string STR_ROLE_RESOURCE_GRID_COL4 = "Permission";

        /// <summary>
        /// Members start at 1, so default(ResourceTypes), which is 0, names no member. SSO alone
        /// has no EnumDescription, and All reuses STR_ALL for its text.
        /// </summary>
        public enum ResourceTypes
        {
            [EnumDescription(STR_ALL)]
            All = 1,
            [EnumDescription("Selmerel")]
            Uri = 2,
            [EnumDescription("Commands")]
            Commands = 3,
            [EnumDescription("Deployed APIs")]
            DeployedResource = 4,
            [EnumDescription("Catalog Artifacts")]
            CatalogArtifacts = 5,
            SSO = 6,
        }
    }
}
