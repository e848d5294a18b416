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
}
