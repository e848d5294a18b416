using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

/// <summary>
/// Action parameters are stored as XML by ObjectXmlConverter and read back from it.
/// </summary>
[TestClass]
public class ObjectXmlConverterTests
{
    [TestMethod]
    public void AParameterReadBackKeepsItsOwnValueBesideANestedOneOfTheSameName()
    {
        var meta = new MetaObject("Parameters");
        meta.AddElement("Name");
        var login = new MetaObject("Login");
        login.AddElement("Name");
        meta.Referenced.Add(login);
        var obj = new CDataObject(meta);
        obj.SetValue(0, "orders");
        var nested = new CDataObject(login);
        nested.SetValue(0, "admin");
        obj.SetReferenced(nested, 0);

        var read = meta.ReadXml(obj.WriteXml());

        Assert.AreEqual("orders", read.GetValue(0));
        Assert.AreEqual("admin", read.GetReferenced(0).GetValue(0));
    }
}
