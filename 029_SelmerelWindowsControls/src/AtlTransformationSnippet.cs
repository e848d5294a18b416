/*
 * Base class for transformation snippets, adding two helpers for snippets that read from a second
 * source. GetSource builds a read command for the requested kind of source. GetJoinKeys builds the
 * key pair that links two columns. The lookup and union snippets call these helpers from their
 * constructors and wrap the results in their own commands.
 */
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// An abstract class for Atl Transformation shortcuts.
	/// </summary>
	public abstract class AtlTransformationSnippet : AtlCodeSnippetBase
	{
        /// <summary>
        /// Each call builds a new read command. Every branch marks the returned read IsEmbedded,
        /// and the callers shown nest it inside an AtlLookup or AtlUnion.
        /// </summary>
        protected AtlRead GetSource(AtlSourceType sourceType)
        {
            switch (sourceType)
            {
                case AtlSourceType.File:
                    var file = new AtlReadFromFile(new AtlDelimitedFileInfo(
                        new AtlExpression(AddConstant(Localizable.Strings.StringLiteralFilePath)))) { IsEmbedded = true };
                    return file;
                case AtlSourceType.SharedSource:
                    var sharedAction =
                        new AtlReadFromSource(AddIdentifier(Localizable.Strings.SharedSourceName), null) { IsEmbedded = true };
                    return sharedAction;
                case AtlSourceType.Table:
                    var connection = AddIdentifier(Localizable.Strings.SharedConnectionName);
                    var schema = new AtlTableInfo(schema: AddIdentifier(Localizable.Strings.Schema),
                        name: AddIdentifier(Localizable.Strings.TableName));
                    var table = new AtlReadFromTable(connection: connection,
                        table: schema) { IsEmbedded = true };
                    return table;
                case AtlSourceType.Aql:
                    var aql = new AtlReadFromQuery(connection: AddIdentifier(Localizable.Strings.SharedConnectionName),
                        query: new AtlAqlQuery()) { IsEmbedded = true };
                    return aql;
                case AtlSourceType.Sql:
                    var sql = new AtlReadFromQuery(connection: AddIdentifier(Localizable.Strings.SharedConnectionName),
                        query: new AtlSqlQuery()) { IsEmbedded = true };
                    return sql;
                // Dataset, and any value not listed above, falls through to a read from a named
                // dataset.
                default:
                    var dataset = new AtlReadFromDataset(AddIdentifier(Localizable.Strings.DatasetName1)) { IsEmbedded = true };
                    return dataset;
            }
        }

        /// <summary>
        /// Gets the join key for LookUp or Join command.
        /// </summary>
        protected AtlSelectedKeys GetJoinKeys(string columnIdentifier1, string columnIdentifier2)
        {
            // The first identifier becomes the left key column and the second the right. The
            // lookup snippet passes the current dataset key first and the lookup source key
            // second.
            var keyPair = new AtlKey(
                new AtlDatasetColumnKey { Column = AddColumn(columnIdentifier1) },
                new AtlDatasetColumnKey { Column = AddColumn(columnIdentifier2) });

            // The result always holds exactly one key pair.
            return new AtlSelectedKeys(new[] { keyPair });
        }
    }
}
