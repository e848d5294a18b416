/*
 * Describes a generated CRUD flow and derives the folder names it goes under from the server,
 * database, schema and table.
 */
namespace Selmerel.Core
{
    public class CrudGeneratedFlowInfo
    {
        public TableInfo TableInfo { get; set; }
        public string ServerName { get; set; }

        public object Document { get; set; }

        public string TopFolder => GetTopFolder();
        /// <summary>
        /// With no TableInfo, this is just "_".
        /// </summary>
        public string InnerFolder => "_" + TableInfo?.Name;

        private string GetTopFolder()
        {
            // Each non-blank part is prefixed with an underscore. For example, server "srv",
            // database "db" and no schema give "_srv_db"; if all parts are blank, the result is an
            // empty string.
            var topFolder = string.Empty;
            if (!string.IsNullOrWhiteSpace(ServerName))
            {
                topFolder += "_" + ServerName;
            }


            if (!string.IsNullOrWhiteSpace(TableInfo?.Database))
            {
                topFolder += "_" + TableInfo?.Database;
            }

            if (!string.IsNullOrWhiteSpace(TableInfo?.Schema))
            {
                topFolder += "_" + TableInfo.Schema;
            }

            return topFolder;
        }
    }
}
