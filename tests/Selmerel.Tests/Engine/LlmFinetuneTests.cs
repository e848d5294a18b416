using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;

namespace Selmerel.Tests.Engine;

/// <summary>
/// The LLM fine-tune step (057) as a data flow places it: a transformation whose input schema comes from the
/// prompter of its first dataset.
/// </summary>
[TestClass]
public class LlmFinetuneTests
{
    [TestMethod]
    public void DefaultAlpacaDatasetSetsInputOutputInstructionColumns()
    {
        var step = new DataflowItemDataLLMFinetune { ActionRole = FlowActionRole.Transformation };

        _ = step.InboundMeta;
        var fields = step.Layout.Fields.Cast<RecordField>().Select(f => f.Name).ToArray();

        CollectionAssert.AreEqual(new[] { "input", "output", "instruction" }, fields);
    }

    [TestMethod]
    public void TheStepPublishesTheModelNameAsItsOutput()
    {
        var step = new DataflowItemDataLLMFinetune { ActionRole = FlowActionRole.Transformation };

        var output = step.OutboundMeta;

        Assert.IsNotNull(output);
        CollectionAssert.AreEqual(new[] { "ModelName" }, output.Elements.Cast<Selmerel.Core.IMetaElement>().Select(e => e.Name).ToArray());
    }

    [TestMethod]
    public void ASourceFileOfExactlyOneMebibyteIsUploadedAsOneChunkOfOne()
    {
        // The training source goes up in 1 MiB chunks (LLMManager.UploadSourceToCloud), each naming the total count.
        var path = Path.Combine(Path.GetTempPath(), $"selmerel-upload-{Guid.NewGuid():N}.jsonl");
        File.WriteAllBytes(path, new byte[1024 * 1024]);
        try
        {
            var totals = new List<string>();
            using (var source = new Selmerel.DataTransfer.Server.Components.Python.FileToMultipartConverter(path))
            {
                while (source.Read())
                {
                    var part = source.GetContent().First(c => c.Headers.ContentDisposition?.Name?.Trim('"') == "total_chunks");
                    totals.Add(part.ReadAsStringAsync().Result);
                }
            }

            CollectionAssert.AreEqual(new[] { "1" }, totals);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
