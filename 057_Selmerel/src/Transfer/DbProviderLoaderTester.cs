/*
 * Runs the server-side loader's Load and passes as long as it does not throw.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer;

[TestClass]
public class DbProviderLoaderTester
{
    [TestMethod]
    public void TestProviderLoad()
    {
        var loader = new DbProviderManagerLoaderServer();
        loader.Load();
    }
}
