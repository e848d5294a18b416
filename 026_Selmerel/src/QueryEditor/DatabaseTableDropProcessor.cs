/*
 * Turns a dropped database table into a read-from-source command by generating a shared source for
 * it. The source is marked as a lookup when IsLookup is set before Process is called.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI;
using Common = Selmerel.Core.Common;

namespace Selmerel.QueryEditor
{
    public class DatabaseTableDropProcessor : IDragDropProcessor
    {
        private readonly DatabaseTableInfoList _databaseTable;
        public bool IsLookup { get; set; }

        public DatabaseTableDropProcessor(DatabaseTableInfoList databaseTable)
        {
            _databaseTable = databaseTable;
        }
        public AtlCommand? Process()
        {
            // Only a selection of exactly one table is accepted; any other count returns null.
            if (!IsValidTableNode()) return null;

            // The name is the table's action name, made valid, plus the data provider; a null
            // action name is replaced by an empty string first.
            var name = Common.MakeValidName(_databaseTable[0].ActionName ?? "") + "_" + _databaseTable.DbInfo.DataProvider;
            var sourceInformation = new SourceInformation
            {
                Name = name,
                SourceType = SourceType.Database,
                DbInfo = _databaseTable.DbInfo,
                TableInfo = _databaseTable[0]
            };

            if (IsLookup)
            {
                sourceInformation.SourceType = SourceType.Lookup;
            }
            var newFile = SharedSourceGenerationHelper.Generate(sourceInformation);

            // Returns null when generation produced no file.
            if (string.IsNullOrEmpty(newFile))
            {
                return null;
            }
            var dbSourceIdentifier = new AeIdentifier(newFile);
            return new AtlReadFromSource(dbSourceIdentifier);
        }

        public bool IsValidTableNode()
        {
            return _databaseTable.Count == 1;
        }
    }
}
