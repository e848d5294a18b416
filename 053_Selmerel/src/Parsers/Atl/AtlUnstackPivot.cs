/*
 * Represents an UNSTACK command that spreads input columns across a set of driver values taken
 * from a pivot column. Visiting runs through keys, pivot, driver values, inputs and outputs, then
 * the command itself. Verification requires at least two driver values and exactly one output
 * column per input column and driver value. The generated code is the base KEY part, then the
 * PIVOT and DRIVER VALUES clauses, then the base INPUT/OUTPUT tail.
 */
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using System.Linq;

namespace Selmerel.Parsers.Atl
{
    public class AtlUnstackPivot : AtlUnstackBase
    {
        public AtlColumn Pivot { get; set; }
        public AtlSelectedConstants DriverValues { get; } = new AtlSelectedConstants();

        public AtlUnstackPivot(AtlColumn pivot, IEnumerable<AtlConstant> driverValues)
        {
            Pivot = pivot;
            DriverValues.Nodes.AddRange(driverValues);
        }

        public override void Accept(AtlVisitor visitor)
        {
            base.Accept(visitor);

            Pivot.Accept(visitor);
            DriverValues.Accept(visitor);
            Columns.Accept(visitor);
            Output.Accept(visitor);

            visitor.UnstackPivot(this);
        }

        public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
        {
            // The metadata starts as the key elements followed by the declared output columns.
            var elements = GetElements();

            foreach (var item in DriverValues.Nodes.ToList())
            {
                var driverValueString = item.Constant.Value.ToString();
                if (Output == null)
                {
                    elements = elements.Concat(Columns.Nodes.Select(output =>
                        new AtlMetaElement(driverValueString + output.Name.Token, DataType.String)));
                }
            }

            return base.BuildInfo(previousCommand,
                () => new AtlMetaObject(elements),
                null);
        }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
        {
            // With fewer than two driver values, the error goes on the last driver value and the
            // field checks are skipped.
            if (DriverValues.Nodes.Count < 2)
            {
                script.AddError(
                    DriverValues.Nodes.Last()
                        .Constant.TextRange,
                    Localizable.Messages.UnstackMappingGroups.Text);
                return;
            }
            VerifyFields(script, previousCommand);
            // Example: 2 input columns and 3 driver values require 6 output columns, and the
            // message reports 6.
            var outputCount = Columns.Nodes.Count * DriverValues.Nodes.Count;
            if (Output.Nodes.Count != outputCount)
            {
                // With no output columns, the error is placed on the last driver value.
                script.AddError(
                    Output.Nodes.Count == 0
                        ? DriverValues.Nodes.Last().Constant.TextRange
                        : Output.Nodes.Last()
                        .Name.TextRange,
                    string.Format(Localizable.Messages.OutputColumnsMustBeEqual.Text,
                        outputCount
                    ));
            }
        }

        protected override void OnGenerateCode(StringBuilder builder)
        {
            base.OnGenerateCode(builder);

            // Example: pivot Month with driver values Jan and Feb gives PIVOT [Month], then DRIVER
            // VALUES with each constant written as a quoted literal, separated by commas.
            builder.Append($"{NewLineSeperator}PIVOT [{Pivot.Name.Token}]");
            builder.Append(
                $"{NewLineSeperator}DRIVER VALUES ({string.Join(", ", DriverValues.Nodes.Select(value => value.Constant.GetLiteralStringWithQuotes()))})");
            UnstackInputOutputColumns(builder);
        }

        /// <summary>
        /// Example: inputs Sales and Cost with pivot Month give "Unstack on column Sales, Cost
        /// based on driver values from the column Month".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append($"Unstack on column");
            List<string> nodeNames = new List<string>();
            foreach (var item in Columns.Nodes)
            {
                nodeNames.Add(item.Name.Token.ToString());
            }

            if (nodeNames != null)
            {
                builder.Append($" {string.Join(", ", nodeNames)}");
            }
            builder.Append($" based on driver values from the column {Pivot.Name.Token.ToString()}");
            return builder.ToString();
        }
    }
}
