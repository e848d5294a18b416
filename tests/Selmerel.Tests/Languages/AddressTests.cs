using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Tests.Languages;

/// <summary>
/// 021's address function as a dataflow Function step runs it (057 FunctionProcessor): the function
/// manager loads AddressParseFunctions as a [RuleFunctionClass], the step finds the function by its
/// display text, builds the method's meta (NetMetaCache) and invokes it with an Input record; the
/// ParsedAddress comes back as the Output record. The parsing itself is the NetAddress stand-in's.
/// </summary>
[TestClass]
public class AddressTests
{
    private const string Display = "ParseAddressUS(String fullAddress, String outputCase)";

    private static IDataObject Run(string fullAddress)
    {
        JaldaLinContext.Functions = new FunctionManager();
        var function = (IRuleFunction)JaldaLinContext.Functions.Functions.GetFunctionByDisplay(Display);
        var method = NetMetaCache.GetMeta(function.MethodInfo);

        var record = new CDataObject(method.Display);
        var input = new CDataObject(method.Display.GetReferencedAt(0));
        input["fullAddress"] = fullAddress;
        input["outputCase"] = "mixed";
        record.SetReferenced(input, 0);

        return ((IDataObject)method.Invoke(null, record)).GetReferenced(1);
    }

    [TestMethod]
    public void AnAddressStringParsesIntoItsPartsThroughTheFunctionStep()
    {
        var output = (CDataObject)Run("123 n main st apt 4, Springfield, IL 62704-1234");

        Assert.AreEqual("Output", output.Meta.Name);
        Assert.AreEqual("123", output["StreetNumber"]);
        Assert.AreEqual("N", output["StreetPreDir"]);
        Assert.AreEqual("Main", output["StreetName"]);
        Assert.AreEqual("St", output["StreetSuffix"]);
        Assert.AreEqual("Apt", output["SuiteType"]);
        Assert.AreEqual("4", output["SuiteNumber"]);
        Assert.AreEqual("123 N Main St Apt 4", output["FullAddress"]);
        Assert.AreEqual("Springfield", output["City"]);
        Assert.AreEqual("IL", output["State"]);
        Assert.AreEqual("17", output["StateFIPS"]);
        Assert.AreEqual("62704-1234", output["ZipPlus4"]);
        Assert.AreEqual("S", output["AddressType"]);
        Assert.AreEqual("", output["ReturnCode"]);
    }

    /// <summary>
    /// ParsedAddress.RaiseErrorCondition turns the component's return code into the step's error.
    /// </summary>
    [TestMethod]
    public void AnAddressWithoutAStreetGivesTheLookupComponentError()
    {
        var error = Assert.ThrowsException<CPException>(() => Run("  "));

        StringAssert.StartsWith(error.Message, "Address lookup component error. Code ");
    }
}
