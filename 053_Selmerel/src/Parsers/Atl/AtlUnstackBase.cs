/*
 * Shared base for UNSTACK commands. It holds the key, input and output column lists and a
 * destination dataset, and provides the pieces the subclass commands combine. GetElements gives
 * the result metadata, and VerifyFields checks the lists against the previous command's metadata.
 * Code generation is split: OnGenerateCode writes the UNSTACK KEY opening, the subclass adds its
 * own clauses, and UnstackInputOutputColumns closes the statement.
 */
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl
{
    public abstract class AtlUnstackBase : AtlCommand, ISupportsDestinationDataset
    {
        public override string CommandName => Localizable.Commands.AtlUnstackDataset.MenuItemText;
        public AeIdentifier DestinationDataset { get; set; }
        public AtlSelectedColumns Keys { get; } = new AtlSelectedColumns();
        public AtlSelectedColumns Columns { get; } = new AtlSelectedColumns();
        public AtlSelectedColumns Output { get; } = new AtlSelectedColumns();

        /// <summary>
        /// Keywords of the generated UNSTACK command.
        /// </summary>
        protected static class Keywords
        {
            public const string Unstack = "UNSTACK";
            public const string Key = "KEY";
            public const string Input = "INPUT";
            public const string Output = "OUTPUT";
        }

        /// <summary>
        /// Only the keys are visited here; AtlUnstackPivot calls this first and then visits its
        /// other lists itself.
        /// </summary>
        public override void Accept(AtlVisitor visitor)
        {
            Keys.Accept(visitor);
        }

        protected IEnumerable<AtlMetaElement> GetElements()
        {
            // Key elements come first, via GetNewField, followed by each output column with its
            // declared type or String when none is given.
            return Keys.Nodes.Select(GetNewField).Concat(Output.Nodes.Select(item => new AtlMetaElement(item.Name.Token, (item.DataType?.Type) ?? DataType.String)));
        }

        /// <summary>
        /// Keys and input columns must exist in the previous metadata. Input and output columns
        /// must not repeat, and each output name must be a valid element name that does not match a
        /// key.
        /// </summary>
        protected void VerifyFields(AtlScript script, AtlCommandInfo previousCommand)
        {
            var meta = previousCommand.Meta;

            Keys.Nodes.ForEach(key => script.VerifyElementExists(key, meta));

            Columns.Nodes.ForEach(column => script.VerifyElementExists(column, meta));

            script.CheckForDuplicates(Columns.Nodes);

            Output.Nodes.ForEach(outputcolumn =>
            {
                script.VerifyIfValidElementName(outputcolumn.Name);
                script.VerifyOutputDoNotMatchKey(Keys.Nodes, outputcolumn.Name);
            });

            script.CheckForDuplicates(Output.Nodes);
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            builder.Append($"{Keywords.Unstack}");
            builder.Append($"{NewLineSeperator}{Keywords.Key}");
           // Example: keys Id and Region give UNSTACK, then KEY ([Id], [Region]) after the
           // separator.
           var keys = Keys.Nodes?.Select(key => $"[{key.Name.Token}]");
            if (keys != null)
            {
                builder.Append($" ({string.Join(", ", keys)})");
            }
        }

        /// <summary>
        /// Writes INPUT with the input names in square brackets, and an OUTPUT clause only when
        /// output entries exist. It then writes the destination and the closing semicolon, so it
        /// must be the last part a subclass appends.
        /// </summary>
        protected void UnstackInputOutputColumns(StringBuilder builder)
        {
            builder.Append($"{NewLineSeperator}{Keywords.Input}");
            var nodes = Columns.Nodes?.Select(node => $"[{node.Name.Token}]");
            if (nodes != null)
            {
                builder.Append($" ({string.Join(", ", nodes)})");
            }

            var output = AppendColumnsWithOptionalDatatype(Output);
            if (output.Count() != 0)
            {
                builder.Append($"{NewLineSeperator}{Keywords.Output} ({string.Join(", ", output)})");
            }
            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append(";\n");
        }
    }
}
