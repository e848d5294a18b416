/*
 * Command that unstacks rows into a fixed number of groups. Verification requires at least two
 * groups and exactly one output column per input column per group. BuildInfo extends the inherited
 * elements with generated columns when no output is given. Code generation writes the group count
 * after the base command text, followed by the input and output columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.Parsers.Atl;

public class AtlUnstackSequence : AtlUnstackBase
{
    /// <summary>
    /// Gets or sets the number of groups to unstack the rows into.
    /// </summary>
    public AeConstant GroupCount { get; set; }

    public AtlUnstackSequence(AeConstant groupCount)
    {
        this.GroupCount = groupCount;
    }

    public override void Accept(AtlVisitor visitor)
    {
        // Base parts are visited first, then the columns and output, then the command itself.
        base.Accept(visitor);

        Columns.Accept(visitor);
        Output.Accept(visitor);

        visitor.UnstackSequence(this);
    }

    public override bool ChangesMeta => true;

    public override AtlCommandInfo BuildInfo
        (AtlScript script, AtlCommandInfo previousCommand)
    {
        var elements = GetElements();

        // A null value converts to 0.
        var groupCount = Convert.ToInt32(GroupCount.Value);

        for (int i = 0; i < groupCount; i++)
        {
            // Generated columns are added only when Output is null; each input column then gets
            // one string element per group with a 1-based suffix, so columns A, B with 3 groups
            // add A_1, B_1, A_2, B_2, A_3, B_3.
            if (Output != null) continue;
            // Copies the loop index so the deferred Select captures this iteration's value instead
            // of the final one.
            var group = i;
            elements = elements.Concat(Columns.Nodes.Select(output => new AtlMetaElement($"{output.Name.Token}_{group+1}", DataType.String)));
        }
        // The concatenated sequence is built lazily and handed to the meta factory.
        return BuildInfo(previousCommand, () => new AtlMetaObject(elements));
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        var groupCount = Convert.ToInt32(GroupCount.Value);

        if (groupCount < 2)
        {
            script.AddError(GroupCount.TextRange, Localizable.Messages.UnstackMappingGroups.Text);
        }

        this.VerifyFields(script, previousCommand);

        // For example, 2 input columns and 3 groups require 6 output columns; the error is placed
        // on the last output column, or on the whole command when there are none.
        var expectedOutputColumns = Columns.Nodes.Count * groupCount;
        if (Output.Nodes.Count != expectedOutputColumns)
        {
            script.AddError(Output.Nodes.LastOrDefault()?.Name.TextRange ?? this.TextRange,
                string.Format(Localizable.Messages.OutputColumnsMustBeEqual.Text,expectedOutputColumns));
        }
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        base.OnGenerateCode(builder);

        builder.Append($"\n\tGROUP COUNT = {GroupCount}");

        this.UnstackInputOutputColumns(builder);
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        // Produces a summary such as "Unstack on column A, B based on 3 groups."
        builder.Append($"Unstack on column");

        List<string> fields = new();
        foreach (var field in this.Columns.Nodes)
        {
            fields.Add(field.Name.Token.ToString());
        }

        if (fields != null)
        {
            builder.Append($" {string.Join(", ", fields)}");
        }

        builder.Append($" based on {this.GroupCount.Token.ToString()} groups.");

        return builder.ToString();
    }
}
