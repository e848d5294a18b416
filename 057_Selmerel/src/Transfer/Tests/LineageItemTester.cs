/*
 * Declares an MSTest class whose per-test initializer does nothing and which contains no test
 * methods.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Tests;

[TestClass]
public class LineageItemTester
{
    [TestInitialize]
    public void Initialize()
    {
    }
}
