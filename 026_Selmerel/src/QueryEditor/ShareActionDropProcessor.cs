/*
 * Turns a dropped shared action node into a read-from-source command that names the action by its
 * relative file path, without generating any file.
 */
using Selmerel.Dataprep;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.QueryEditor
{
    public class ShareActionDropProcessor : IDragDropProcessor
    {
        private readonly SharedActionNode _sharedAction;

        public ShareActionDropProcessor(SharedActionNode databaseTable)
        {
            _sharedAction = databaseTable;
        }
        public AtlCommand? Process()
        {
            return new AtlReadFromSource(new AeIdentifier(_sharedAction.RelativeFilePath));
        }
    }
}
