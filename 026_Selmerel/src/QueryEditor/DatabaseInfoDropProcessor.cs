/*
 * Turns a dropped database connection into a read-from-table command. It generates a shared source
 * named after the server and service, then points the command at that source with placeholder
 * table and schema names.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI;

namespace Selmerel.QueryEditor
{
    public class DatabaseInfoDropProcessor : IDragDropProcessor
    {
        private readonly DatabaseInfo _dbInfo;

        public DatabaseInfoDropProcessor(DatabaseInfo dbInfo)
        {
            _dbInfo = dbInfo;
        }

        public AtlCommand Process()
        {
            // Backslashes in the server become underscores, e.g. server HOST\INST with service SVC
            // gives the name HOST_INST_SVC.
            var items = _dbInfo.Server.Split("\\");
            var name = string.Join("_", items);
            name = $"{name}_{_dbInfo.ServiceName}";

            var newFile = SharedSourceGenerationHelper.Generate(new SourceInformation
            {
                Name = name,
                DbInfo = _dbInfo,
                SourceType = SourceType.SelmerelServer
            });

            // Returns null when generation produced no file, so callers must allow for a missing
            // command.
            if (string.IsNullOrEmpty(newFile))
            {
                return null;
            }
            var dbSourceIdentifier = new AeIdentifier(newFile);
            var tableNameIdentifier = new AeIdentifier("<TableName>");
            var schemaIdentifier = new AeIdentifier("<Schema>");
            return new AtlReadFromTable(dbSourceIdentifier, new AtlTableInfo(tableNameIdentifier, schemaIdentifier));
        }
    }
}
