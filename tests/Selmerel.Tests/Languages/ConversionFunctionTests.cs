using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Functions;

namespace Selmerel.Tests.Languages;

/// <summary>
/// The function library's conversion functions (033) on the product's own data.
/// </summary>
[TestClass]
public class ConversionFunctionTests
{
    /// <summary>
    /// A meta written by XmlConverter starts with an XML declaration and declares xsi on its root.
    /// </summary>
    [TestMethod]
    public void AMetaAsXmlConverterWritesItConvertsToJson()
    {
        var meta = new MetaObject("Orders");
        meta.AddElement(new MetaElement("Id", DataType.Integer));
        meta.AddElement(new MetaElement("Amount", DataType.Decimal));

        var json = ConversionFunctions.MetaXmlToJson(XmlConverter.ClassObjectToXml(meta));

        Assert.AreEqual("{\"Id\":null,\"Amount\":null}", json);
    }
}
