/*
 * An MSTest test class that declares no test methods.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Dataflow.Tests;

[TestClass]
public class HubLoadTester
{
}
