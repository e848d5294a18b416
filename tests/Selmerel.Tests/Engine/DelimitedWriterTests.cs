using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Tests.Engine;

/// <summary>
/// A record written by DelimitedWriter with the writer options a bulk-load file takes from its connection
/// (BulkLoadDataContainerDelimitedFile copies DbInfo.BinaryDataFormat into them).
/// </summary>
[TestClass]
public class DelimitedWriterTests
{
    [TestMethod]
    public void ABinaryFieldIsWrittenAsHexWhenTheConnectionAsksForHex()
    {
        var layout = new DelimitedLayout();
        layout.AddField(new DelimitedLayoutField { Name = "Image", IsInput = true, IsOutput = true, IsWritable = true, DataType = DataType.Binary });
        var options = new DelimitedWriterOptions { FieldDelimiter = ",", RecordDelimiter = "\n", BinaryDataFormat = BinaryDataFormat.Hex };
        var text = new StringBuilder();

        DelimitedWriter.AddRecordText(new RecordObject(layout, [new byte[] { 0x0A, 0xFF }]), text, options);

        Assert.AreEqual("0AFF\n", text.ToString());
    }

    [TestMethod]
    public void ATabInsideAFieldIsEscapedWhenTheFileIsTabDelimited()
    {
        var layout = new DelimitedLayout();
        layout.AddField(new DelimitedLayoutField { Name = "Note", IsInput = true, IsOutput = true, IsWritable = true, DataType = DataType.String });
        var options = new DelimitedWriterOptions { FieldDelimiter = "#9", RecordDelimiter = "\n", FieldEscapeType = DelimitedFieldEscapeType.UseEscapeCharacter, QuoteEscape = '\\' };
        var text = new StringBuilder();

        DelimitedWriter.AddRecordText(new RecordObject(layout, ["a\tb"]), text, options);

        Assert.AreEqual("a\\\tb\n", text.ToString());
    }
}
