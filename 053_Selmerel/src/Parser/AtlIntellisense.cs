/*
 * Supplies code-completion candidates and quick-info descriptors for ATL tokens. Each completion
 * provider reads the shared Context and returns an empty sequence when Context is null. Otherwise
 * it maps context data (shared sources, connections, lookups, datasets, parameters or column
 * metadata) to CompletionOperationItem objects. Each item has display text, an image, a
 * description and insertion text. For shared items and datasets, the insertion text wraps the name
 * in square brackets. The source-column provider first decides whose metadata to read: the
 * Context's own Meta, or metadata that Context returns for an embedded read source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

namespace Selmerel.Parser
{
    public class AtlIntellisenseRowDelimiter : AtlIntellisenseDelimiter
    {
        public AtlIntellisenseRowDelimiter() : base(AtlTokenDescription.RowDelimiter)
        {
        }

        /// <summary>
        /// Offers the CR-LF, CR and LF line endings, plus Delimiters.NoDelimiter, as choices for a
        /// row delimiter.
        /// </summary>
        protected override IEnumerable<string> GetDelimiters()
        {
            return new List<string>
            {
                Delimiters.CrlfDelimiter,
                Delimiters.CrDelimiter,
                Delimiters.LfDelimiter,
                Delimiters.NoDelimiter
            };
        }
    }

    public class AtlIntellisenseSharedAction : AtlIntellisenseIdentifierWithContext
    {
        public AtlIntellisenseSharedAction() : base(AtlTokenDescription.SharedActionName)
        {
        }

        public override IEnumerable<CompletionOperationItem> Items
        {
            get
            {
                if (Context is null)
                    return Enumerable.Empty<CompletionOperationItem>();

                // One completion item per shared source path in the Context.
                return Context.SharedSources.Select(CreateCompletionOperationItemForSharedActions);
            }
        }

        /// <summary>
        /// A null path gives empty display text. String concatenation treats null as empty, so the
        /// description becomes "Project Source()" and the insertion text "[]". A path Actions/Load
        /// inserts "[Actions/Load]".
        /// </summary>
        private static CompletionOperationItem CreateCompletionOperationItemForSharedActions(
            string sharedActionFormattedRelativePath)
            => new CompletionOperationItem(
                sharedActionFormattedRelativePath ?? "",
                ImageType.Action,
                "Project Source(" + sharedActionFormattedRelativePath + ")",
                "[" + sharedActionFormattedRelativePath + "]",
                "");
    }

    public class AtlIntellisenseSharedConnection : AtlIntellisenseIdentifierWithContext
    {
        public AtlIntellisenseSharedConnection() : base(AtlTokenDescription.SharedConnectionName)
        {
        }

        public override IEnumerable<CompletionOperationItem> Items
        {
            get
            {
                if (Context is null)
                    return Enumerable.Empty<CompletionOperationItem>();

                return Context?.GetSharedConnectionsExceptCloudConnections()
                    .Select(item => new CompletionOperationItem(item.RelativeFilePath ?? "",
                        ImageType.Connection, 
                        "Shared Connection",
                        "[" + item.RelativeFilePath + "]",
                        ""));
            }
        }
    }

    public class AtlIntellisenseSharedLookUp : AtlIntellisenseIdentifierWithContext
    {
        public AtlIntellisenseSharedLookUp() : base(AtlTokenDescription.SharedLookUpName)
        {
        }

        public override IEnumerable<CompletionOperationItem> Items
        {
            get
            {
                if (Context is null)
                    return Enumerable.Empty<CompletionOperationItem>();

                return Context?.GetLookupSources()
                    .Select(item => new CompletionOperationItem(item.RelativeFilePath ?? "",
                        ImageType.LookUp, 
                        "Shared LookUp",
                        "[" + item.RelativeFilePath + "]",
                        ""));
            }
        }
    }

    public class AtlIntellisenseSourceColumn : AtlIntellisenseIdentifierWithContext
    {
        private readonly AtlRead _source;

        /// <summary>
        /// With no read source, columns come from the Context's own Meta. Passing an AtlRead makes
        /// Items list the columns of that embedded source instead.
        /// </summary>
        public AtlIntellisenseSourceColumn(AtlRead readSource = null) : base(AtlTokenDescription.SourceColumnName)
        {
            _source = readSource;
        }

        public override IEnumerable<CompletionOperationItem> Items
        {
            get
            {
                if (Context is null)
                    return Enumerable.Empty<CompletionOperationItem>();
                
                var meta = Context?.Meta;

                // An embedded source replaces Context.Meta entirely, even when its own lookup
                // returns null.
                if (_source is not null)
                    meta = GetMetaForEmbeddedDataSource();
                
                // Only elements implementing IMetaElement become items. When no metadata was
                // found, the null-conditional makes the property return null rather than an empty
                // sequence.
                return meta?.Elements.OfType<IMetaElement>()
                    .Select(element => element.GetCompletionOperationItemForElement());
            }
        }

        private IMetaObject GetMetaForEmbeddedDataSource()
        {
            // Picks the metadata route by the runtime type of the read source, and each branch
            // asks Context for metadata. A source type not listed raises a localized LangException
            // naming it.
            switch (_source)
            {
                case AtlReadFromSource atlLookup:
                    // Shared sources and datasets are looked up by their name token. Tables, files
                    // and queries are looked up by an AtlDataSource built in the local functions
                    // below.
                    return Context?.GetMeta(atlLookup.SharedAction.Token);
                case AtlReadFromTable atlTable:
                    return GetMetaForTable(atlTable);
                case AtlReadFromFile atlFile:
                    return GetMetaForFile(atlFile);
                case AtlReadFromQuery atlReadFromQuery:
                    return GetReadFromQueryMeta(atlReadFromQuery);
                case AtlReadFromDataset atlReadFromDatset:
                    return Context?.GetDatasetMeta(atlReadFromDatset.Dataset.Token);
                default:
                    throw new LangException(
                        string.Format(Localizable.Messages.UnsupportedSourceTypeP0.Text, _source));
            }

            IMetaObject GetReadFromQueryMeta(AtlReadFromQuery rfq)
            {
                // SQL and AQL queries are handled alike except for the CatalogSourceType they set.
                // Any other query type throws.
                switch (rfq.Query)
                {
                    case AtlSqlQuery sqlQuery:
                        return GetMetaForSqlQuery(rfq, sqlQuery);
                    case AtlAqlQuery aqlQuery:
                        return GetMetaForAqlQuery(rfq, aqlQuery);
                    default:
                        throw new LangException(
                            string.Format(Localizable.Messages.UnsupportedSourceTypeP0.Text, rfq.Query));
                }
            }

            IMetaObject GetMetaForFile(AtlReadFromFile rff)
            {
                // A file source needs a computed path. The check runs before any lookup, so a
                // missing path fails with a LangException instead of producing an empty column
                // list.
                if (rff.FileInfo.FilePath.ComputedValue is null)
                    throw new LangException(Localizable.Messages.AccessFilePathMustBeProvided.Text);

                var fileSrc = new AtlDataSource
                {
                    FileInfo = rff.FileInfo,
                    SourceType = CatalogSourceType.File
                };

                return Context?.GetMeta(fileSrc);
            }

            IMetaObject GetMetaForTable(AtlReadFromTable rft)
            {
                // Rebuilds the table reference from the read's table name and schema, and pairs it
                // with the read's connection.
                var tableInfo = new AtlTableInfo(rft.Table.Name, rft.Table.Schema);

                var tableSrc = new AtlDataSource
                {
                    Connection = rft.Connection,
                    TableInfo = tableInfo,
                    SourceType = CatalogSourceType.Table
                };

                return Context?.GetMeta(tableSrc);
            }

            IMetaObject GetMetaForAqlQuery(AtlReadWithConnection rfq, AtlQuery aqlQuery)
            {
                // Both query kinds pass the statement text from GetSqlStatement along with the
                // read's connection. Only SourceType tells Context how to interpret it.
                var dataSource = new AtlDataSource
                {
                    Connection = rfq.Connection,
                    QueryString = aqlQuery.GetSqlStatement(),
                    SourceType = CatalogSourceType.Aql
                };

                var sourceMeta = Context?.GetMeta(dataSource);
                return sourceMeta;
            }

            IMetaObject GetMetaForSqlQuery(AtlReadWithConnection rfq, AtlQuery sqlQuery)
            {
                var dataSource = new AtlDataSource
                {
                    Connection = rfq.Connection,
                    QueryString = sqlQuery.GetSqlStatement(),
                    SourceType = CatalogSourceType.Sql
                };

                var sourceMeta = Context?.GetMeta(dataSource);
                return sourceMeta;
            }
        }
    }

    public class AtlIntellisenseSourceDataset : AtlIntellisenseIdentifierWithContext
    {
        public AtlIntellisenseSourceDataset() : base(AtlTokenDescription.SourceDatasetName)
        {
        }

        public override IEnumerable<CompletionOperationItem> Items
        {
            get
            {
                if (Context is null)
                    return Enumerable.Empty<CompletionOperationItem>();

                return Context.Datasets.Select(item => new CompletionOperationItem(item ?? "",
                    ImageType.Dataset,
                    "User Defined Dataset",
                    "[" + item + "]",
                    ""));
            }
        }
    }

    public class AtlIntellisenseSourceParameters : AtlIntellisenseItemsWithContext
    {
        private readonly string _sourceName;
        /// <summary>
        /// Lower-cased names of parameters already written in the statement, so completion can
        /// leave them out.
        /// </summary>
        private readonly List<string> consumedParameters;

        public AtlIntellisenseSourceParameters(string sourceName) : base(AtlTokenDescription.ActionParameterName, LexerTokenKind.None)
        {
            _sourceName = sourceName;
            consumedParameters = new List<string>();
        }

        public void AddConsumed(string name)
        {
            // Names are stored lower-cased so the filter in Items matches regardless of case:
            // after AddConsumed("Id"), a parameter named ID is no longer offered. A null name
            // throws NullReferenceException.
            consumedParameters.Add(name.ToLower());
        }

        public override IEnumerable<CompletionOperationItem> Items
        {
            get
            {
                if (Context is null)
                    return Enumerable.Empty<CompletionOperationItem>();

                // Filters case-insensitively and inserts the enclosed form of each name, falling
                // back to empty text when ToEnclosedText returns null.
                return Context.GetParameters(_sourceName)
                    .Where(item => !consumedParameters.Contains(item.ToLower()))
                    .Select(item => new CompletionOperationItem(item, ImageType.Parameter, "Parameter Name",
                        item.ToEnclosedText() ?? "", string.Empty));
            }
        }
    }

    public class AtlIntellisenseStringLiteralQuickInfo : AtlIntellisenseQuickInfoTokenWithDescription
    {
        /// <summary>
        /// Quick info only: the token kind is fixed to StringLiteral and the caller supplies the
        /// description.
        /// </summary>
        public AtlIntellisenseStringLiteralQuickInfo(AtlTokenDescription tokenDescription)
        {
            TokenDescription = tokenDescription;
        }

        public override AtlTokenDescription TokenDescription { get; }
        public override LexerTokenKind Kind => LexerTokenKind.StringLiteral;
    }

    public abstract class AtlIntellisenseStringLiteralWithContext : AtlIntellisenseItemsWithContext
    {
        /// <summary>
        /// Base for completion providers whose token is a string literal; it fixes the lexer kind
        /// so subclasses pass only a description.
        /// </summary>
        protected AtlIntellisenseStringLiteralWithContext(AtlTokenDescription tokenDescription)
            : base(tokenDescription, LexerTokenKind.StringLiteral)
        {
        }
    }

    public class AtlIntellisenseValueQuickInfo : AtlIntellisenseQuickInfoTokenWithDescription
    {
        /// <summary>
        /// Quick info only: the token kind is fixed to Value and the caller supplies the
        /// description.
        /// </summary>
        public AtlIntellisenseValueQuickInfo(AtlTokenDescription tokenDescription)
        {
            TokenDescription = tokenDescription;
        }

        public override AtlTokenDescription TokenDescription { get; }
        public override LexerTokenKind Kind => LexerTokenKind.Value;
    }
}
