/*
 * Holds a dataset source parsed from ATL (connection, table, file, dataset, shared action, query
 * text and source type) and converts it into a core CatalogDataSource. It also defines a command
 * for invalid input that carries intellisense tokens, does nothing when visited or verified, and
 * reports that it uses no existing dataset.
 */
using System.Collections.Generic;
using Selmerel.RulesEngine;
using Selmerel.Core;

namespace Selmerel.Parsers.Atl
{
    public class AtlDataSource
    {
        public AeIdentifier Connection { get; set; }
        public AtlTableInfo TableInfo { get; set; }
        public AtlFileInfo FileInfo { get; set; }
        public AeIdentifier Dataset { get; set; }
        public AeIdentifier SharedAction { get; set; }
        public string QueryString { get; set; }
        public CatalogSourceType SourceType { get; set; } 

        public Selmerel.Core.CatalogDataSource CreateCatalogDataSource()
        {
            // Each absent part becomes null: a table with no schema keeps a null schema, and the
            // file becomes the string form of its path's computed value. TableInfo.Name must be
            // set whenever TableInfo is.
            return new Selmerel.Core.CatalogDataSource
            {
                Connection = Connection?.Token,
                TableInfo = TableInfo == null ? null : new Selmerel.Core.TableInfo(TableInfo.Name.Token, TableInfo.Schema?.Token),
                File = FileInfo?.FilePath?.ComputedValue?.ToString(),
                Dataset = Dataset?.Token,
                SharedAction = SharedAction?.Token,
                SourceType = SourceType,
                QueryText = QueryString
            };
        }
    }

    public class AtlInvalidCommand : AtlCommand
    {
        public IEnumerable<Selmerel.Parser.IAtlIntellisenseTokenWithDescription> IntellisenseTokens { get; }

        public AtlInvalidCommand(IEnumerable<Selmerel.Parser.IAtlIntellisenseTokenWithDescription> intellisenseTokens)
        {
            IntellisenseTokens = intellisenseTokens;
        }


        public override bool UsesAnExistingDataset => false;

        public override void Accept(AtlVisitor visitor) { }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand) { }
    }
}
