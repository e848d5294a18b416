/*
 * Exercises the REST JSON pieces against one embedded JSON resource. A hand-built Order MetaObject
 * drives reading, JsonMetaBuilder turns the same resource into an AObject for schema building, and
 * the results are written to fixed local files. Perform opens the resource stream, hands it to a
 * callback and disposes it when the callback returns, so each callback must finish with the stream
 * before returning.
 */
using System;
using System.IO;
using System.Reflection;
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Rest;

[TestClass]
public class JsonTesters
{
    /// <summary>
    /// Order gets four scalar elements, one child orderItems that the schema builder renders as an
    /// array, and one referenced address that it renders as a single nested object.
    /// </summary>
    private MetaObject BuildMeta()
    {
        var meta = new MetaObject("Order");
        meta.AddElement("id", DataType.Integer);
        meta.AddElement("itemCount", DataType.Integer);
        meta.AddElement("date", DataType.Date);
        meta.AddElement("amount", DataType.Real);

        var orderItems = new MetaObject("orderItems");
        orderItems.AddElement("product", DataType.String);
        orderItems.AddElement("quantity", DataType.Integer);
        orderItems.AddElement("unitPrice", DataType.Real);
        orderItems.AddElement("inStock", DataType.Boolean);

        meta.Children.Add(orderItems);

        var address = new MetaObject("address");
        address.AddElement("street", DataType.String);
        address.AddElement("city", DataType.String);
        address.AddElement("state", DataType.String);
        address.AddElement("zip", DataType.String);

        meta.Referenced.Add(address);

        return meta;
    }

    [TestMethod]
    public void JsonRead()
    {
        // Passes if Read completes without throwing; the result is not inspected.
        IDataObject data = Read();
    }

    private IDataObject Read()
    {
        return Perform(stream =>
        {
            var reader = new JsonDataReader();
            IDataObject obj = reader.Read(stream, BuildMeta());
            return obj;
        });
    }

    public AObject BuildAObject()
    {
        AObject aObject = Perform(reader =>
        {
            var builder = new JsonMetaBuilder();
            return builder.Build(reader);
        });

        return aObject;
    }

    [TestMethod]
    public void BuildSchemaFromAObject()
    {
        AObject aObject = Perform(reader =>
        {
            var builder = new JsonMetaBuilder();
            return builder.Build(reader);
        });

        var builder = new JsonSchemaBuilder();
        JsonSchema? schema = builder.Build(aObject.Top);

        WriteSchema(schema);
    }

    [TestMethod]
    public void BuildSchemaFromIMetaObject()
    {
        MetaObject meta = BuildMeta();

        var builder = new JsonSchemaBuilder();
        // The IMetaObject path fills no cache, so this schema has no definitions, and the date
        // element comes out string-typed because Date has no case of its own.
        JsonSchema? schema = builder.Build(meta);

        WriteSchema(schema);
    }

    private static void WriteSchema(JsonSchema schema)
    {
        using Stream file =
            CPFileStream.CreateWrite(@"c:\test data\schemaOutput.json");
        using var writer = new StreamWriter(file);
        using var schemaJsonTextWriter = new JsonTextWriter(writer);

        // ToJson already yields finished JSON text, so it is written raw instead of being
        // serialized again as a string value. The using declarations dispose the JSON writer, the
        // StreamWriter and the file in reverse order at method end.
        schemaJsonTextWriter.WriteRawValue(schema.ToJson());
    }

    private T Perform<T>(Func<Stream, T> func)
    {
        // Embedded resource names are namespace-qualified paths; if nothing matches,
        // GetManifestResourceStream returns null and that null is what func receives.
        string resourceName = "Selmerel.DataTransfer.REST2.ReadTest.json";
        using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        return func.Invoke(stream);
    }

    [TestMethod]
    public void JsonWrite()
    {
        // Reads the resource into a data object first, then writes it back out as JSON through
        // nested using blocks that flush and close in reverse order.
        IDataObject data = Read();

        using (Stream file = CPFileStream.CreateWrite(@"c:\test data\output.json"))
        {
            using (var writer = new StreamWriter(file))
            {
                using (var jsonTextWriter = new JsonTextWriter(writer))
                {
                    var jsonDataWriter = new JsonDataWriter(false, true);
                    jsonDataWriter.WriteSnippet(jsonTextWriter, data);
                }
            }
        }
    }
}
