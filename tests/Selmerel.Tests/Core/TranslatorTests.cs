using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Localization.Translation;

namespace Selmerel.Tests.Core;

[TestClass]
public class TranslatorTests
{
    /// <summary>
    /// An indented language file with a NoLoc element (the reader stands on whitespace after skipping it) is read
    /// to the end and translated with the test provider.
    /// </summary>
    [TestMethod]
    [Timeout(20000)]
    public void AnIndentedFileWithANoLocElementIsTranslated()
    {
        var dir = Directory.CreateTempSubdirectory("selmerel-translator-").FullName;
        try
        {
            var input = Path.Combine(dir, "in.xml");
            var output = Path.Combine(dir, "out.xml");
            File.WriteAllText(input, "<Root>\n  <NoLoc>Keep</NoLoc>\n  <Button>Save</Button>\n</Root>\n");

            new Translator().Translate(input, output, null, Path.Combine(dir, "corrections.csv"), "reverse", false, null);

            var xml = File.ReadAllText(output);
            StringAssert.Contains(xml, "<Button>evaS</Button>");
            StringAssert.Contains(xml, "<NoLoc>Keep</NoLoc>");
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
