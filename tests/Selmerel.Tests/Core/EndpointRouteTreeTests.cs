using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class EndpointRouteTreeTests
{
    [TestMethod]
    public void RemovingOneMethodOfAPathKeepsTheOtherMethodRoutable()
    {
        var tree = new ConcurrentUrlTree<string>();
        tree.AddUrl("/orders", "GET", "list");
        tree.AddUrl("/orders", "POST", "create");

        tree.Remove("/orders", "GET");

        Assert.AreEqual("create", tree.RouteSearch("/orders", "POST").node?.Data);
        Assert.IsNull(tree.RouteSearch("/orders", "GET").node);
    }
}
