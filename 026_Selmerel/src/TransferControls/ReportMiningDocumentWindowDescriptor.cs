/*
 * Turns a report-mining document window's state into AI-facing objects: a window info record with
 * the file name and path, the data layout converted into a region tree, and up to 100 lines of
 * document text. GetAiReportMinerWindowInfo gathers these through GetTopDataRegion and
 * GetDocumentText. The layout conversion recurses through ConvertToAiReportRegion and
 * ConvertToAiReportField. Every read goes through the window passed to the constructor, whose text
 * report is also handed to the base descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.DataTransfer;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class ReportMiningDocumentWindowDescriptor : ReportMiningDescriptor, IReportMinerDocumentWindowDescriptor
{
    private readonly DocumentWindowReportMiningWPF _documentWindowReportMining;

    public ReportMiningDocumentWindowDescriptor(DocumentWindowReportMiningWPF documentWindow) : base(
        documentWindow.TextReport)
    {
        _documentWindowReportMining = documentWindow;
    }

    public override string GetFullDescription()
    {
        // The result is the base description with a line terminator added by AppendLine.
        var baseDescription = base.GetFullDescription();

        var sb = new StringBuilder();
        sb.AppendLine(baseDescription);

        return sb.ToString();
    }

    public AiReportMinerWindowInfo GetAiReportMinerWindowInfo()
    {
        var result = new AiReportMinerWindowInfo
        {
            Title = _documentWindowReportMining.FileName,
            TopRegion = GetTopDataRegion(),
            DocumentText = GetDocumentText(),
            DocumentPath = _documentWindowReportMining.FilePath
        };

        return result;
    }

    public AiReportRegion GetTopDataRegion()
    {
        var result = ConvertToAiReportRegion(_documentWindowReportMining.TextReport.DataLayout);
        return result;
    }

    private AiReportRegion ConvertToAiReportRegion(BaseLayout? baseLayout)
    {
        // Anything that is not a ReportLayout, including null, converts to null. The Select calls
        // below keep those results, so such a child becomes a null entry in Regions.
        if (baseLayout is not ReportLayout layout)
        {
            return null;
        }

        var childRegions = layout.Referenced
            .Select(ConvertToAiReportRegion);
        var nestedRegions = layout.Children
            .Select(ConvertToAiReportRegion);
        var fields = new List<AiReportField>();
        // Only ReportLayoutField entries are converted; other field kinds are skipped.
        foreach (var field in layout.Fields.OfType<ReportLayoutField>())
        {
            var innerField = ConvertToAiReportField(field);
            fields.Add(innerField);
        }

        // Referenced regions are listed before nested child regions, and IsCurrentRegion is false
        // for every converted region.
        var aiReportLayout = new AiReportRegion
        {
            Name = layout.Name,
            Regions = [..childRegions, ..nestedRegions],
            Fields = fields,
            RegionEndType = layout.RegionType.ToString(),
            IsCurrentRegion = false,
            IsCollectionRegion = layout.IsCollection(),
            LineCount = layout.LineCount,
        };

        return aiReportLayout;
    }

    private AiReportField ConvertToAiReportField(ReportLayoutField reportLayoutField)
    {
        // EndColumn is StartColumn plus Length, so a field starting at 10 with length 5 gets an
        // EndColumn of 15.
        var result = new AiReportField
        {
            Name = reportLayoutField.Name,
            DataType = reportLayoutField.DataType.ToString(),
            StartColumn = reportLayoutField.StartColumn,
            EndColumn = reportLayoutField.StartColumn + reportLayoutField.Length,
            EndType = reportLayoutField.LengthType.ToString(),
            IsCurrentField = false,
        };

        return result;
    }

    public string GetDocumentText()
    {
        // A missing window or an empty line array gives an empty string.
        if (_documentWindowReportMining?.Lines is not {Length: > 0} lines)
        {
            return string.Empty;
        }

        var stringBuilder = new StringBuilder();

        // At most the first 100 lines are used, and their texts are joined with no separator
        // between them.
        for (var index = 0; index < Math.Min(100, _documentWindowReportMining.Lines.Length); index++)
        {
            var line = _documentWindowReportMining.Lines[index];
            stringBuilder.Append(line.Text);
        }

        return stringBuilder.ToString();
    }

    public AiReportRegion GetTopMostRegion()
    {
        // Unlike GetTopDataRegion, this converts the report layout rather than the data layout.
        var result = ConvertToAiReportRegion(_documentWindowReportMining.TextReport.ReportLayout);
        return result;
    }
    
    /// <summary>
    /// These explicit interface members send IDocumentDescriptor calls to the base class
    /// implementations.
    /// </summary>
    string IDocumentDescriptor.GetDocumentName() => base.GetDocumentName();
    
    string IDocumentDescriptor.GetDocumentType() => base.GetDocumentType();
}
