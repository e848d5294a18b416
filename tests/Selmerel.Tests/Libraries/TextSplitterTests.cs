using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Tests.Libraries;

[TestClass]
public class TextSplitterTests
{
    private const string Document = "Orders ship daily. Returns take 3.5 days!\nInvoices follow.";

    [TestMethod]
    public void ADocumentIsSplitIntoChunksOfTheChunkLengthOrIntoSentences()
    {
        var chunks = new TextSplitter2(new SplitterOptions { SplitterType = SplitterType.FixedLength, TokenLength = 25 })
            .SplitText(Document).ToList();

        CollectionAssert.AreEqual(new[] { 25, 25, 8 }, chunks.Select(c => c.Length).ToArray());
        Assert.AreEqual(Document, string.Concat(chunks));

        // The default splits by sentence: the end mark goes, "3.5" stays whole.
        var sentences = new TextSplitter2(new SplitterOptions()).SplitText(Document).ToList();
        CollectionAssert.AreEqual(new[] { "Orders ship daily", " Returns take 3.5 days", "\nInvoices follow" }, sentences);
    }
}
