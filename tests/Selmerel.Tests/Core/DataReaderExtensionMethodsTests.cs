using System.Data;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class DataReaderExtensionMethodsTests
{
    /// <summary>
    /// An image read from the database (ImagePersisterBase.ReadImage) comes out whole.
    /// </summary>
    [TestMethod]
    public void AnImageIsCopiedWithAllItsBytes()
    {
        var table = new DataTable();
        table.Columns.Add("Image", typeof(byte[]));
        table.Rows.Add(new object[] { new byte[] { 1, 2, 3 } });
        using var output = new MemoryStream();

        using (var reader = table.CreateDataReader())
            reader.CopyLongData(new BinaryWriter(output));

        CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, output.ToArray());
    }
}
