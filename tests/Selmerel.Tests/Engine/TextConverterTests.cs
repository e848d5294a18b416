using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;
using Selmerel.Transfer;

namespace Selmerel.Tests.Engine;

/// <summary>
/// The text converter source as the property grid sets it: the OCR model is one of TextConverterModels, and
/// TextConverterFactory picks the request builder by that model's name.
/// </summary>
[TestClass]
public class TextConverterTests
{
    [TestMethod]
    public void AnImageWithTesseractChosenGetsTheTesseractRequest()
    {
        var itemData = new DataflowItemDataTextConverter();
        itemData.PDFConverterOptions.TextConverterModel = TextConverterModels.TesseractOCR;

        var builder = TextConverterFactory.GetConverterBuilder("scan.png", itemData);

        Assert.IsInstanceOfType(builder, typeof(TesseractRequestBuilder));
    }

    [TestMethod]
    public void AValuePrintedWithSeveralSpacesBetweenItsWordsIsFoundWhereItStands()
    {
        // As JsonToLayoutConverter joins them: the model's JSON becomes items, then the text positions are set.
        ReportLine[] lines = [new ReportLine { Text = "Ship To   ACME   Corp", LineIndex = 0 }, new ReportLine { Text = "Total   12", LineIndex = 1 }];
        var json = """{"invoice": {"ship_to": {"label": "Ship To", "value": "ACME Corp", "line_number_label": 1, "line_number_value": 1}, "total": {"label": "Total", "value": "12", "line_number_label": 2, "line_number_value": 2}}}""";
        var document = DocumentItemPostprocessor.PostProcess(DocumentItemBuilder.Convert(json, lines));

        new TextPositionProcessor(lines).SetFieldPositions(document);

        var shipTo = document.Fields.First(field => field.Name == "ship_to");
        Assert.AreEqual(0, shipTo.ValuePosition.Line);
        Assert.AreEqual(10, shipTo.ValuePosition.Column);
    }
}
