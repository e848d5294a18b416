using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class PriorityConcurrentQueueTests
{
    /// <summary>
    /// Two jobs due at the same time are both queued and both come out, earliest first.
    /// </summary>
    [TestMethod]
    public void ItemsOfEqualPriorityAreAllDequeued()
    {
        var queue = new PriorityConcurrentQueue<(int Due, string Name)>(
            Comparer<(int Due, string Name)>.Create((x, y) => x.Due.CompareTo(y.Due)));
        queue.Enqueue((5, "b"));
        queue.Enqueue((5, "c"));
        queue.Enqueue((1, "a"));

        Assert.AreEqual(3, queue.Count);
        var names = new List<string>();
        while (queue.TryDequeue(out var item))
        {
            names.Add(item.Name);
        }
        CollectionAssert.AreEqual(new[] { "a", "b", "c" }, names);
    }
}
