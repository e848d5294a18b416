/*
 * Turns a region's AI-described fields into report layout fields of the region built by
 * LayoutGeneratorBase. For each field it reads the shared TokenInfoList and makes the found line
 * relative to PatternMatchLineIndex. It then adds the field to the report and lets the report size
 * it. The data type comes from the existing layout or is guessed from the values.
 * PatternMatchLineIndex must be final before GenerateFields runs, since both start lines and
 * skipping depend on it.
 */
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.DataTransfer.Unstructured_Data.AutoLayoutAI;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;
using ReportLine = Selmerel.Transfer.ReportLine;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.LayoutGenerators;

public class LayoutFieldGenerator
{
    private readonly LayoutGeneratorBase _layoutGeneratorBase;
    /// <summary>
    /// The empty initializer list is replaced by the region's fields in the constructor.
    /// </summary>
    public List<AutoLayoutFieldModel> Fields = new ();
    /// <summary>
    /// Report line where the region's pattern matches; field start lines are counted from it.
    /// </summary>
    public int PatternMatchLineIndex;

    public LayoutFieldGenerator(LayoutGeneratorBase layoutGeneratorBase)
    {
        _layoutGeneratorBase = layoutGeneratorBase;
        Fields = layoutGeneratorBase.Region.GetAllFields();
    }

    private void CreateAutoLayoutField(AutoLayoutFieldModel field, ReportLayout data,
        AutoLayoutTokenInfo tokenInfo)
    {
        try
        {
            // A column index of -1 means no column was found, so the field starts at column 0.
            var rptField = new ReportLayoutField
                { Length = tokenInfo.Length, LineCount = tokenInfo.LineCount, StartLine = GetLineIndexRelativeToRegion(field), Name = field.Name, StartColumn = tokenInfo.Position.ColumnIndex != -1 ? tokenInfo.Position.ColumnIndex : 0 };

            _layoutGeneratorBase.Report.AddField(rptField, data);
            // Length is recomputed from the actual lines after the field is added, so the token's
            // length is only a starting value.
            _layoutGeneratorBase.Report.AutoDetermineFieldLength(_layoutGeneratorBase.Lines, data, rptField, true);

            // A field of the same name in the existing layout keeps its data type instead of a
            // guess.
            var existingField = _layoutGeneratorBase.Layout?.Fields[field.Name, false];
            if (existingField != null)
            {
               rptField.DataType = existingField.DataType;
            }
            else
            {
                FileLayoutBuilder.GuessFieldDataType(rptField, _layoutGeneratorBase.Report.GetValues(_layoutGeneratorBase.Lines, rptField.GetRange(), false));
            }

            // When guessing cannot decide, the field falls back to String.
            if (rptField.IsDataTypeUnknown)
                rptField.DataType = DataType.String;
        }
        catch (TransferException)
        {
        }
    }

    public int GetLineIndexRelativeToRegion(AutoLayoutFieldModel field)
    {
        return _layoutGeneratorBase.TokenInfoList[field.Name].Position.LineIndex - PatternMatchLineIndex;
    }
    public void GenerateFields()
    {
        if (Fields is not { Count: > 0 }) return;

        foreach (var field in Fields)
        {
            // Fields without token info, or found above the pattern line, get no layout field.
            if (_layoutGeneratorBase.TokenInfoList.ContainsKey(field.Name) && GetLineIndexRelativeToRegion(field) >= 0)
                CreateAutoLayoutField(field, _layoutGeneratorBase.Data, _layoutGeneratorBase.TokenInfoList[field.Name]);
        }
    }
}
