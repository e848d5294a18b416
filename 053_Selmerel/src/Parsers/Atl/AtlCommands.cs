/*
 * ATL commands that add a column, compute one expression across the whole dataset, change letter
 * case, or trim whitespace (now obsolete). Each command checks itself against the previous
 * command's info in OnVerify and writes ATL script text in OnGenerateCode. Some commands also
 * produce a header or a readable sentence. Cleansing commands get their selected columns,
 * destination dataset, existence and duplicate checks, and column wording from AtlCleanseData.
 * Visit order differs by command: AtlAddColumn visits its column before itself, while ApplyToAll
 * and ChangeCase pass themselves to the visitor first.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    /// <summary>
    /// Adds one column, with an optional position, type, value and header, and reports ChangesMeta
    /// as true; BuildInfo hands the previous info and this column to AddColumn.
    /// </summary>
    public class AtlAddColumn : AtlCommand, ISupportsDestinationDataset
    {
        public AtlAddColumn(AtlColumn column)
        {
            Column = column;
        }

        public AtlColumn Column { get; set; }

        public AeIdentifier DestinationDataset { get; set; }

        public override string CommandName => Selmerel.Localization.Localizable.Commands.AtlAddColumn.MenuItemText;

        public override void Accept(AtlVisitor visitor)
        {
            // The column's type and expression are visited before the visitor handles the command.
            Column.Accept(visitor);
            visitor.AddColumn(this);
        }
        
        public override bool ChangesMeta => true;

        public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
        {
            return AddColumn(script, previousCommand, Column);
        }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
        {
            // Checks run in this order: destination column, then index, then expression; when the
            // column has no expression, verification stops after the index check.
            script.VerifyDestinationColumn(Column, previousCommand);

            if (Column.Index != null)
            {
                // The bound passed is one more than the previous element count, for example 4 when
                // the previous meta has 3 elements.
                script.VerifyIndex(Column.Index, previousCommand.Meta.Elements.Count + 1);
            }

            if (Column.Expression == null)
            {
                return;
            }

            // With a declared type, the expression must convert to that type; without one, the
            // inferred result type is written into Column.DataType, so verification changes the
            // column and later code generation emits a TYPE clause.
            if (Column.DataType != null)
            {
                script.VerifyExprTypeConversionToColumnDataType(this, Column.DataType.Type, Column.Expression, previousCommand);
            }
            else
            {
                var resultType = script.VerifyExpressionAndGetResultType(this, Column.Expression, previousCommand);
                Column.DataType = new AtlDataType(resultType);
            }
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            // Clauses are appended in a fixed order: ADD, COLUMN, AT, VALUE, TYPE, HEADER,
            // destination, then ";\n"; every clause after ADD starts with Tab.
            builder.Append("ADD");
            builder.Append($"{Tab}COLUMN [{Column.Name.Token}]");
            if (Column.Index != null)
            {
                builder.Append($"{Tab}AT {Column.Index.ExpressionText}");
            }
            if (!string.IsNullOrEmpty(Column.Expression?.RawExpressionText))
            {
                builder.Append($"{Tab}VALUE {Column.Expression.RawExpressionText}");
            }

            if (Column.DataType != null)
            {
                builder.Append($"{Tab}TYPE {Column.DataType.GetDataTypeName()}");
            }

            // HEADER is skipped when the header is null or its expression text is empty; when
            // present, the header's token is emitted, not that text.
            if (!string.IsNullOrEmpty(Column.Header?.ExpressionText))
            {
                builder.Append($"{Tab}HEADER [{Column.Header.Token}]");
            }

            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append($";\n");
        }

        protected override void OnGenerateHeaderCode(StringBuilder builder)
        {
            builder.Append("Add column");
            builder.Append($"{Space}[{Column.Name.Token}]");
        }
        
        /// <summary>
        /// Builds a readable sentence; for example, column Price with a type name of Decimal and
        /// expression 0 gives "Add [Price] of data type decimal with value "0".", provided Space is
        /// one blank.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append($"Add{Space}{Column.Name.Token.SurroundWith(BracesEnum.Square)}{Space}");
            var dataType = Column.DataType;
            if (dataType != null)
            {
                var combinedString = $"{"of".ToLower()}{"Data Type".ToLower().SurroundWith(" ")}{dataType.GetDataTypeName().ToLower()}";
                sb.Append(combinedString);
            }

            var exp = Column.Expression?.RawExpressionText;
            // The value part is left out when the raw text is null, empty, or exactly two single
            // quotes.
            if (!string.IsNullOrEmpty(exp) && !exp.Equals("''"))
            {
                sb.Append($"{Space}{"with".ToLower()}{Space}");
                sb.Append($"{"Value".ToLower()}{Space}");
                sb.Append($"{exp.SurroundWith("\"")}");
            }

            sb.Append(".");
            
            return sb.ToString();
        }
    }

    /// <summary>
    /// Computes one expression over every field, and its CommandName reuses the compute command's
    /// menu text.
    /// </summary>
    public class AtlApplyExpToAll : AtlCommand, IAllFieldTransformation, ISupportsDestinationDataset
    {
        public override string CommandName => Selmerel.Localization.Localizable.Commands.AtlCompute.MenuItemText;
        
        public AtlExpression ApplyExpression { get; set; }

        public AeIdentifier DestinationDataset { get; set; }

        public override void Accept(AtlVisitor visitor)
        {
            visitor.ApplyToAll(this);
            ApplyExpression?.Accept(visitor);
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            builder.Append($"COMPUTE ALL");
            // A null expression passes verification and is emitted as empty text here.
            builder.Append($"{Tab}AS {ApplyExpression?.RawExpressionText}");
            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append($";\n");
        }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
        {
            if (ApplyExpression != null)
            {
                script.VerifyExpression(this, ApplyExpression, previousCommand);
            }
        }

        public override string ToString()
        {
            var str = new StringBuilder();
            // As in code generation, a null ApplyExpression is described as empty text.
            str.Append($"Compute the expression{Space}{(ApplyExpression?.RawExpressionText ?? string.Empty).SurroundWith("\"")}");
            str.Append($" for the entire dataset");
            return str.ToString();
        }
    }

    
    /// <summary>
    /// Changes the letter case of the selected columns; when no columns are selected, generated
    /// code has no FOR clause and the description says "for entire dataset".
    /// </summary>
    public class AtlChangeCase : AtlCleanseData
    {
        public override string CommandName => Selmerel.Localization.Localizable.Commands.AtlChangeCase.MenuItemText;
        
        public AlphaCase AlphaCase  { get; set; }

        public override void Accept(AtlVisitor visitor)
        {
            visitor.ChangeCase(this);
            base.Accept(visitor);
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            builder.Append($"CHANGE CASE");
            // The TO clause is introduced with a literal newline and tab, not the Tab member used
            // by the FOR clause.
            builder.Append("\n\tTO ");
            // AlphaCase.None emits the placeholder $<Case>$; any other value emits its enum name
            // in upper case.
            builder.Append( AlphaCase == AlphaCase.None ? $"$<Case>$" : AlphaCase.ToString().ToUpper() );
            // The condition is false when Columns or Nodes is null, so the FOR clause is then
            // omitted.
            if (Columns?.Nodes?.Count > 0)
            {
                builder.Append($"{Tab}FOR {string.Join(", ", Columns.Nodes.Select(item => $"[{item.Name.Token}]"))}");
            }

            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append($";\n");
        }

        protected override void OnGenerateHeaderCode(StringBuilder builder)
        {
            // The header reads "Change to", then the lower-cased case name or the same
            // placeholder, then "case".
            builder.Append($"Change{"TO".ToLower().SurroundWith(Space)}");
            builder.Append(AlphaCase == AlphaCase.None ? $"$<Case>$" : AlphaCase.ToString().ToLower());
            builder.Append($"{Space}{"Case".ToLower()}");
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            
            var caseString = AlphaCase == AlphaCase.None ?
                "Case".SurroundWith(BracesEnum.Angular).SurroundWith("$") :
                $"{AlphaCase.ToString().ToLower()}{Space}";
            
            var commandName = "Change";
            var commandType = $"{char.ToUpper(commandName[0])}{commandName.Substring(1)}";

            sb.Append($"{commandType}{"TO".ToLower().SurroundWith(Space)}{caseString}{"Case".ToLower()}");
            
            // The sentence ends with the wording built by AppendColumnNames, then a period.
            AppendColumnNames(sb);
            
            sb.Append(".");
            
            return sb.ToString();
        }
    }

    /// <summary>
    /// Base for cleansing commands. Columns starts as an empty selection and is visited before the
    /// command itself; verification requires that every selected column exists and that none is
    /// selected twice.
    /// </summary>
    public abstract class AtlCleanseData : AtlCommand, ISupportsDestinationDataset
    {
        public AeIdentifier DestinationDataset { get; set; }
        public AtlSelectedColumns Columns { get; set; } = new AtlSelectedColumns();

        public override void Accept(AtlVisitor visitor)
        {
            Columns.Accept(visitor);
            visitor.CleanseData(this);
        }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
        {
            script.VerifyElementsExist(Columns.Nodes, previousCommand);
            script.CheckForDuplicates(Columns.Nodes);
        }
        /// <summary>
        /// With zero nodes this appends "for entire dataset"; otherwise it appends "for" and the
        /// nodes joined by ", ", each formatted by TokenWithSquareBraces. Columns must be non-null
        /// here.
        /// </summary>
        protected void AppendColumnNames(StringBuilder builder)
        {
            var forSelection = "For".ToLower();
                
            if (Columns.Nodes.Count == 0)
            {
                builder.Append($"{Space}{forSelection}{Space}{"Entire".ToLower()}{Space}{"DATASET".ToLower()}");
                return;
            }
            var nodeNames = Columns.Nodes.Select(TokenWithSquareBraces);
            var nodeStr = string.Join(", ", nodeNames);

            builder.Append($"{Space}{forSelection}{Space}{nodeStr}");
        }
    }

    /// <summary>
    /// Obsolete whitespace trim that generates no text unless TrimWhitespaces is set.
    /// </summary>
    [Obsolete("Trim command as been removed from ATL")]
    public class AtlTrim : AtlCleanseData
    {
        public bool TrimWhitespaces { get; set; }

        public override void Accept(AtlVisitor visitor)
        {
            visitor.TrimSpaces(this);
            base.Accept(visitor);
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            if (!TrimWhitespaces) return;
            builder.Append("TRIM WHITESPACES");
            if (Columns?.Nodes.Count > 0)
            {
                // Column names here come from ExpressionText without added brackets, unlike the
                // bracketed tokens in ChangeCase's FOR clause.
                builder.Append($" FOR {string.Join(", ", Columns.Nodes.Select(item => item.Name.ExpressionText))}");
            }
            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append(";\n");
        }
    }
}
