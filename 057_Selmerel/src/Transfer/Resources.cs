/*
 * Reads schema files embedded in this assembly as manifest resources, prefixing each name with the
 * class namespace and 'Resources'. GetDelimitedTreeRecordSchema parses the DelimitedTree stream
 * into an XmlSchema with no validation callback, so schema errors throw. The other methods return
 * the raw stream, which the caller then owns.
 */
using Selmerel.Transfer;
using System.IO;
using System.Reflection;
using System.Xml.Schema;

namespace Selmerel.Transfer
{
  public static class Resources
  {
    public static Stream GetXsdSchemaStream()
    {
      return GetResourceStream("XMLSchema.xsdforxsd");
    }

    public static XmlSchema GetDelimitedTreeRecordSchema()
    {
      return XmlSchema.Read(GetDelimitedTreeRecordSchemaStream(), null);
    }

    public static Stream GetXhtmlSchemaStream()
    {
      return GetResourceStream("XHTML.xsd");
    }

    public static Stream GetDelimitedTreeRecordSchemaStream()
    {
      return GetResourceStream("DelimitedTree.xsd");
    }

    /// <summary>
    /// Example: "XHTML.xsd" resolves to "Selmerel.Transfer.Resources.XHTML.xsd"; a name not found
    /// throws TransferException instead of returning null.
    /// </summary>
    public static Stream GetResourceStream(string resourceName)
    {
      var resourceNameToLoad =  $"{typeof(Resources).Namespace}.Resources.{resourceName}";
      var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceNameToLoad);
      return stream ?? throw new TransferException($"Resource <{resourceName}> could not be loaded. Please contact Selmerel.");
    }
  }
}
