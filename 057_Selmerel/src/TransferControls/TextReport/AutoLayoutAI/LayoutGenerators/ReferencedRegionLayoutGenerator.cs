/*
 * Builds a referenced region's layout. It adds the region to the report, then scans the filtered
 * lines for fields that the layout also declares, and records each field's token position. When a
 * field is newly recorded and no pattern exists yet for the current block, that line becomes the
 * region's key pattern. Scanning stops at the first gap in line indexes after both a pattern and
 * fields exist. A gap with fields found but no pattern discards the collected tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core.CommonAIModels;
using Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.LayoutGenerators;

public class ReferencedRegionLayoutGenerator : LayoutGeneratorBase
{
    public ReferencedRegionLayoutGenerator(LayoutGeneratorProperties layoutGeneratorProperties) : base(
        layoutGeneratorProperties)
    {
    }

    protected override void GenerateLayout()
    {
        var isParentCreated = false;

        // The region goes under Parent, or under the report layout root when Parent is null.
        // CurrentLayout is set next because GeneratePatternKey reads its key properties from it.
        Report.AddRegion(Parent ?? Report.ReportLayout, Data, true, true);

        Report.CurrentLayout = Data;

        // A null or empty field list ends here, but the region stays added.
        if (LayoutFieldGenerator.Fields is not { Count: > 0 })
        {
            return;
        }

        for (var i = 0; i < FilteredLines.Length; i++)
        {
            var line = FilteredLines[i];

            // Only generator fields whose name matches a layout field, ignoring case, are
            // searched.
            foreach (var field in LayoutFieldGenerator.Fields
                         .Where(field => Layout.Fields.ToArray()
                             .Any(layoutField => layoutField.Name.Equals(field.Name, StringComparison.OrdinalIgnoreCase))))
            {
                var tokenInfo = AutoLayoutTokenFinder.FindField(field, FilteredLines, i);
                var position = tokenInfo.Position;

                if (!LayoutGeneratorBase.IsPositionValid(position))
                {
                    continue;
                }

                // A token is stored when the field is new, or when its stored position lies above
                // the last pattern line, so a newer pattern replaces older matches.
                if (!TokenInfoList.ContainsKey(field.Name) || TokenInfoList[field.Name].Position.LineIndex < LayoutFieldGenerator.PatternMatchLineIndex)
                {
                    if (!isParentCreated)
                    {
                        isParentCreated = GeneratePatternKey(line, field);
                    }

                    TokenInfoList[field.Name] = tokenInfo;
                }
            }

            var fieldsFound = TokenInfoList.Any(info => LayoutGeneratorBase.IsPositionValid(info.Value.Position));

            // A gap means consecutive filtered lines whose indexes differ by more than one, for
            // example 4 then 6.
            if ((isParentCreated || fieldsFound) &&
                i + 1 < FilteredLines.Length &&
                Math.Abs(line.LineIndex - FilteredLines[i + 1].LineIndex) > 1)
            {
                if (!isParentCreated)
                {
                    TokenInfoList.Clear();
                }
                else if (fieldsFound)
                {
                    break;
                }

                isParentCreated = false;
            }
        }
    }

    private bool GeneratePatternKey(ReportLine line, AutoLayoutFieldModel field)
    {
        var lines = new List<ReportLine> { line };
        var remainingLines = Lines.Except(lines);

        var keyRegionProperties = Report.CurrentLayout.GetKeyProperties();
        keyRegionProperties.SetPatternLines(new[]
            { Report.CreateRegionPattern(lines.ToArray(), remainingLines.ToArray(), true) });

        Report.ChangePattern(keyRegionProperties, UdActionType.LinePatternPropertiesChanged, false);

        // Later matches above this line index are replaced rather than kept.
        LayoutFieldGenerator.PatternMatchLineIndex = line.LineIndex;

        return true;
    }
}
