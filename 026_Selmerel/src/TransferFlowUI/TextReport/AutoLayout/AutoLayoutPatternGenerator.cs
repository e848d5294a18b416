using Selmerel.Transfer;
using Selmerel.TransferControls.TextReport;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayout;

public class AutoLayoutPatternGenerator
{
    #region Properties
    public UdDocument Report { get; set; }
    public ReportLayout CurrentLayout { get; set; }
    public PatternPropertiesEditorWPF PatternControl { get; set; }
    public ReportLine[] Lines { get; set; }
    #endregion

    public AutoLayoutPatternGenerator(UdDocument report, ReportLayout currentLayout, PatternPropertiesEditorWPF patternControl, ReportLine[] reportLines)
    {
        Report = report;
        CurrentLayout = currentLayout;
        PatternControl = patternControl;
        Lines = reportLines;
    }

    /// <summary>
    /// Gets the current pattern by making it generalize.
    /// </summary>
    /// <param name="patternText">pattern text.</param>
    /// <param name="isInnerMethod">bool flag that defines whether the aglrunning inner methods is true.</param>
    /// <returns></returns>
    public string GetGeneralizePattern(string patternText, bool isInnerMethod)
    {
        // Floating is kept only when it does not raise the number of matched ranges. Otherwise it
        // is turned off and the text pattern is weakened instead.
        int count = Report.GetLayoutRanges(CurrentLayout, Lines, true).Count;

        MakeCurrentPatternFloating(true, isInnerMethod);

        if (Report.GetLayoutRanges(CurrentLayout, Lines, true).Count > count)
        {
            // Floating is reverted, so the layout is left as it was before the trial.
            MakeCurrentPatternFloating(false, isInnerMethod);
            return patternText;
        }
        return GetWeakPattern(patternText);
    }

    /// <summary>
    /// Make the current pattern floating.
    /// </summary>
    /// <param name="isFloat">bool flag that defines whether the call to this function is for floating the pattern.</param>
    /// <param name="isInnerMethod">bool flag that defines whether the aglrunning inner methods is true.</param>
    public void MakeCurrentPatternFloating(bool isFloat, bool isInnerMethod)
    {
        var property = CurrentLayout.GetKeyProperties();

        property.Patterns[0].FloatFields = isFloat;

        property.Patterns[0].IsFloatingPattern = isFloat;

        Report.ChangePattern(property, UdActionType.PropertyChange, isInnerMethod);
    }

    /// <summary>
    /// Gets the weak pattern.
    /// </summary>
    /// <param name="pattern">text pattern.</param>
    /// <returns>string</returns>
    public string GetWeakPattern(string pattern)
    {
        int count = Report.GetLayoutRanges(CurrentLayout, Lines, true).Count;

        string patternText = pattern;

        // Characters are blanked from the end toward the start, and each change is kept only while
        // the match count stays the same.
        for (int i = pattern.Length - 1; i >= 0; i--)
        {
            if (!char.IsWhiteSpace(pattern[i]))
            {
                string newPattern = patternText.SetAt(i, ' ');

                // Setting the editor text is what applies the trial pattern before the ranges are
                // counted again.
                PatternControl.CurrentPatternEditor.Text = newPattern;

                if (Report.GetLayoutRanges(CurrentLayout, Lines, true).Count != count)
                {
                    // After the loop ends at the first change that alters the count, the editor
                    // still holds that rejected pattern, not the returned patternText.
                    break;
                }
                patternText = newPattern;
            }
        }
        return patternText;
    }
}
