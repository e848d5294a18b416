/*
 * Models an aggregate command as an ordered list of entries, each pairing an aggregate function
 * with an argument expression and a destination column. OnVerify checks destination names, works
 * out each argument's type and writes it onto the expression. BuildInfo reads those stored types
 * to describe the output columns, so the command's metadata is replaced by one element per entry.
 * Code generation writes an AGGREGATE statement. ToString writes a readable sentence that lists
 * group-by entries first and the remaining entries after them.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

using System.Text;


namespace Selmerel.Parsers.Atl
{
    /// <summary>
    /// Represents command to Aggregate data in a data set based on the given aggregate columns.
    /// </summary>
    public class AtlAggregate : AtlCommand, ISupportsDestinationDataset
    {
        /// <summary>
        /// Gets command name.
        /// </summary>
        public override string CommandName => Localizable.Commands.AtlAggregateDataset.MenuItemText;

        /// <summary>
        /// Initialize Aggregate command with provided aggregate functions and optional destination data set name.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="destinationDataset"></param>
        public AtlAggregate(AtlSelectedAggregateFunctionsOnColumns columns, AeIdentifier destinationDataset = null)
        {
            AggregateFunctions = columns;
            DestinationDataset = destinationDataset;
        }

        /// <summary>
        /// Gets the aggregate function on columns along with required labels, functions on columns and expressions.
        /// </summary>
        public AtlSelectedAggregateFunctionsOnColumns AggregateFunctions { get; init; }

        /// <summary>
        /// Gets dataset that will be created if this command succeeds.
        /// </summary>
        public AeIdentifier DestinationDataset { get; set; }

        /// <summary>
        /// Arguments, destination columns and the derived selected-columns set reach the visitor
        /// before visitor.Aggregate sees the command itself.
        /// </summary>
        public override void Accept(AtlVisitor visitor)
        {
            AggregateFunctions.Accept(visitor);
            visitor.Aggregate(this);
        }

        /// <summary>
        /// The output columns are the aggregate destinations rather than the input columns, so
        /// BuildInfo supplies new metadata.
        /// </summary>
        public override bool ChangesMeta => true;

        public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
        {
            // Builds one element per entry, named by the destination token and typed by the
            // DataType that OnVerify stored on the argument. For example, an entry "Sum of
            // [Salary] as [Total]" yields an element Total with the type found for [Salary].
            var elements = AggregateFunctions.Nodes.Select(item =>
                    new AtlMetaElement(item.DestinationColumn.Name.Token, item.ArgumentExpression.Expression.DataType))
                ;
            // The query in elements is lazy, so the entries are enumerated only when the base
            // BuildInfo invokes this factory.
            AtlMetaObject BuildMeta() => new(elements);
            return BuildInfo(previousCommand, BuildMeta);
        }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
        {
            // Duplicate destination names are reported across all entries before the per-entry
            // checks run.
            script.CheckForDuplicates(AggregateFunctions.Nodes.Select(item => item.DestinationColumn));

            AggregateFunctions.Nodes.ForEach(func =>
            {
                // A destination may not reuse the name of a variable visible after the previous
                // command.
                script.VerifyElementIsNotAVariable(func.DestinationColumn.Name, previousCommand);
                script.VerifyIfValidElementName(func.DestinationColumn.Name);
                var type = script.VerifyExpressionAndGetResultType(this, func.ArgumentExpression, previousCommand);
                // Storing the verified type here is what gives BuildInfo its element types.
                func.ArgumentExpression.Expression.DataType = type;
            });
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            // Formats one entry for the generated script, so Sum over [Salary] into Total becomes
            // "\tSUM([Salary]) AS [Total]".
            string AggregateFunctionString(AtlAggregateFunctionOnExpression aggregate)
            {
                StringBuilder aggregateFunctionString = new StringBuilder();

                string functionName = aggregate.GetAggregateFunctionDescription().ToUpper();
                // A None function writes a placeholder in place of the call, so the script
                // text still has the "AS [column]" shape.
                if (aggregate.Function != AggregateMapFunctionType.None)
                {
                    aggregateFunctionString.Append($"\t{functionName}({aggregate.ArgumentExpression.RawExpressionText})");
                }
                else
                {
                    aggregateFunctionString.Append("\t$<AggregateFunction>$");
                }

                aggregateFunctionString.Append($" AS [{aggregate.DestinationColumn.Name.Token}]");

                return aggregateFunctionString.ToString();
            }

            builder.Append("AGGREGATE");
            // Entries keep their list order and are separated by ",\n", so two entries give
            // "AGGREGATE\n\t... AS [A],\n\t... AS [B]".
            builder.Append($"\n{string.Join(",\n", AggregateFunctions.Nodes.Select(AggregateFunctionString))}");
            // The optional destination clause goes after the entries and before the closing ";\n".
            AppendOptionalDestinationDataset(builder, DestinationDataset, false);
            builder.Append(";\n");
        }

        protected override void OnGenerateHeaderCode(StringBuilder builder)
        {
            builder.Append($"Aggregate data");
        }

        public override string ToString()
        {
            StringBuilder atlAggregateBuilder = new StringBuilder();
            var nodes = AggregateFunctions.Nodes;
            // Group-by entries contribute only their bracketed argument text, because the local
            // function skips the function name and the "as" clause for them.
            var groupByColumns = string.Join(", ", nodes
                .Where(node => node.Function == AggregateMapFunctionType.GroupBy)
                .Select(AggregateFunctionString)).SurroundWith(" ");
            // Every entry that is not GroupBy lands here, including None entries, which render as
            // a placeholder.
            var aggregatedColumns = string.Join(", ", nodes.Where(node => node.Function != AggregateMapFunctionType.GroupBy)
                .Select(AggregateFunctionString));

            // A C# local function can be called before its declaration, so the two queries above
            // can use it.
            string AggregateFunctionString(AtlAggregateFunctionOnExpression aggregate)
            {
                StringBuilder aggregateFunctionString = new StringBuilder();

                string functionDescription = aggregate.GetAggregateFunctionDescription().ToTitleCase();
                if (aggregate.Function != AggregateMapFunctionType.None)
                {
                    string argumentDescription = aggregate.ArgumentExpression.RawExpressionText;
                    // GroupBy omits the function name because the "Group by" prefix is written
                    // once for the whole list.
                    if (aggregate.Function != AggregateMapFunctionType.GroupBy)
                        aggregateFunctionString.Append(functionDescription);

                    switch (aggregate.Function)
                    {
                        // CountDistinct gets no connecting word between its name and the bracketed
                        // argument, while other functions get "of" between them.
                        case AggregateMapFunctionType.CountDistinct:
                            aggregateFunctionString.Append(string.Empty);
                            break;
                        case AggregateMapFunctionType.GroupBy:
                            break;
                        default:
                            aggregateFunctionString.Append($"{"of".ToLower().SurroundWith(" ")}");
                            break;
                    }

                    aggregateFunctionString.Append($"{argumentDescription.SurroundWithSquareBrackets()}");
                }
                else
                {
                    // A None entry writes a placeholder token in place of the function name and
                    // argument.
                    aggregateFunctionString.Append($"{"AggregateFunction".SurroundWith(BracesEnum.Curly).SurroundWith("$")}");
                }

                switch (aggregate.Function)
                {
                    // GroupBy returns here, so it never gets an "as" destination clause.
                    case AggregateMapFunctionType.GroupBy:
                        return aggregateFunctionString.ToString();
                }

                string destinationColumn = $"{aggregate.DestinationColumn.TokenWithBraces()}";

                aggregateFunctionString.Append($"{"as".ToLower().SurroundWith(" ")}{destinationColumn}");

                return aggregateFunctionString.ToString();
            }

            // The "Group by" prefix appears only when at least one group-by entry exists, and
            // TrimEnd drops the trailing padding.
            if (!string.IsNullOrWhiteSpace(groupByColumns))
            {
                atlAggregateBuilder.Append(($"{"GROUP".ToTitleCase()} {"BY".ToLower()}{groupByColumns}").TrimEnd());
            }

            if (!string.IsNullOrWhiteSpace(aggregatedColumns))
            {
                if (!string.IsNullOrWhiteSpace(groupByColumns))
                {
                    // With a group-by part present, the aggregated list starts on a new line.
                    atlAggregateBuilder.Append(($" \n{aggregatedColumns}").TrimEnd());
                }
                else
                {
                    atlAggregateBuilder.Append(($" {aggregatedColumns}").TrimEnd());
                }
            }
            // The period is always appended, so a command with no entries renders as ".".
            atlAggregateBuilder.Append(".");

            return atlAggregateBuilder.ToString();
        }
    }

    /// <summary>
    /// Represents all aggregate functions along with destination columns.
    /// </summary>
    public class AtlSelectedAggregateFunctionsOnColumns : AtlBase
    {
        /// <summary>
        /// List order drives the order of the generated code, of the ToString output within each
        /// group, and of the metadata elements.
        /// </summary>
        public List<AtlAggregateFunctionOnExpression> Nodes = new List<AtlAggregateFunctionOnExpression>();

        /// <summary>
        /// Initializes new instance of AtlSelectedAggregateFunctionsOnColumns class.
        /// </summary>
        /// <param name="functions"></param>
        public AtlSelectedAggregateFunctionsOnColumns(IEnumerable<AtlAggregateFunctionOnExpression> functions)
        {
            Nodes.AddRange(functions);
        }

        public override void Accept(AtlVisitor visitor)
        {
            // Each entry is visited first. The destination columns are then reported together as
            // one selected-columns set, and OfType drops any null destination.
            Nodes.ForEach(item => item.Accept(visitor));

            var selectedColumns = new AtlSelectedColumns();
            selectedColumns.Nodes.AddRange(Nodes.Select(item => item.DestinationColumn).OfType<AtlColumn>().ToList());

            visitor.SelectedColumns(selectedColumns);
        }
    }

    /// <summary>
    /// Represent aggregate function along with required argument expression and resulting destination column.
    /// </summary>
    public class AtlAggregateFunctionOnExpression : AtlBase
    {
        /// <summary>
        /// Initializes new instance of AtlAggregateFunctionOnExpression class.
        /// </summary>
        public AtlAggregateFunctionOnExpression(AggregateMapFunctionType functionType, AtlExpression expression, AtlColumn destinationColumn)
        {
            Function = functionType;
            ArgumentExpression = expression;
            DestinationColumn = destinationColumn;
        }

        /// <summary>
        /// Gets type of aggregate function.
        /// </summary>
        public AggregateMapFunctionType Function { get; init; }

        /// <summary>
        /// Gets expression value. Eg. Employees[YearsOfService].
        /// </summary>
        public AtlExpression ArgumentExpression { get; init; }

        /// <summary>
        /// Destination column for Aggregated value.
        /// </summary>
        public AtlColumn DestinationColumn { get; init; }

        public override void Accept(AtlVisitor visitor)
        {
            // A null argument is skipped, but DestinationColumn is visited without a null check,
            // so it must be set.
            ArgumentExpression?.Accept(visitor);
            DestinationColumn.Accept(visitor);
        }

        /// <summary>
        /// Average, GroupBy and StandardDeviation take their text from lexer tokens; every other function uses
        /// the description of its enum value.
        /// </summary>
        public string GetAggregateFunctionDescription()
        {
            // GroupBy formats the two token enum values by name through interpolation rather than
            // through GetDescription.
            string result = Function switch
            {
                AggregateMapFunctionType.Average => Parser.LexerTokenKind.Avg.GetDescription(),
                AggregateMapFunctionType.GroupBy => $"{Parser.LexerTokenKind.Group} {Parser.LexerTokenKind.By}",
                AggregateMapFunctionType.StandardDeviation => Parser.LexerTokenKind.StandardDeviation.GetDescription(),
                _ => Function.GetDescription()
            };

            return result;
        }
    }
}
