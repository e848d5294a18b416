/*
 * Represents a UNION command that combines the current dataset with a second source read by its
 * own read command. BuildInfo first builds the right-hand read's info and picks the result
 * metadata by ReturnType. It then either registers a named destination dataset or keeps the
 * current dataset's name, recording both inputs as predecessors. OnVerify checks the right-hand
 * read first and stops on its errors. It then checks type compatibility of shared elements and,
 * except for All, that at least one element name is shared. The header text is derived from the
 * read's command name and its string form.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System.Linq;
using System.Text;
using System;
using System.IO;

namespace Selmerel.Parsers.Atl
{
    public class AtlUnion : AtlCommand, ISupportsDestinationDataset
    {
        public AtlUnion(AtlRead right)
        {
            RightDataset = right;
        }

        public AtlRead RightDataset { get; }

        public AeIdentifier DestinationDataset { get; set; }

        public UnionReturnType ReturnType { get; set; }

        public override void Accept(AtlVisitor visitor)
        {
            // The right-hand read is visited before visitor.Union receives this command.
            RightDataset.Accept(visitor);
            visitor.Union(this);
        }

        public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
        {
            // The right-hand read is built with the current command's info as its predecessor.
            var right = RightDataset.BuildInfo(script, previousCommand);

            // Example with left elements A, B and right elements B, C: Matching keeps B, the left
            // elements found in the right. All gives A, B, C, that is all left elements followed
            // by the right elements the left lacks. Remaining and any other value take the
            // previous dataset's own metadata.
            var meta = ReturnType switch
            {
                UnionReturnType.Matching => new AtlMetaObject(previousCommand.Meta.Elements.Cast<IMetaElement>()
                    .Where(item => right.Meta.GetElementIndex(item.Name) >= 0)),
                UnionReturnType.Remaining => previousCommand.Dataset.Meta,
                UnionReturnType.All => new AtlMetaObject(previousCommand.Meta.Elements.Cast<IMetaElement>()
                    .Concat(right.Meta.Elements.Cast<IMetaElement>()
                        .Where(item => previousCommand.Meta.GetElementIndex(item.Name) < 0))),
                _ => previousCommand.Dataset.Meta
            };

            var destinationDataset = DestinationDataset?.Token;

            // The right dataset is listed first, then the current one, as the predecessors of the
            // result.
            var datasets = new[] { right.Dataset, previousCommand.Dataset };

            // A non-empty destination name creates a separate named dataset. Otherwise the result
            // keeps the current dataset's name and stands in its place.
            if (!string.IsNullOrEmpty(destinationDataset))
            {
                return AddNamedDataset(previousCommand, destinationDataset, meta, datasets);
            }

            var dataset = new AtlDatasetInfo(previousCommand.Dataset.Name, meta) { Previous = datasets };

            return new AtlCommandInfo(this, dataset, previousCommand);
        }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
        {
            RightDataset.Verify(script, previousCommand);

            // Further checks use the right-hand read's metadata, so they are skipped once that
            // read has reported errors.
            if (RightDataset.Messages.HasErrors)
            {
                return;
            }

            if (RightDataset is AtlReadFromDataset rightDataset)
            {
                // Reading from a dataset whose name equals the current dataset's is rejected, and
                // no further checks run.
                if (rightDataset.Dataset.Token == previousCommand.Dataset?.Name)
                {
                    script.AddError(
                        rightDataset.Dataset.TextRange,
                        "Current dataset {0} cannot be used as a source for union.",
                        rightDataset.Dataset.Token);

                    return;
                }
            }

            var left = previousCommand.Meta;
            var right = RightDataset.BuildInfo(script, previousCommand).Meta;

            // Only elements present in both sets are compared, and left-only names are skipped.
            // The right element's type must convert to the left element's type, and each mismatch
            // adds one error on the command's range.
            left.Elements.Cast<IMetaElement>().ForEach(leftElement =>
            {
                if (!right.Elements.Contains(leftElement.Name))
                {
                    return;
                }

                if (!right.Elements[leftElement.Name].Type.CanConvertToType(leftElement.Type))
                {
                    script.AddError(TextRange,
                        "Types for element '{0}' are not compatible between two sets.",
                        leftElement.Name);
                }
            });

            // All merges names without needing any overlap, so the shared-element check below does
            // not apply.
            if (ReturnType == UnionReturnType.All)
            {
                return;
            }

            // With no shared name, the error text depends on ReturnType and is placed on the part
            // of the read that names the right source.
            if (!left.Elements.Cast<IMetaElement>()
                    .Where(item => right.GetElementIndex(item.Name) >= 0)
                    .Any())
            {
                string message;
                if (ReturnType == UnionReturnType.Remaining)
                {
                    message = "No common elements found. Need at least one matching column to return remaining columns from left dataset.";
                }
                else
                {
                    message = "No common elements found between two sets.";
                }

                script.AddError(GetSourceTextRange(),
                    message);

            }
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            builder.Append("UNION");
            builder.Append($"{RightDataset.GenerateCode()}");


            // The enum name is upper-cased, so Matching is written as RETURNING MATCHING.
            builder.Append($"{NewLineSeperator}RETURNING {ReturnType.ToString().ToUpper()}");
            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append(";\n");
        }

        protected override void OnGenerateHeaderCode(StringBuilder builder)
        {
            var objectType = GetObjectTypeFromCommand();
            if (string.IsNullOrEmpty(objectType))
            {
                return;
            }

            builder.Append($"{"UNION".ToTitleCase()} {objectType}");
        }

        /// <summary>
        /// Maps the read's command name to an object type. Its lower-cased form plus a space forms
        /// the prefix, followed by a name wrapped in round braces. For example, Read Source with
        /// the table name data.csv gives the prefix "source " and the name data, because the
        /// extension is dropped. An unrecognized command name gives just a space and an empty name.
        /// </summary>
        private string GetObjectTypeFromCommand()
        {
            var tableName = GetTableNameFromDataSource();

            var objectType = RightDataset.CommandName switch
            {
                "Read Connection" => "TABLE",
                "Read Source" => "SOURCE",
                "Read Dataset" => "DATASET",
                "Read File" => "FILE".ToTitleCase(),
                _ => string.Empty
            };

            var prefix = objectType.ToLower();
            prefix += " ";

            var name = RightDataset.CommandName switch
            {
                "Read Connection" or "Read Dataset" => tableName.SurroundWith(BracesEnum.Round),
                "Read Source" or "Read File" => Path.GetFileNameWithoutExtension(tableName).SurroundWith(BracesEnum.Round),
                _ => string.Empty
            };

            return prefix + name;
        }

        /// <summary>
        /// Picks the editor range of whatever names the right-hand source. A file path without an
        /// expression falls back to EditorTextRange.Empty, and an unlisted read type uses this
        /// command's own range.
        /// </summary>
        private EditorTextRange GetSourceTextRange()
        {
            return RightDataset switch
            {
                AtlReadFromSource source => source.SharedAction.TextRange,
                AtlReadFromDataset dataset => dataset.Dataset.TextRange,
                AtlReadFromFile file => file.FileInfo.FilePath.Expression?.TextRange ?? EditorTextRange.Empty,
                AtlReadFromTable table => table.Table.TextRange,
                AtlReadFromQuery query => query.Connection.TextRange,
                _ => TextRange
            };
        }

        private string GetTableNameFromDataSource()
        {
            // Get the string in between "[" and "]"
            string input = RightDataset.ToString();
            // For Read File, the whole string form is used with its extension removed, and no
            // brackets are looked for.
            if (RightDataset.CommandName.Equals("Read File"))
            {
                return Path.GetFileNameWithoutExtension(input);
            }

            int startIndex = input.LastIndexOf("[", StringComparison.Ordinal);
            int endIndex = input.LastIndexOf("]", StringComparison.Ordinal);

            // There is no name when either bracket is missing or the last ']' comes before the
            // last '['.
            if (startIndex == -1 || endIndex == -1 || endIndex <= startIndex)
            {
                return string.Empty;
            }

            // Example: for text ending in [orders.csv], the last '[' and ']' enclose orders.csv,
            // so the result is orders; for [] the length is 0 and the result is empty.
            int length = endIndex - startIndex - 1;

            if (length <= 0)
            {
                return string.Empty;
            }

            return Path.GetFileNameWithoutExtension(input.Substring(startIndex + 1, length));
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            // The title-cased return type is lower-cased again below, so All appears as all,
            // followed by records and a full stop.
            var returnType = ReturnType.ToString().ToTitleCase();

            builder.Append($"{"RETURN".ToTitleCase()} {returnType.ToLower()} {"RECORDS".ToLower()}");
            builder.Append(".");

            return builder.ToString();
        }
    }
}
