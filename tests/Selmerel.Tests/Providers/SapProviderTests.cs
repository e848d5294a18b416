using Microsoft.VisualStudio.TestTools.UnitTesting;
using Sap.Ado.Net;
using SAP.Middleware.Connector;
using Selmerel.Core;

namespace Selmerel.Tests.Providers;

/// <summary>
/// The SAP BAPI provider's metadata: how a function's RFC parameters and fields are described
/// (SapBapiMetadata) and the meta object its parameters are set from (SapBapiFunction).
/// </summary>
[TestClass]
public class SapProviderTests
{
    /// <summary>An RFC STRING field is text: a string column, not a byte array (XSTRING is the byte string).</summary>
    [TestMethod]
    public void AStringFieldIsDescribedAsText()
    {
        var line = new RfcStructureMetadata("LINE");
        line.AddField(new RfcFieldMetadata("NOTE", RfcDataType.STRING, 0, 0));

        var column = SapBapiMetadata.GetStructureMetadata(line, "T").Columns.First();

        Assert.AreEqual(DataType.String, column.DataType);
        Assert.AreEqual(typeof(string), column.Type);
    }

    /// <summary>A one-to-many table parameter is a child (set as a table), a one-to-one structure a referenced object.</summary>
    [TestMethod]
    public void TableParametersBecomeChildrenAndStructuresReferencedObjects()
    {
        var function = new SapBapiFunction();
        function.Parameters.Add(new SapBapiFuncParam { Name = "ITEMS", TableMetadata = new Table { Name = "ITEMS" }, Cardinality = RelationshipCardinality.OneToMany });
        function.Parameters.Add(new SapBapiFuncParam { Name = "HEADER", TableMetadata = new Table { Name = "HEADER" }, Cardinality = RelationshipCardinality.OneToOne });

        var meta = function.BuildSingleMeta("F");

        Assert.AreEqual(0, meta.Children.IndexOf("ITEMS"));
        Assert.AreEqual(0, meta.Referenced.IndexOf("HEADER"));
    }
}
