using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;

namespace Selmerel.Tests.Engine;

/// <summary>
/// The spreadsheet report converter writes the active worksheet as fixed-width text, one line per sheet row.
/// </summary>
[TestClass]
public class XlsToTextConverterTests
{
    [TestMethod]
    public void EachSheetRowIsWrittenOnItsOwnLine()
    {
        var source = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.csv");
        var target = Path.ChangeExtension(source, ".txt");
        File.WriteAllText(source, "Name,Qty\nApple,3\n");
        try
        {
            new XlsToTextConverter().Convert(source, target);

            var lines = File.ReadAllLines(target);
            Assert.AreEqual(2, lines.Length);
            StringAssert.StartsWith(lines[0], "Name");
            StringAssert.StartsWith(lines[1], "Apple");
        }
        finally
        {
            File.Delete(source);
            File.Delete(target);
        }
    }
}
