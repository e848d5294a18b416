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
}
