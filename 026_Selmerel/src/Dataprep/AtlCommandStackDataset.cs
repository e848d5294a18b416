/*
 * Toolbar command that builds a stack ATL command. It has one output column typed as string and
 * two value groups, each holding one selected expression.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar;

namespace Selmerel.Dataprep;

public class AtlCommandStackDataset : AtlCommandControlBase
{
    public AtlCommandStackDataset()
    {
        Descriptor = Localizable.Commands.AtlStackDataset;
        var icon = GetImage(Localizable.Images.Stack36x36);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override AtlCommand Command
    {
        get
        {
            // Identifiers are passed exactly as written: the output column name keeps its angle
            // brackets, and each value-group expression keeps both its square and angle brackets
            // as part of the text.
            return new AtlStack( new []{new AtlColumn(new AeIdentifier("<OutputColumnName>"))
                {
                    // The string data type is set explicitly on the output column, so the
                    // generated command does not leave its type unset.
                    DataType = new AtlDataType(DataType.String)
                }}, 
                new []
                {
                    new AtlValueGroup(
                        new[]
                        {
                            new AtlSelectedExpressions(
                                new[]{new AtlExpression(new AeIdentifier("[<ValueGroupValue1>]"))})
                        }),

                    new AtlValueGroup(new[]
                    {
                        new AtlSelectedExpressions(new []{new AtlExpression(new AeIdentifier("[<ValueGroupValue2>]"))})
                    })
                });
        }
    }
}
